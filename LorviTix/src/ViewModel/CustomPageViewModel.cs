/*
 * Shows a custom page as HTML content whose address comes from the model through GetValidUrl. HTML
 * mode is set once in the constructor. Each update after the first announces PageUrl again after a
 * short wait.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class CustomPageViewModel : DataUpdatePageViewModelBase<Model.CustomPageModel>, IHtmlContentViewModel
    {
        #region Constructor / Destructor

        public CustomPageViewModel()
            : base(true)
        {
            IsUsingHtmlContent = true;
        }

        #endregion

        #region Methods

        protected override async Task OnDataUpdated()
        {
            if (IsInitialUpdateComplete)
            {
                //  Note : On iOS, wait a moment for the WebView element to initialize.
                await Task.Delay(250);

                RaisePropertyChanged("PageUrl");
            }

            //  Return completed task.
            await Task.Delay(0);
        }

        public string PageUrl
        {
            get
            {
                // Model?.PageUrl hands null to GetValidUrl while no model is loaded.
                return GetValidUrl(Model?.PageUrl);
            }
        }

        #endregion
    }
}
