namespace LorviTix.Model
{
    /// <summary>
    /// An image shown full screen, with its name as the page name.
    /// </summary>
    public class ImageModel : PageModelBase
    {
        /// <summary>
        /// Base64 image.
        /// </summary>
        public string ImageData { get; set; }
    }
}
