/*
 * Lets a user pick which backend the app talks to, and lets them check or clear the downloaded app
 * languages. Init maps the stored server URL onto one of three Server values. When the URL matches
 * none of them, it falls back to Production and rewrites the URL. Init also installs fixed colour,
 * font and icon view models on EventViewModel.Current. The three Is...Server properties behave
 * like a radio group over the shared _server field: setting one true updates Model.ServerUrl,
 * saves the model to local storage and clears languages. ValidateLanguagesAsync reloads languages
 * from Model.ServerUrl, checks them with the Localizer and shows the outcome in a dialog.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using LorviTix.Api;
using LorviTix.Data;
using LorviTix.Model;

namespace LorviTix.ViewModel
{
    // Exposes application settings to user: backend server selection and app language validation.
    public class AppSettingsViewModel : PageViewModelBase<AppSettingsModel>, IBusyIndicatorViewModel
    {
        private IMobileApi _mobileApi;
        private ILocalStorage _localStorage;
        enum Server { Production = 0, Staging = 1, Dev = 2 }
        /// <summary>
        /// This is the single source of truth for the server radio group: each Is...Server getter
        /// compares against it, so exactly one of them reports true at a time.
        /// </summary>
        private Server _server;              
        public AppSettingsViewModel(IMobileApi mobileApi, ILocalStorage localStorage)
        {
            _localStorage = localStorage;
            _mobileApi = mobileApi;
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Model stays null when the page is opened without init data, so a fresh settings
            // model is created before its URL is read.
            if (Model == null)
            {
                Model = new AppSettingsModel();
            }

            if (Model.ServerUrl == App.AppConfig.DefaultServerUrl)
            {
                _server = Server.Production;
            }
            else if (Model.ServerUrl == "https://api.events-qa.example/general/")
            {
                _server = Server.Staging;
            }
            else if (Model.ServerUrl == "https://api.events-dev.example/general/")
            {
                _server = Server.Dev;
            }
            else // Invalid Server, defaulft to production.
            {
                _server = Server.Production;
                // Rewriting the URL keeps Model.ServerUrl consistent with _server; for example, an
                // empty stored URL becomes the default URL and Production is selected. This
                // correction is not saved here, only when a server property is set.
                Model.ServerUrl = App.AppConfig.DefaultServerUrl;
            }

            // Fixed navigation colours, font sizes and a back icon are pushed onto the current
            // event view model, replacing any event styling that was set there earlier.
            var tempColorModel = new EventColorModel();
            tempColorModel.NavigationBack = "#027ADE";
            tempColorModel.NavigationText = "#FFFFFF";
            var tempFontModel = new EventFontModel();
            tempFontModel.HeaderFontSize = 16;
            tempFontModel.BodyFontSize = 14;
            var tempIconModel = new EventIconModel();
            tempIconModel.NavBack = new FontIconModel {IconCode = 0xF060, FontFamily = FontIconFamily.Solid};
            EventViewModel.Current.EventColor = new EventColorViewModel(tempColorModel);
            EventViewModel.Current.EventFont = new EventFontViewModel(tempFontModel);
            EventViewModel.Current.EventIcon = new EventIconViewModel(tempIconModel);
        }

        #region Binding Properties

        public override string PageName
        {
            get
            {
                return "App Settings";
            }
        }

        public Color ForegroundColor
        {
            get
            {
                return App.AppConfig.ForegroundColor;
            }
        }

        public Color PageBackgroundColor
        {
            get
            {
                return App.AppConfig.PageBackgroundColor;
            }
        }

        public Color BoxBackgroundColor
        {
            get
            {
                return App.AppConfig.BoxBackgroundColor;
            }
        }

        public bool IsProductionServer
        {
            get
            {
                return _server == Server.Production;
            }
            set
            {
                // Setting false is ignored, and so is re-selecting the current server. A server is
                // only deselected when another server's setter runs and notifies this property,
                // which keeps radio-button bindings from clearing the choice.
                if (!value || IsProductionServer) {
                    return;
                }

                // The other two properties are notified first because their getters turn false
                // once _server changes. This property is notified last, after the save and the
                // language clearing.
                _server = Server.Production;
                RaisePropertyChanged(nameof(IsStagingServer));
                RaisePropertyChanged(nameof(IsDevServer)); 
                Model.ServerUrl = App.AppConfig.DefaultServerUrl;
                // The URL change is persisted under the "AppSettings" key immediately, not when
                // the page closes.
                _localStorage.SaveObject<EventSelectModel>("AppSettings", Model);

                // Languages are no longer valid on this app.
                ClearLanguagesCommand.Execute(null);

                RaisePropertyChanged(nameof(IsProductionServer));
            }
        }

        public bool IsStagingServer
        {
            get
            {
                return _server == Server.Staging;
            }
            set
            {
                // Same radio-group logic as IsProductionServer, but storing the Staging URL
                // literal.
                if (!value || IsStagingServer) {
                    return;
                }

                _server = Server.Staging;
                RaisePropertyChanged(nameof(IsProductionServer));
                RaisePropertyChanged(nameof(IsDevServer));          
                Model.ServerUrl = "https://api.events-qa.example/general/";
                _localStorage.SaveObject<EventSelectModel>("AppSettings", Model);

                // Languages are no longer valid on this app.
                ClearLanguagesCommand.Execute(null);

                RaisePropertyChanged(nameof(IsStagingServer));
            }
        }

        public bool IsDevServer
        {
            get
            {
                return _server == Server.Dev;
            }
            set
            {
                // Same radio-group logic as IsProductionServer, but storing the Dev URL literal.
                if (!value || IsDevServer) {
                    return;
                }

                _server = Server.Dev;
                RaisePropertyChanged(nameof(IsProductionServer));
                RaisePropertyChanged(nameof(IsStagingServer));          
                Model.ServerUrl = "https://api.events-dev.example/general/";
                _localStorage.SaveObject<EventSelectModel>("AppSettings", Model);

                // Languages are no longer valid on this app.
                ClearLanguagesCommand.Execute(null);

                RaisePropertyChanged(nameof(IsDevServer));
            }
        }

        private bool _isTestAll;
        /// <summary>
        /// Only forwarded unchanged to ValidateAppLanguages as its first argument. It has no effect
        /// on which languages are downloaded.
        /// </summary>
        public bool IsTestAlllLanguages
        {
            get { return _isTestAll; }
            set 
            { 
                if (_isTestAll == value)
                {
                    return;
                }
                _isTestAll = value; 
                RaisePropertyChanged(nameof(IsTestAlllLanguages));
            }
        }

        private bool _isBusy = false;
        public bool IsBusy
        {
            get { return _isBusy; }
            set 
            {
                if (_isBusy == value)
                {
                    return;
                }
                _isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        private string _busyMessage;
        public string BusyMessage
        {
            get { return _busyMessage; }
            set
            {
                if (string.Equals(_busyMessage, value))
                {
                    return;
                }

                _busyMessage = value;
                RaisePropertyChanged(nameof(BusyMessage));
            }
        }
        #endregion

        #region Binding Commands
        ICommand _validateLanguagesCommand;
        /// <summary>
        /// Commands are created on first access and cached, so bindings always get the same
        /// instance. Command.Execute does not await the async lambda, so callers such as the server
        /// setters carry on before the dialog closes.
        /// </summary>
        public ICommand ValidateLanguagesCommand => 
            _validateLanguagesCommand ?? (_validateLanguagesCommand = new Command(async () => await ValidateLanguagesAsync()));

        ICommand _clearLanguagesCommand;
        public ICommand ClearLanguagesCommand => 
            _clearLanguagesCommand ?? (_clearLanguagesCommand = new Command(async () => await ClearLanguagesAsync()));
        #endregion

        #region Command Methods
        private async Task ValidateLanguagesAsync()
        {
            // The message is set before IsBusy so the indicator never appears showing the previous
            // text.
            BusyMessage = "Validating Languages...";
            IsBusy = true;

            try
            {
                // Clear the languave capabilities in preperation for the validation process.
                LorviTix.Localizer.Instance.ClearLanguages();

                // Validate all languages against their master language.
                LorviTix.Localizer.Instance.PerformingValidation = true;
                // Languages are fetched from the currently selected server URL while
                // PerformingValidation is true. The flag is reset in finally even if the download
                // or the dialog throws, and the exception then leaves this method.
                await Localizer.UpdateAppLanguages(_mobileApi, Model.ServerUrl);

                // errorMessage is only read when validation fails.
                if (LorviTix.Localizer.Instance.ValidateAppLanguages(IsTestAlllLanguages, out var errorMessage))
                {
                    await DialogService.DisplayAlert(
                        "App Language Validated", 
                        "The localizer has passed application language validation.", 
                        "OK");
                }
                else
                {
                    await DialogService.DisplayAlert("App Language Error(s)", errorMessage, "OK");
                }
            }
            finally
            {
                IsBusy = false;
                LorviTix.Localizer.Instance.PerformingValidation = false;
            }
        }

        public async Task ClearLanguagesAsync()
        {
            LorviTix.Localizer.Instance.ClearLanguages();
            // Saving the localizer right after clearing it means the copy stored under
            // "LanguageLocalization" matches the cleared in-memory state.
            _localStorage.SaveObject<LocalizerModel>("LanguageLocalization", LorviTix.Localizer.Instance);
            await DialogService.DisplayAlert(
                "Language Cache Cleared", 
                "All previoulsy downloaded languages have been cleared from this app.", 
                "OK");
        }
        #endregion
    }
}
