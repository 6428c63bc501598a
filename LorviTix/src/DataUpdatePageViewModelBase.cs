/*
 * Keeps a page's model data fresh from the API and exposes loading, busy, HTTP-error and web-view
 * state to the UI. On the first appearance, ViewIsAppearing may first build the view from data the
 * model already holds (UpdateViewModel), then call UpdateDataFromApi. That call asks the resolved
 * IModelDataUpdater to refresh the model, shows a dialog for a timeout or lost connection when
 * asked to, runs the overridable OnDataUpdated hook and raises OnDataUpdateComplete. IsRefreshing
 * makes a call made during a refresh return at once, and IsInitialUpdateComplete records that a
 * first pass has run. Web-content pages track loading through IsHtmlContentLoading, which arms a
 * 15-second timer that flags a timeout.
 */
using FreshMvvm;
using LorviTix.Api;
using LorviTix.Data;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace LorviTix
{
	/// <summary>
	/// The constraint lets members read DataUpdatePageModelBase members such as
	/// IsDataUpdateComplete, ForceApiQueryOnView and LastDataUpdate directly from Model.
	/// </summary>
	public class DataUpdatePageViewModelBase<T> : PageViewModelBase<T>, IDataUpdatePageViewModel, IBusyIndicatorViewModel where T : DataUpdatePageModelBase
    {
        private IModelDataUpdater _modelDataUpdater;
        /// <summary>
        /// When false, ViewIsAppearing never starts a load, so the derived class must call
        /// UpdateDataFromApi itself.
        /// </summary>
        private bool _updateDataOnFirstView;
        /// <summary>
        /// Cleared after the first appearance so later appearances skip the automatic update.
        /// </summary>
        private bool _firstView = true;

        public DataUpdatePageViewModelBase(bool updateDataOnFirstView = true)
        {
            _updateDataOnFirstView = updateDataOnFirstView;
            // Services are resolved from the FreshIOC container at construction, so they must be
            // registered before any derived view model is created.
            _modelDataUpdater = FreshIOC.Container.Resolve<IModelDataUpdater>();
            MobileApi = FreshIOC.Container.Resolve<IMobileApi>();
            EventManager = FreshIOC.Container.Resolve<IEventManager>();
        }

        protected IEventManager EventManager { get; }

        protected IMobileApi MobileApi { get; }

        protected virtual bool ReportDataErrorOnViewUpdate { get => _reportDataErrorOnViewUpdate; set => SetProperty(ref _reportDataErrorOnViewUpdate, value); }
        bool _reportDataErrorOnViewUpdate;

        protected bool IsInitialUpdateComplete { get => _isInitialUpdateComplete; set => SetProperty(ref _isInitialUpdateComplete, value); }
        bool _isInitialUpdateComplete;
        
        /// <summary>
        /// Falls back to MyProfile while no model is set.
        /// </summary>
        public EventPage PageType => Model?.PageType ?? EventPage.MyProfile;

        /// <summary>
        /// Web-view content always hides the background image, which is why the IsUsingHtmlContent
        /// setter re-raises this property.
        /// </summary>
        public virtual bool ShowBackgroundImage => (Color.UseBackgroundImage || Model.UseCustomBackgroundImage) && !IsUsingHtmlContent;

        public virtual ImageSource BackgroundImage => Model.PageBackgroundImage;

        public bool IsHomePage => Model != null && Model.IsHomePage;

        /// <summary>
        /// Built lazily once, so a later change to Model.PageIcon is not reflected here.
        /// </summary>
        public FontIconViewModel MenuIcon => _menuIcon ?? (_menuIcon = new FontIconViewModel(Model.PageIcon));
        FontIconViewModel _menuIcon;

        public ImageSource MenuImage => (Model as DataUpdatePageModelBase)?.MenuImage;

        public bool IsMenuItemSelected { get => _isMenuItemSelected; set => SetProperty(ref _isMenuItemSelected, value); }
        bool _isMenuItemSelected;

        public bool HasMenuImage => Model.Event.IsTiledNavigation && Model.UseTiledMenuImage && (Model as DataUpdatePageModelBase)?.MenuImage != null;

        /// <summary>
        /// iOS takes the font's PostScript name, while other platforms take the "file#family" form.
        /// </summary>
        public string MenuIconFont => (Device.RuntimePlatform == Device.iOS) ? "FontAwesome5Pro-Regular" : "FontAwesomeRegular.otf#Font Awesome 5 Pro Regular";

        /// <summary>
        /// Set only by UpdateDataFromApi, and only while the updater is actually called.
        /// </summary>
        public bool IsRefreshing { get => _isRefreshing; protected set => SetProperty(ref _isRefreshing, value); }
        bool _isRefreshing;

        public virtual bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        bool _isBusy;

		public virtual string BusyMessage { get => _busyMessage; set => SetProperty(ref _busyMessage, value); }
        string _busyMessage;
        
        /// <summary>
        /// Override to true so OnDataUpdated and OnDataUpdateComplete run after every update call,
        /// even when the API reports nothing new.
        /// </summary>
        protected virtual bool AlwaysReportDataUpdated => false;

        public bool IsHtmlContentLoading
        {
            get => _isHtmlContentLoading;
            set
            {
                if (_isHtmlContentLoading == value)
                    return;
                if (!_isHtmlContentLoading && value)
                {
                    // Each false-to-true change bumps the counter and arms a one-shot timer, so
                    // only the timer from the latest load can flag a timeout. If a load starts
                    // (counter 1), ends, then starts again (counter 2), the first timer drops the
                    // counter to 1 and is ignored, and the second drops it to 0 and flags the
                    // timeout.
                    _htmlTimeoutCounter++;
                    Device.StartTimer(TimeSpan.FromMilliseconds(15000), () => { return OnHtmlTimeout(); });
                }
                _isHtmlContentLoading = value;
                RaisePropertyChanged(nameof(IsHtmlContentLoading));
                if (_isHtmlContentLoading)
                {
                    // The page name is used when present, otherwise generic content text.
                    var loadText = Localizer.ScreenUpdatePageRefreshGenericContent;
                    if (!string.IsNullOrWhiteSpace(PageName))
                        loadText = PageName;
                    BusyMessage = $"{Localizer.ScreenUpdatePageRefreshPrefix} {loadText} {Localizer.ScreenUpdatePageRefreshWebSuffix}...";
                }
                // The busy indicator mirrors loading, so ending a load also clears busy.
                IsBusy = _isHtmlContentLoading;
            }
        }
        bool _isHtmlContentLoading;
        int _htmlTimeoutCounter;

        public bool IsHttpError { get => _isHttpError; set => SetProperty(ref _isHttpError, value); }
        bool _isHttpError;

        public bool IsHttpTimeout { get => _isHttpTimeout; set => SetProperty(ref _isHttpTimeout, value); }
        bool _isHttpTimeout;

        public bool IsInvalidUrl { get => _isInvalidUrl; set => SetProperty(ref _isInvalidUrl, value); }
        bool _isInvalidUrl;

        /// <summary>
        /// Pull-to-refresh forces a full refresh and reports connection errors; the command returns
        /// before the async refresh finishes.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() => UpdateDataFromApi(true, true, true)));
        ICommand _refreshCommand;

        public DataUpdatePageModelBase GetModel()
        {
            return (DataUpdatePageModelBase)Model;
        }

        /// <summary>
        /// Raised only after the initial update, so subscribers see no event before the first pass.
        /// </summary>
        protected void NotifyDataUpdated()
        {
            if (IsInitialUpdateComplete)
                OnDataUpdateComplete?.Invoke(this, null);
        }

        /// <summary>
        /// Blocking variant: Wait runs the hook synchronously, and its exceptions arrive wrapped in
        /// AggregateException. Each step has its own try, so a failing hook still lets
        /// OnDataUpdateComplete fire.
        /// </summary>
        protected void UpdateViewModel()
        {
            try
            {
                OnDataUpdated().Wait();
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, $"{nameof(DataUpdatePageViewModelBase<T>)}.{nameof(UpdateViewModel)}()", $"{Model.PageName.DefaultValue}.{nameof(OnDataUpdated)}()");
            }
            try
            {
                OnDataUpdateComplete?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, $"{nameof(DataUpdatePageViewModelBase<T>)}.{nameof(UpdateViewModel)}()", $"{Model.PageName.DefaultValue}.{nameof(OnDataUpdateComplete)}()");
            }
        }

        /// <summary>
        /// This is async void, so callers can't await it, and exceptions not caught here go
        /// unobserved by the caller.
        /// </summary>
        protected async void UpdateDataFromApi(bool forceRefresh, bool fullDataRefresh, bool reportDataConnectionErrors)
        {
            if (Model == null)
                return;
            if (IsRefreshing)
                return;
            IsHttpTimeout = false;
            // The first run, web pages, and AlwaysReportDataUpdated always run the hooks;
            // otherwise only an API success does. After the first pass on a normal page, an
            // updater result of false skips OnDataUpdated.
            bool dataUpdated = !IsInitialUpdateComplete || IsUsingHtmlContent || AlwaysReportDataUpdated;
            bool apiSuccess = false;
            try
            {
                // The API is called only when the model lacks data or a refresh is forced;
                // otherwise IsRefreshing stays false.
                if (!Model.IsDataUpdateComplete || forceRefresh)
                {
                    IsRefreshing = true;
                    apiSuccess = await _modelDataUpdater.UpdateModelData(Model, fullDataRefresh, true, false);
                    dataUpdated |= apiSuccess;
                }
            }
            catch (OperationCanceledException)
            {
                // HttpClient timeouts surface as TaskCanceledException, which derives from
                // OperationCanceledException, so they land here.
                if (reportDataConnectionErrors)
                    await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle, Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
            }
            catch (HttpRequestException)
            {
                if (reportDataConnectionErrors)
                    await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle, Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, $"{nameof(DataUpdatePageViewModelBase<T>)}.{nameof(UpdateDataFromApi)}()", $"(UNEXPECTED EXCEPTION) {Model.PageName.DefaultValue}.{nameof(_modelDataUpdater.UpdateModelData)}()");
            }
            // The hooks can still run after a caught exception, because dataUpdated may already be
            // true from the initial conditions.
            if (dataUpdated)
            {
                try
                {
                    await OnDataUpdated();
                }
                catch (Exception ex)
                {
                    App.ReportError(ex, false, $"{nameof(DataUpdatePageViewModelBase<T>)}.{nameof(UpdateDataFromApi)}()", $"{Model.PageName.DefaultValue}.{nameof(OnDataUpdated)}()");
                }
                try
                {
                    OnDataUpdateComplete?.Invoke(this, null);
                }
                catch (Exception ex)
                {
                    App.ReportError(ex, false, $"{nameof(DataUpdatePageViewModelBase<T>)}.{nameof(UpdateDataFromApi)}()", $"{Model.PageName.DefaultValue}.{nameof(OnDataUpdateComplete)}()");
                }
            }
            // Cleared after the hooks, so a refresh requested from inside OnDataUpdated returns
            // immediately.
            IsRefreshing = false;
            // Marked complete even when the API failed, so later calls no longer force
            // OnDataUpdated unless the API succeeds.
            if (!IsInitialUpdateComplete)
                IsInitialUpdateComplete = true;
            // The event is persisted only when the updater reported success.
            if (apiSuccess)
                EventManager.SaveEvent();
        }

        /// <summary>Sets IsInvalidUrl, IsHtmlContentLoading, and IsHttpError when the url is invalid - returns parsed url on success.</summary>
        public string GetValidUrl(string url)
        {
            var parsedUrl = AppMethods.GetValidUrl(url);
            // The "about:blank" result from AppMethods.GetValidUrl marks an invalid URL.
            if (parsedUrl != "about:blank")
            {
                IsInvalidUrl = false;
                return parsedUrl;
            }
            // Stopping the load also clears IsBusy through the IsHtmlContentLoading setter.
            IsHtmlContentLoading = false;
            IsHttpError = true;
            IsInvalidUrl = true;
            return parsedUrl;
        }

        /// <summary>First-view update wrapper. Don't call manually. To force update, use condition "!IsInitialUpdateComplete".</summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            if (_updateDataOnFirstView && _firstView)
            {
                // When data is already cached and the page is not web content, the view is built
                // at once, before the refresh below.
                if (!IsInitialUpdateComplete && Model.IsDataUpdateComplete && !IsUsingHtmlContent)
                {
                    // Update initial state based on currently available data
                    UpdateViewModel();
                    IsInitialUpdateComplete = true;
                }
                if (Model.ForceApiQueryOnView)
                {
                    // A forced query is skipped if the last update is under a minute old. Updated
                    // 30 seconds ago, last plus one minute is still 30 seconds ahead of now, so no
                    // query runs. A full refresh is requested only while the model lacks data.
                    if (Model.LastDataUpdate == null || Model.LastDataUpdate + TimeSpan.FromMinutes(1) < DateTime.UtcNow)
                        UpdateDataFromApi(true, !Model.IsDataUpdateComplete, ReportDataErrorOnViewUpdate);
                }
                else
                {
                    // Unforced, so UpdateDataFromApi calls the API only if the model's data is
                    // incomplete.
                    UpdateDataFromApi(false, !Model.IsDataUpdateComplete, ReportDataErrorOnViewUpdate);
                }
            }
            // Cleared on every appearance, whether or not an update ran.
            _firstView = false;
        }

        /// <summary>
        /// Timer callback; returning false stops the Device timer, so each timer fires once.
        /// </summary>
        private bool OnHtmlTimeout()
        {
            _htmlTimeoutCounter--;
            if (IsHtmlContentLoading && _htmlTimeoutCounter <= 0)
            {
                IsHtmlContentLoading = false;
                IsHttpTimeout = true;
            }
            return false;
        }

        /// <summary>Get/set to notify the UI that the content is a web view.</summary>
        public virtual bool IsUsingHtmlContent
        {
            get => _isUsingHtmlContent;
            set
            {
                if (_isUsingHtmlContent == value)
                    return;
                _isUsingHtmlContent = value;
                // ShowBackgroundImage depends on this value.
                RaisePropertyChanged(nameof(ShowBackgroundImage));
                RaisePropertyChanged(nameof(IsUsingHtmlContent));
            }
        }
        bool _isUsingHtmlContent;
        
        public event EventHandler OnDataUpdateComplete;

        /// <summary>
        /// The default does nothing; Task.Delay(0) completes at once. Override it to refresh view
        /// properties from Model.
        /// </summary>
        protected virtual async Task OnDataUpdated()
        {
            await Task.Delay(0);
        }
    }
}
