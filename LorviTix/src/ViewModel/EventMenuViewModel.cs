/*
 * Runs the event's side menu. It builds the list of visible pages, enforces the event's access
 * window and routes a selected page to the view model that shows it. Data-update notifications
 * from the shared event manager call back in to re-check access and refresh bindings, and a failed
 * check exits the event after unsubscribing. Navigation either pushes onto the stack in tiled mode
 * or replaces the event page, and a flag blocks overlapping navigations. Current holds the most
 * recently constructed non-tiled instance for static access.
 */
using FreshMvvm;
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Data;
using LorviTix.Model;
using Plugin.Calendars.Abstractions;
using Plugin.Media;
using Plugin.SimpleAudioPlayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace LorviTix.ViewModel
{
    public class EventMenuViewModel : DataUpdatePageViewModelBase<EventModel>, IListViewModel
    {
        private IEventManager _eventManager;
        private bool _isNavigating;
        private ICommand _itemSelectedCommand;
        private ICommand _updateEventCommand;

        public EventMenuViewModel(IEventManager eventManager)
            : base(false)
        {
            _eventManager = eventManager;
            // A tiled subclass instance never takes over Current, so the static reference stays on
            // the list-style menu.
            if (!(this is EventMenuTiledViewModel))
            {
                Current = this;
            }
        }

        /// <summary>
        /// Load Data
        /// </summary>
        public override void Init(object initData)
        {
            // The incoming initData is not used; the base is always initialized with the manager's
            // current event model. The subscription made here is removed only in ExitEvent.
            base.Init(_eventManager.EventModel);
            _eventManager.OnDataUpdateComplete += Event_OnDataUpdateComplete;
        }

        public EventViewModel Event
        {
            get { return _eventManager.Event; }
        }

        public static EventMenuViewModel Current
        {
            get;
            private set;
        }

        public List<IDataUpdatePageViewModel> MenuItems
        {
            // This is recomputed on every read from the event's pages, with hidden ones left out,
            // so raising its change notification is enough to reflect new hidden flags.
            get { return Event.EventPages.Where(p => !p.IsPageHidden).ToList(); }
        }

        /// <summary>
        /// Limits Event Access to the Event's Allowed Access Dates/Times
        /// </summary>
        public bool IsEventAccessAllowed
        {
            // Reading this property has a side effect: when access is refused, or anything in the
            // check throws, the event is exited before false is returned.
            get
            {
                try
                {
                    // With no manager, model or settings there is no window to enforce, so access
                    // is allowed.
                    if (_eventManager?.EventModel?.Settings == null)
                        return true;
                    var eventNow = Model.EventTimeNow;
                    // The window is half-open: access runs from AllowAccessOn up to, but not
                    // including, DenyAccessOn. For example, if DenyAccessOn is 18:00, an event
                    // time of exactly 18:00 already exits.
                    if (eventNow < _eventManager.EventModel.Settings.AllowAccessOn || eventNow >= _eventManager.EventModel.Settings.DenyAccessOn)
                    {
                        ExitEvent();
                        return false;
                    }
                    return true;
                }
                catch
                {
                    ExitEvent();
                    return false;
                }
            }
        }

        public ICommand ItemSelectedCommand
        {
            // The command is created lazily and cached. Its parameter is the tapped item, which is
            // handed to NavigateToPage.
            get { return _itemSelectedCommand ?? (_itemSelectedCommand = new Command(async eventPage => { await NavigateToPage(eventPage); })); }
        }

        public ICommand UpdateEventCommand
        {
            get { return _updateEventCommand ?? (_updateEventCommand = new Command(async () => { await ExecuteUpdateEventAsync(); })); }
        }

        public void OnMenuVisible()
        {
            // The refresh entry stays hidden until MinimumEventUpdateMinutes have passed since the
            // last update. For example, with 15 minutes and a last update at 10:00 UTC, it is
            // hidden while the time is before 10:15 and shown from 10:15 on.
            _eventManager.EventModel.RefreshEventData.IsPageHidden = (Model.LastDataUpdate + TimeSpan.FromMinutes(App.AppConfig.MinimumEventUpdateMinutes)) > DateTime.UtcNow;
            RaisePropertyChanged(nameof(MenuItems));
        }

        protected virtual void Event_OnDataUpdateComplete(object sender, EventArgs e)
        {
            // A missing event or model after an update leaves nothing to show, so the event is
            // exited.
            if (_eventManager.Event == null || _eventManager.EventModel == null)
            {
                ExitEvent();
                return;
            }
            if (!IsEventAccessAllowed)
            {
                ExitEvent();
                return;
            }
            // These notifications let bindings pick up styling and event data that the update may
            // have changed.
            RaisePropertyChanged(nameof(Color));
            RaisePropertyChanged(nameof(Font));
            RaisePropertyChanged(nameof(Event));
        }

        private async Task ExecuteUpdateEventAsync()
        {
            await App.CloseMenu();
            // State is reset only for a completed update that is older than the minimum interval.
            // Otherwise the update page opens with all timestamps left as they were.
            if (Model.IsDataUpdateComplete)
            {
                if ((Model.LastDataUpdate + TimeSpan.FromMinutes(App.AppConfig.MinimumEventUpdateMinutes)) < DateTime.UtcNow)
                {
                    // Clearing every page's LastDataUpdate and both session timestamps, and
                    // marking every page incomplete, leaves every page and the session data
                    // counted as never updated.
                    Model.IsDataUpdateComplete = false;
                    Model.RequeryPreLoginData = true;
                    Model.Pages.ForEach(p => p.LastDataUpdate = null);
                    Model.Sessions.LastSessionUpdate = null;
                    Model.Sessions.LastScheduleUpdate = null;
                    Model.Pages.ForEach(p => p.IsDataUpdateComplete = false);
                }
            }
            // The live connection is dropped before the event switches to the update page.
            EventViewModel.Current.DisconnectFromSignalR();
            App.NavigateToEventPage<EventDataUpdateViewModel>(null, Event.GetModel(), isGestureEnabled: false);
        }

        public async Task NavigateToPage(object eventPage)
        {
            // The menu is closed before the access check, so a refused check exits from a closed
            // menu.
            await App.CloseMenu();
            if (!IsEventAccessAllowed)
            {
                ExitEvent();
                return;
            }
            // A parameter that is not a page view model is ignored.
            if (eventPage is IDataUpdatePageViewModel pageViewModel)
            {
                var model = pageViewModel.GetModel();
                switch (pageViewModel.PageType)
                {
                    case EventPage.Logout:
                        ExitEvent();
                        break;
                    case EventPage.RefreshEventData:
                        // Refresh goes through the same command as its own menu entry, so the
                        // timestamp reset logic applies here too.
                        UpdateEventCommand.Execute(null);
                        break;
                    case EventPage.CheckIn:
                        await NavigateToMenuItem<CheckInViewModel>(model.PageType.ToString(), model, pageViewModel, isGestureEnabled: false);
                        break;
                    case EventPage.AboutUs:
                        await NavigateToMenuItem<AboutAppViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.MyProfile:
                        await NavigateToMenuItem<MyProfileViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Hotline:
                        await NavigateToMenuItem<HotlineViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.ConferenceFeeds:
                        await NavigateToMenuItem<ConferenceFeedViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.SocialFeed:
                        await NavigateToMenuItem<SocialFeedViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Agenda:
                        await NavigateToMenuItem<AgendaViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.MySchedule:
                        await NavigateToMenuItem<MyScheduleViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Sessions:
                        await NavigateToMenuItem<SessionsViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.MySessions:
                        await NavigateToMenuItem<MySessionsViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Attendee:
                        await NavigateToMenuItem<AttendeesViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Exhibitor:
                        await NavigateToMenuItem<ExhibitorsViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Speaker:
                        await NavigateToMenuItem<SpeakersViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Sponsor:
                        await NavigateToMenuItem<SponsorsViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Chat:
                        await NavigateToMenuItem<ChatViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Survey:
                        await NavigateToMenuItem<SurveyViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.FAQ:
                        await NavigateToMenuItem<FaqViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Photos:
                        await NavigateToMenuItem<PhotosViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Maps:
                        await NavigateToMenuItem<MapsViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    case EventPage.Scan:
                        await NavigateToMenuItem<ScanViewModel>(model.PageType.ToString(), model, pageViewModel);
                        break;
                    // Custom pages use their configured default name rather than the enum name as
                    // the page name passed on for reporting.
                    case EventPage.CustomPage01:
                    case EventPage.CustomPage02:
                    case EventPage.CustomPage03:
                    case EventPage.CustomPage04:
                    case EventPage.CustomPage05:
                        await NavigateToMenuItem<CustomPageViewModel>(model.PageName.DefaultValue, model, pageViewModel);
                        break;
                }
            }
        }

        public void NavigateToHomePage()
        {
            // A non-admin, non-speaker attendee with an unconfirmed profile is sent to the profile
            // page before anything else, with gestures disabled.
            if (Model.UserProfile != null && !Model.IsAdmin && !Model.UserProfile.IsSpeaker && !Model.UserProfile.IsUserProfileConfirmed)
            {
                App.NavigateToEventPage<MyProfileViewModel>(Model.UserProfile.PageName.DefaultValue, Model.UserProfile, isGestureEnabled: false);
                return;
            }
            // In tiled mode the home page is the tile grid itself.
            if (Model.IsTiledNavigation)
            {
                App.NavigateToEventPage<EventMenuTiledViewModel>(null, Model);
                return;
            }
            if (!Model.IsTiledNavigation)
            {
                // The page flagged as home opens first, otherwise the first page in the list,
                // through the same command as a menu tap. An event with no pages at all is exited.
                var homePage = Event.EventPages.Where(p => p.IsHomePage).FirstOrDefault();
                if (homePage != null)
                {
                    ItemSelectedCommand.Execute(homePage);
                }
                else if (Event.EventPages.Count > 0)
                {
                    ItemSelectedCommand.Execute(Event.EventPages[0]);
                }
                else
                {
                    ExitEvent();
                }
            }
        }

        public async Task NavigateToMenuItem<T>(string pageName, DataUpdatePageModelBase model, IDataUpdatePageViewModel viewModel = null, bool isGestureEnabled = true) where T : FreshBasePageModel
        {
            // The method returns at once while another navigation is in progress, so a double tap
            // cannot push twice. The outer finally clears the flag even if navigation throws.
            if (_isNavigating)
                return;
            try
            {
                _isNavigating = true;
                if (Model.IsTiledNavigation)
                {
                    // The tapped tile is marked selected, and the 100 ms delay gives bindings on
                    // that state a moment to update before the push.
                    if (viewModel != null)
                    {
                        viewModel.IsMenuItemSelected = true;
                        await Task.Delay(100);
                    }
                    try
                    {
                        App.ReportPageView(pageName, model);
                        await CoreMethods.PushPageModel<T>(model);
                    }
                    finally
                    {
                        // The selection mark is cleared even when the push fails, so a tile is not
                        // left highlighted.
                        if (viewModel != null)
                        {
                            viewModel.IsMenuItemSelected = false;
                        }
                    }
                }
                else
                {
                    // Outside tiled mode the event page is replaced through App instead of being
                    // pushed onto the stack.
                    App.NavigateToEventPage<T>(pageName, model, isGestureEnabled);
                }
            }
            finally
            {
                _isNavigating = false;
            }
        }

        public void NavigateToProfile(IProfilePageModelBase model)
        {
            // Each detail model is linked to its parent collection in the event model before its
            // detail page is pushed, and the push is not awaited. Any other model type does
            // nothing.
            if (model is AttendeeDetailModel attendee)
            {
                attendee.Parent = Model.Attendees;
                CoreMethods.PushPageModel<AttendeeDetailViewModel>(attendee);
            }
            else if (model is SpeakerDetailModel speaker)
            {
                speaker.Parent = Model.Speakers;
                CoreMethods.PushPageModel<SpeakerDetailViewModel>(speaker);
            }
            else if (model is ExhibitorDetailModel exhibitor)
            {
                exhibitor.Parent = Model.Exhibitors;
                CoreMethods.PushPageModel<ExhibitorDetailViewModel>(exhibitor);
            }
            else if (model is SponsorDetailModel sponsor)
            {
                sponsor.Parent = Model.Sponsors;
                CoreMethods.PushPageModel<SponsorDetailViewModel>(sponsor);
            }
        }

        private void ExitEvent()
        {
            // Unsubscribing first stops any later update callbacks from reaching this instance
            // after the event has been left.
            _eventManager.OnDataUpdateComplete -= Event_OnDataUpdateComplete;
            App.ExitEvent();
        }
    }

}
