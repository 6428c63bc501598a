using System;
using System.IO;
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// An image full screen, such as a location's map.
    /// </summary>
    public class ImageViewModel : PageViewModelBase<ImageModel>
    {
        public ImageSource ImageSource => string.IsNullOrWhiteSpace(Model?.ImageData) ? null : ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(Model.ImageData)));
    }
}
