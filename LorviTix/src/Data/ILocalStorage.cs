/*
 * ILocalStorage loads and saves objects by string name. IModelDataUpdater updates a
 * DataUpdatePageModelBase asynchronously, taking a full-refresh flag and three flags that default
 * to false.
 */
using LorviTix.Api.Dto;
using LorviTix.ViewModel;

namespace LorviTix.Data
{
    // Persisted Data 
    public interface ILocalStorage
    {
        T LoadObject<T>(string name);
        void SaveObject<T>(string name, object model);
    }

    public interface IModelDataUpdater
    {
        System.Threading.Tasks.Task<bool> UpdateModelData(DataUpdatePageModelBase model, bool fullDataRefresh, bool throwDataConnectionExceptions = false, bool preLoginDataOnly = false);
    }
}
