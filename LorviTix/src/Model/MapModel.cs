using System.Linq;

namespace LorviTix.Model
{
    /// <summary>
    /// A venue map: an image that can be zoomed, or a web page.
    /// </summary>
    public class MapModel : DataUpdatePageModelBase
    {
        public string Url { get; set; }

        /// <summary>
        /// Whether the address is of an image rather than of a web page.
        /// </summary>
        public bool IsImage => new[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp" }.Any(p => Url?.Split('?')[0].EndsWith(p, System.StringComparison.OrdinalIgnoreCase) == true);
    }
}
