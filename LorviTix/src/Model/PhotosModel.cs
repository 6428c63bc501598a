using System.Collections.Generic;

namespace LorviTix.Model
{
    /// <summary>
    /// The event's photo gallery.
    /// </summary>
    public class PhotosModel : DataUpdatePageModelBase
    {
        public List<PhotoModel> Items { get; set; } = new List<PhotoModel>();

        public bool IsLikeEnabled { get; set; }
    }
}
