/*
 * Backs the list of venue maps. After each data update it rebuilds Maps from the model's items,
 * one initialized MapDetailViewModel per map, and reports whether the list is empty. Selecting an
 * item pushes that map's page.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// The list of venue maps; a map opens on its own page.
    /// </summary>
    public class MapsViewModel : DataUpdatePageViewModelBase<MapsModel>, IListViewModel
    {
        private ICommand _itemSelectedCommand;

        public MapsViewModel() : base(true)
        {
        }

        public ObservableCollection<MapDetailViewModel> Maps { get; } = new ObservableCollection<MapDetailViewModel>();

        public bool IsMapListEmpty => Maps.Count == 0;

        protected override async Task OnDataUpdated()
        {
            // Cleared first so that repeated updates replace the list instead of adding to it.
            Maps.Clear();
            foreach (var map in Model.Items)
            {
                // Each map gets the current event before Init, so its view model sees the event
                // from its first read.
                map.Event = Model.Event;
                var viewModel = new MapDetailViewModel();
                viewModel.Init(map);
                Maps.Add(viewModel);
            }
            RaisePropertyChanged(nameof(IsMapListEmpty));
            await Task.Delay(0);
        }

        public ICommand ItemSelectedCommand => _itemSelectedCommand ?? (_itemSelectedCommand = new Command(async item => await PushPage<MapDetailViewModel>(item)));
    }
}
