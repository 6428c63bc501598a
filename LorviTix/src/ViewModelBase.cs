using FreshMvvm;
using LorviTix.ViewModel;
using Plugin.Toasts;
using Xamarin.Forms;

namespace LorviTix
{
    /// <summary>
    /// Base page model exposing the current event's color, font, icon and localizer for bindings,
    /// plus lazily resolved dialog and toast services.
    /// </summary>
    public class ViewModelBase : FreshBasePageModel
    {
        public ViewModelBase()
        {
        }

        #region Localization Methods

        // Creates an observable instance of EventColorViewModel.EventColor to allow bindings updates
        public EventColorViewModel Color { get { return LorviTix.ViewModel.EventViewModel.Current.EventColor; } }

        // Creates an observable instance of EventFontViewModel.EventFont to allow bindings updates
        public EventFontViewModel Font { get { return LorviTix.ViewModel.EventViewModel.Current.EventFont; } }

        // Creates an observable instance of EventIconViewModel.EventIcon to allow bindings updates
        public EventIconViewModel Icon { get { return LorviTix.ViewModel.EventViewModel.Current.EventIcon; } }

        // Creates an instance of the localization wrapper to allow for bindings updates
        public Localizer Localizer { get { return LorviTix.ViewModel.EventViewModel.Current.EventLocalizer; } }

        // Get Image file by file name
        public ImageSource GetImage(string imageFile)
        {
            // Names map to embedded resources, e.g. "logo.png" becomes
            // "LorviTix.Assets.Images.logo.png".
            return ImageSource.FromResource($"LorviTix.Assets.Images.{imageFile}");
        }

        #endregion

        private IDialogService _dialogService;

        /// <summary>
        /// Resolved on first access, then cached for this instance.
        /// </summary>
        public IDialogService DialogService => _dialogService ?? (_dialogService = DependencyService.Resolve<IDialogService>());

        private IToastNotificator _toastNotificator;

        public IToastNotificator ToastNotificator => _toastNotificator ?? (_toastNotificator = DependencyService.Get<IToastNotificator>());
    }
}
