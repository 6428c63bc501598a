using System.Collections.ObjectModel;

namespace LorviTix.Model
{
    /// <summary>
    /// The registrants an organizer's name search found.
    /// </summary>
    public class RegistrantsModel : PageModelBase
    {
        [Newtonsoft.Json.JsonIgnore]
        public EventModel Event { get; set; }

        public ObservableCollection<RegistrantDetailModel> RegistrantList { get; set; } = new ObservableCollection<RegistrantDetailModel>();
    }
}
