/*
 * Detail page model tied to a data page Parent, whose Event it exposes.
 */
using FreshMvvm;

namespace LorviTix
{
    public class DetailPageModelBase<T> : PageModelBase where T : DataUpdatePageModelBase
    {
        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public T Parent { get; set; }

        /// <summary>
        /// Read through Parent on every access, so it throws if Parent is null.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public Model.EventModel Event => Parent.Event;
    }
}
