using System.Collections.Generic;

namespace LorviTix.Model
{
    /// <summary>
    /// The venue maps.
    /// </summary>
    public class MapsModel : DataUpdatePageModelBase
    {
        public List<MapModel> Items { get; set; } = new List<MapModel>();
    }
}
