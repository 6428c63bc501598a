using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using LorviTix.Model;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// A venue map, as a row of the map list and as its page: an image to zoom into, or a web page.
    /// </summary>
    public class MapDetailViewModel : DataUpdatePageViewModelBase<MapModel>, IHtmlContentViewModel
    {
        public MapDetailViewModel() : base(true)
        {
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            IsUsingHtmlContent = !Model.IsImage;
        }

        public ImageSource MapImage => Model.IsImage ? ImageSource.FromUri(new Uri(AppMethods.GetValidUrl(Model.Url))) : null;

        public string PageUrl => IsUsingHtmlContent ? GetValidUrl(Model.Url) : null;

        public ImageSource MapListImage => MapImage;

        public bool IsListImageLoaded => MapImage != null;

        public FontIconViewModel MapListIcon => Icon.Maps;

        protected override async Task OnDataUpdated()
        {
            if (IsInitialUpdateComplete)
                RaisePropertyChanged(nameof(PageUrl));
            await Task.Delay(0);
        }
    }
}
