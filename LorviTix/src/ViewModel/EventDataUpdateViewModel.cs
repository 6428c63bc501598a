/*
 * Shows the event's splash image and a progress bar while the event's pages load their data, then
 * finishes the login and opens the event's home page once OnDataUpdated is called. Init picks the
 * splash image and sets IsBusy. A half-second timer started in ViewIsAppearing polls each event
 * page to compute ProgressComplete. OnDataUpdated sets _dataUpdateComplete, which ends that
 * polling, before running the final steps. The timer only keeps running while the page is visible
 * and is restarted each time the page reappears until the update is complete.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LorviTix.Api;
using LorviTix.Data;
using LorviTix.Model;
using Xamarin.Forms;
using FreshMvvm;

namespace LorviTix.ViewModel
{
    public class EventDataUpdateViewModel : DataUpdatePageViewModelBase<EventModel>
    {
        /// <summary>
        /// Set by the appearing and disappearing handlers and returned from the timer callback to
        /// keep or stop the timer.
        /// </summary>
        private bool _isVisible;
        /// <summary>
        /// Set when OnDataUpdated starts; from then on the timer stops and ViewIsAppearing no
        /// longer starts a new one.
        /// </summary>
        private bool _dataUpdateComplete;

        private IMobileApi _mobileApi;
        private IEventManager _eventManager;

        public EventDataUpdateViewModel(IMobileApi mobileApi, IEventManager eventManager)
            : base(true)
        {
            _eventManager = eventManager;
            _mobileApi = mobileApi;
        }

        protected override bool ReportDataErrorOnViewUpdate => true;

        public override void Init(object initData)
        {
            base.Init(initData);

            if (Model != null)
            {
                // Busy for a first login or when pre-login data must be queried again;
                // OnDataUpdated uses this to decide whether to pause before navigating.
                IsBusy = !Model.InitialLoginComplete || Model.RequeryPreLoginData;

                // Prefers the splash image the event view model already holds; otherwise falls
                // back to the base64 splash data on the model, if there is any.
                if (Event?.EventSplashImageSource == null)
                {
                    if (Model.SplashImageData != null)
                    {
                        // FromStream takes a factory, so the base64 string is decoded into a fresh
                        // MemoryStream each time the image source asks for its stream.
                        EventSplashImageSource =
                            ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(Model.SplashImageData)));
                        // SplashImageFill true crops the image to fill the area; false fits the
                        // whole image inside it.
                        EventSplashImageAspect = Model.SplashImageFill ? Aspect.AspectFill : Aspect.AspectFit;
                    }
                }
                else
                {
                    EventSplashImageSource = Event.EventSplashImageSource;
                    EventSplashImageAspect = Event.EventSplashImageAspect;
                }
                // Set whether or not a splash image was found.
                IsInitialUpdateComplete = true;
            }
            else
            {
                // Without a model there is no event to update, so the event is exited.
                App.ExitEvent();
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            _isVisible = true;
            // Device.StartTimer repeats every 500 ms for as long as OnTimerElapsed returns true.
            if (!_dataUpdateComplete)
                Device.StartTimer(TimeSpan.FromMilliseconds(500), () => OnTimerElapsed());
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            // The running timer reads this on its next tick and stops.
            _isVisible = false;
        }

        /// <summary>
        /// Order matters here. Setting the flag stops the progress timer on its next tick. When
        /// IsBusy is false the method waits three seconds so the bar can show full. Then the model
        /// is marked as logged in and app languages are refreshed from the event's server URL.
        /// After that the event view model data is updated, SignalR is connected and the home page
        /// is opened.
        /// </summary>
        protected override async Task OnDataUpdated()
        {
            //
            // Completed the data update...
            //
            _dataUpdateComplete = true;

            //
            // Wait for the data to show 100% complete...
            //
            if (!IsBusy)
                await Task.Delay(3000);

            //
            // Okay, finish it off...navigate away...
            //
            Model.InitialLoginComplete = true;

            //
            // Re-update app languages...just because we can...
            //
            await Localizer.UpdateAppLanguages(_mobileApi, Model.ApiSettings.ServerUrl);

            //
            // Update the event view model so that we can get our Mobile App Contacts
            //
            _eventManager.Event.UpdateEventViewModelData();

            EventViewModel.Current.ConnectToSignalR();
            //
            // Start things off...
            //
            EventMenuViewModel.Current.NavigateToHomePage();
        }

        public override bool ShowNavigationBar => false;

        protected override bool AlwaysReportDataUpdated => true;

        public EventViewModel Event => _eventManager.Event;

        private bool _showProgress;
        public bool ShowProgress
        {
            get => _showProgress;
            set
            {
                if (_showProgress == value)
                    return;
                _showProgress = value;
                RaisePropertyChanged();
            }
        }

        private double _progressComplete;
        public double ProgressComplete
        {
            get => _progressComplete;
            set
            {
                if (_progressComplete == value)
                    return;

                _progressComplete = value;
                // ProgressPercent is computed from this value, so its change is announced as well.
                RaisePropertyChanged(nameof(ProgressPercent));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Truncates rather than rounds: 0.375 gives 37.5, which becomes "37%".
        /// </summary>
        public string ProgressPercent => ((int)(ProgressComplete * 100)).ToString() + "%";

        private ImageSource _eventSplashImageSource;
        public ImageSource EventSplashImageSource
        {
            get { return _eventSplashImageSource; }
            set
            {
                if (object.Equals(_eventSplashImageSource, value))
                    return;

                _eventSplashImageSource = value;
                RaisePropertyChanged();
            }
        }

        private Aspect _eventSplashImageAspect;
        public Aspect EventSplashImageAspect
        {
            get { return _eventSplashImageAspect; }
            set
            {
                if (_eventSplashImageAspect == value)
                    return;
                _eventSplashImageAspect = value;
                RaisePropertyChanged();
            }
        }

        //*****************************************
        // PRIVATE METHODS
        //*****************************************

        private bool OnTimerElapsed()
        {
            // Returning false removes the timer once the data update has finished.
            if (_dataUpdateComplete)
                return false;

            //
            // Update the progress bar
            // 
            if (Event?.EventPages != null)
            {
                // Progress is the share of event pages whose model reports IsDataUpdateComplete;
                // for example, 3 of 8 pages gives 0.375.
                var total = (double)Event.EventPages.Count;
                if (total > 0)
                {
                    var complete = Event.EventPages.Where(p => p.GetModel().IsDataUpdateComplete).Count();
                    ProgressComplete = complete / total;
                    // The bar stays hidden until at least one page has finished.
                    ShowProgress = ProgressComplete > 0;
                }
                else
                {
                    // With no pages there is nothing to measure, so the bar is hidden and reset to
                    // zero.
                    ShowProgress = false;
                    ProgressComplete = 0;
                }
            }
            else
            {
                // Same reset when the event or its page list is missing.
                ShowProgress = false;
                ProgressComplete = 0;
            }

            // Keeps ticking only while the page is visible.
            return _isVisible;
        }
    }
}
