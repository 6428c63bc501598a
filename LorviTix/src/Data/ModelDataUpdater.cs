/*
 * Turns mobile API responses into the app's page models. UpdateModelData is the only public entry:
 * an EventModel goes through UpdateEvent, which may first read the pre-login data and then loads
 * each page in a fixed order, while any other model goes straight to UpdatePage. UpdatePage
 * dispatches on the page's runtime type to a loader, and each loader reads the event's
 * ApiSettings, EventId and ConfirmationNumber through page.Event, so Event must be set before a
 * page is loaded. Incremental loaders pass the page's last update time as the "since" value and
 * combine the result with Merge. Complete stamps a page only after its loader succeeds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.Data
{
    /// <summary>
    /// Fills a page model, or the whole event, from the server. An event's first load (and a load
    /// after RequeryPreLoginData is set) reads what it shows before login: its settings, time zone,
    /// menu, each menu item's details and images. The full load then updates every page of the
    /// event, marking each one complete as it finishes. A full refresh replaces a page's data; an
    /// incremental one asks only for what changed since the page's last update and merges it.
    /// </summary>
    public class ModelDataUpdater : IModelDataUpdater
    {
        /// <summary>
        /// The updater holds no other state; everything it reads or writes lives on the models
        /// passed to it.
        /// </summary>
        private readonly IMobileApi _mobileApi;

        public ModelDataUpdater(IMobileApi mobileApi)
        {
            _mobileApi = mobileApi;
        }

        /// <summary>
        /// Returns true when the data arrived. A timeout or a connection failure is rethrown when
        /// throwDataConnectionExceptions is set; any other failure is reported and gives false.
        /// </summary>
        public async Task<bool> UpdateModelData(DataUpdatePageModelBase model, bool fullDataRefresh, bool throwDataConnectionExceptions = false, bool preLoginDataOnly = false)
        {
            // A failure midway leaves any fields already assigned in place, but the page is not
            // stamped, because Complete runs only after a loader returns true.
            try
            {
                // Only the event path uses preLoginDataOnly; for any other model the flag is
                // ignored.
                if (model is EventModel eventModel)
                    return await UpdateEvent(eventModel, fullDataRefresh, preLoginDataOnly);
                return await UpdatePage(model, fullDataRefresh);
            }
            catch (Exception ex) when (ex is OperationCanceledException || ex is HttpRequestException)
            {
                if (throwDataConnectionExceptions)
                    throw;
                return false;
            }
            catch (Exception ex)
            {
                // A null model also ends up here: UpdatePage matches no case and Complete then
                // dereferences it. The null-conditional operators keep the report itself from
                // throwing in that case.
                App.ReportError(ex, false, "ModelDataUpdater.UpdateModelData()", $"{model?.GetType().Name} {model?.PageType}");
                return false;
            }
        }

        #region Event

        /// <summary>
        /// Pre-login data is read on request, when the flag is set, or while Settings is still
        /// null, which is the case on the first load. If that step fails, the method returns false
        /// before loading any page, and RequeryPreLoginData stays set so the next call tries again.
        /// </summary>
        private async Task<bool> UpdateEvent(EventModel eventModel, bool fullDataRefresh, bool preLoginDataOnly)
        {
            if (preLoginDataOnly || eventModel.RequeryPreLoginData || eventModel.Settings == null)
            {
                if (!await UpdatePreLoginData(eventModel))
                    return false;
                eventModel.RequeryPreLoginData = false;
            }
            // With preLoginDataOnly the pages and the event stamp are left untouched, so a later
            // call without the flag still loads every page.
            if (preLoginDataOnly)
                return true;

            var success = true;
            // Pages load one after another, each awaited, in the order AllPages gives. UserProfile
            // loads first, which matters because IsForUser and the schedule request read
            // UserProfile.RegistrationType. Agenda and Sessions load before MySchedule, which
            // reads their Locations.
            foreach (var page in AllPages(eventModel))
            {
                // Loaders reach the event only through page.Event, so it is reassigned here before
                // every load.
                page.Event = eventModel;
                // On an incremental call, a page whose last load failed still has
                // IsDataUpdateComplete false and is tried again, while completed pages are
                // skipped. A full refresh reloads every page.
                if (!page.IsDataUpdateComplete || fullDataRefresh)
                {
                    var updated = await UpdatePage(page, fullDataRefresh);
                    // Only the pages of the menu decide whether the event's data arrived.
                    if (!updated && page.IsMenuItem)
                        success = false;
                }
            }
            // These page types are never loaded above, so they are flagged complete here whether
            // or not the other pages succeeded.
            foreach (var page in eventModel.Pages.Where(p => p.PageType == EventPage.AboutUs || p.PageType == EventPage.RefreshEventData || p.PageType == EventPage.Logout))
                page.IsDataUpdateComplete = true;
            // The event gets its own stamp only when every menu page loaded. Pages that did load
            // keep their own stamps even when this returns false.
            if (success)
                Complete(eventModel);
            return success;
        }

        /// <summary>
        /// Returns a new array on every call, in a fixed order that UpdateEvent relies on. Neither
        /// the login page nor AboutPage is in this list.
        /// </summary>
        private static IEnumerable<DataUpdatePageModelBase> AllPages(EventModel eventModel)
        {
            return new DataUpdatePageModelBase[]
            {
                eventModel.UserProfile, eventModel.CheckIn, eventModel.Hotline, eventModel.ConferenceFeed, eventModel.SocialFeed,
                eventModel.Agenda, eventModel.Sessions, eventModel.MySessions, eventModel.MySchedule, eventModel.Attendees,
                eventModel.Exhibitors, eventModel.Sponsors, eventModel.Speakers, eventModel.Survey, eventModel.Faq,
                eventModel.Photos, eventModel.Maps, eventModel.Scan, eventModel.Chat, eventModel.CustomPage01,
                eventModel.CustomPage02, eventModel.CustomPage03, eventModel.CustomPage04, eventModel.CustomPage05
            };
        }

        /// <summary>
        /// The event's settings and time zone, then its menu: each menu item sets up its page (name,
        /// place in the menu, icon, who may open it, its settings and images), and the items for
        /// the event's look, splash screen and login set those up.
        /// </summary>
        private async Task<bool> UpdatePreLoginData(EventModel eventModel)
        {
            // Settings and menu are both required. If either is missing, false is returned before
            // Settings is replaced, so the event keeps its previous settings.
            var api = eventModel.ApiSettings;
            var settings = await _mobileApi.GetAppEventSettings(api, eventModel.EventId);
            var menu = await _mobileApi.GetAppMenuItems(api, eventModel.EventId);
            if (settings == null || menu?.MenuItems == null)
                return false;
            // The time zone is optional: a null response leaves TimeZoneId null without failing
            // the step.
            var timeZone = await _mobileApi.GetAppTimeZone(api, eventModel.EventId);
            // MobileID wins when it holds text; otherwise ID is used. For example, a blank
            // MobileID with an ID of "X" gives "X".
            settings.TimeZoneId = string.IsNullOrWhiteSpace(timeZone?.MobileID) ? timeZone?.ID : timeZone.MobileID;
            eventModel.Settings = settings;
            // Access lists and menu flags are cleared first, so a menu item the server no longer
            // lists drops out; only items in this response set them again. AboutPage is appended
            // because it can be a menu item but is not in AllPages.
            eventModel.PageAccessedBy.Clear();
            foreach (var page in AllPages(eventModel).Append(eventModel.AboutPage))
                page.IsMenuItem = false;

            // Each menu item costs two more sequential requests. Neither response is checked for
            // null here; GetImage tolerates a null image set.
            foreach (var item in menu.MenuItems)
            {
                var details = await _mobileApi.GetAppMenuItemDetails(api, item.ID);
                var images = await _mobileApi.GetAppImageMenu(api, item.ID);
                // Three class names configure the event or its login instead of a page. Every
                // other item is matched to a page by parsing its class name as an EventPage.
                switch (item.ClassName)
                {
                    case AppMenuItemClassName.EVENT_SETTINGS:
                        ApplyEventSettings(eventModel, details, images);
                        break;
                    case AppMenuItemClassName.SPLASH_SCREEN:
                        eventModel.SplashImageData = GetImage(images, AppImageIdentifiers.SPLASH);
                        eventModel.SplashImageFill = MobileApi.GetAppMenuItemDetailIsActive(details, AppSettingMenuItemDetails.FILL_IMAGE);
                        break;
                    case AppMenuItemClassName.LOGIN_SCREEN:
                        // The item id is kept so that UpdatePage can fetch the login details again
                        // later without the menu.
                        eventModel.Login.AppMenuItemId = item.ID;
                        eventModel.Login.PageName = Localizer.CreateLocalizedString(item.Title, item.LocalizedTitle);
                        ApplyLoginSettings(eventModel.Login, details);
                        break;
                    default:
                        // Items are skipped without error when the class name does not parse, when
                        // it names Logout or RefreshEventData (PageOf returns null for those), or
                        // when no page has that type. This Enum.TryParse overload is
                        // case-sensitive and also accepts numeric strings.
                        if (Enum.TryParse(item.ClassName, out EventPage pageType) && PageOf(eventModel, pageType, item.ClassName) is DataUpdatePageModelBase page)
                        {
                            ApplyMenuItem(page, item, details, images);
                            // Keyed by menu item id; the indexer overwrites, so a repeated id
                            // keeps the last list it received.
                            eventModel.PageAccessedBy[item.ID] = MobileApi.GetAppMenuItemDetailList(details, AppSettingMenuItemDetails.ACCESSED_BY).ToList();
                            ApplyPageSettings(page, details);
                        }
                        break;
                }
            }
            // The menu never names RefreshEventData or Logout, since PageOf returns null for them,
            // so on a first load they take these localized labels. AboutPage takes its label only
            // when the server gave it no name.
            SetMenuLabel(eventModel.AboutPage, Localizer.Instance.MenuLabelEventAbout);
            SetMenuLabel(eventModel.RefreshEventData, Localizer.Instance.MenuLabelEventRefreshData);
            SetMenuLabel(eventModel.Logout, Localizer.Instance.MenuLabelEventLogOut);
            return true;
        }

        /// <summary>
        /// Maps an EventPage to the model that holds it. AboutUs lives outside AllPages and is
        /// returned directly.
        /// </summary>
        private static DataUpdatePageModelBase PageOf(EventModel eventModel, EventPage pageType, string className)
        {
            switch (pageType)
            {
                case EventPage.AboutUs: return eventModel.AboutPage;
                case EventPage.Logout:
                case EventPage.RefreshEventData: return null;
                // The first page in AllPages order with a matching PageType wins.
                default: return AllPages(eventModel).FirstOrDefault(p => p.PageType == pageType);
            }
        }

        /// <summary>
        /// A name from the server is kept; the label is used only when there is no name or its
        /// default text is blank.
        /// </summary>
        private static void SetMenuLabel(DataUpdatePageModelBase page, string label)
        {
            if (string.IsNullOrWhiteSpace(page.PageName?.DefaultValue))
                page.PageName = new LocalizedString { DefaultValue = label };
        }

        private static void ApplyMenuItem(DataUpdatePageModelBase page, AppMenuItem item, AppMenuItemDetails details, AppImagesMenu images)
        {
            page.AppMenuItemId = item.ID;
            page.PageName = Localizer.CreateLocalizedString(item.Title, item.LocalizedTitle);
            // A disabled item still gets its name, icon and settings but is not shown in the menu.
            // Its load failures then do not fail the event load in UpdateEvent.
            page.IsMenuItem = item.IsEnabled;
            page.IsHomePage = item.IsHome;
            page.SortOrder = item.SortOrder;
            // The item's button name is the code of its icon's glyph, such as "f073".
            if (int.TryParse(item.BtnName, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int iconCode))
                page.PageIcon = new FontIconModel { IconCode = iconCode, FontFamily = FontIconFamily.Solid };
            // Each Use flag follows whether an image was found, so a later load that returns no
            // image clears both the data and the flag.
            page.CustomBackgroundImageData = GetImage(images, AppImageIdentifiers.BACKGROUND);
            page.UseCustomBackgroundImage = page.CustomBackgroundImageData != null;
            page.MenuImageData = GetImage(images, AppImageIdentifiers.TILED_MENU_IMAGE);
            page.UseTiledMenuImage = page.MenuImageData != null;
        }

        /// <summary>
        /// The event's colours, fonts, languages, navigation and images.
        /// </summary>
        private static void ApplyEventSettings(EventModel eventModel, AppMenuItemDetails details, AppImagesMenu images)
        {
            // color is the event's own object, so the assignments below change it in place. The
            // current value is passed along with each key.
            var color = eventModel.Color;
            color.NavigationBack = MobileApi.GetAppMenuItemDetailValue(details, AppSettingMenuItemDetails.NAVIGATION_BAR_COLOR, color.NavigationBack);
            color.NavigationText = MobileApi.GetAppMenuItemDetailValue(details, AppSettingMenuItemDetails.NAVIGATION_TEXT_COLOR, color.NavigationText);
            color.ContentBack = MobileApi.GetAppMenuItemDetailValue(details, AppSettingMenuItemDetails.CONTENT_BACKGROUND_COLOR, color.ContentBack);
            color.ContentText = MobileApi.GetAppMenuItemDetailValue(details, AppSettingMenuItemDetails.CONTENT_TEXT_COLOR, color.ContentText);
            color.PageBackground = MobileApi.GetAppMenuItemDetailValue(details, AppSettingMenuItemDetails.BACKGROUND_COLOR, color.PageBackground);
            color.UseBackgroundImage = MobileApi.GetAppMenuItemDetailIsActive(details, AppSettingMenuItemDetails.BACKGROUND_IMAGE);
            color.UseBannerImage = MobileApi.GetAppMenuItemDetailIsActive(details, AppSettingMenuItemDetails.BANNER_IMAGE);
            eventModel.Font.HeaderFontSize = MobileApi.GetAppMenuItemDetailFontSize(details, AppSettingMenuItemDetails.HEADER_FONT_SIZE);
            eventModel.Font.BodyFontSize = MobileApi.GetAppMenuItemDetailFontSize(details, AppSettingMenuItemDetails.BODY_FONT_SIZE);
            eventModel.IsTiledNavigation = MobileApi.GetAppMenuItemDetailIsActive(details, AppSettingMenuItemDetails.TILED_NAVIGATION);
            // Keeps active details whose description starts with the language prefix and strips
            // that prefix; a description made of the prefix followed by "fr" yields "fr". Null
            // details or a null detail list give an empty list, never null.
            eventModel.Languages = details?.MenuItemDetails?
                .Where(p => p.IsActive && p.Description != null && p.Description.StartsWith(AppSettingMenuItemDetails.LANGUAGE_CODE_PREFIX))
                .Select(p => p.Description.Substring(AppSettingMenuItemDetails.LANGUAGE_CODE_PREFIX.Length))
                .ToList() ?? new List<string>();
            eventModel.MenuBannerImageData = GetImage(images, AppImageIdentifiers.BANNER);
            eventModel.NavigationIconImageData = GetImage(images, AppImageIdentifiers.NAVIGATION);
            eventModel.EventBackgroundImageData = GetImage(images, AppImageIdentifiers.BACKGROUND);
        }

        /// <summary>
        /// The first login method the event enables decides how attendees log in; with none, they
        /// log in with their confirmation number.
        /// </summary>
        private static void ApplyLoginSettings(EventLoginModel login, AppMenuItemDetails details)
        {
            // The array order sets the priority. If both the username-and-password method and
            // confirmation-number-with-email are active, UsernameAndPassword is chosen because
            // First takes the earliest active entry.
            var methods = new[]
            {
                (LoginMenuItemDetails.USERNAME_PASSWORD, LoginConfiguration.UsernameAndPassword),
                (LoginMenuItemDetails.EMPLOYEE_ID_LAST_NAME, LoginConfiguration.EmployeeIdWithLastName),
                (LoginMenuItemDetails.CONFIRMATION_NUMBER_LAST_NAME, LoginConfiguration.ConfirmationNumberWithLastName),
                (LoginMenuItemDetails.CONFIRMATION_NUMBER_EMAIL, LoginConfiguration.ConfirmationNumberWithEmail)
            };
            // DefaultIfEmpty supplies the fallback only when no method is active, so First never
            // throws here.
            login.LoginConfiguration = methods.Where(p => MobileApi.GetAppMenuItemDetailIsActive(details, p.Item1)).Select(p => p.Item2).DefaultIfEmpty(LoginConfiguration.ConfirmationNumber).First();
            login.ShowForgotLogin = MobileApi.GetAppMenuItemDetailIsActive(details, LoginMenuItemDetails.RECOVER_LOGIN);
            login.ShowAdminLogin = MobileApi.GetAppMenuItemDetailIsActive(details, LoginMenuItemDetails.DASHBOARD_LOGIN);
        }

        /// <summary>
        /// What the event's menu item details set up on each page.
        /// </summary>
        private static void ApplyPageSettings(DataUpdatePageModelBase page, AppMenuItemDetails details)
        {
            // Both local functions capture details, so each call looks the key up again in the
            // same detail set.
            bool IsActive(string key) => MobileApi.GetAppMenuItemDetailIsActive(details, key);
            string Value(string key) => MobileApi.GetAppMenuItemDetailValue(details, key);
            // Dispatch is on the page's runtime type, and only the first matching case runs.
            // ExhibitorsModel and SponsorsModel both fall under CompaniesModel, as the constraint
            // on ToCompany shows, so both read the exhibitor keys.
            switch (page)
            {
                case MyProfileModel profile:
                    profile.IsPreferredFirstNameEnabled = IsActive(MyProfileMenuItemDetails.PREFERRED_FIRST_NAME);
                    profile.IsLinkedInUrlEnabled = IsActive(MyProfileMenuItemDetails.LINKED_IN_PROFILE);
                    profile.IsShowInAttendeeListEnabled = IsActive(MyProfileMenuItemDetails.SHOW_ON_ATTENDEE_PAGE);
                    break;
                case AttendeesModel attendees:
                    attendees.IsTitleEnabled = IsActive(AttendeeMenuItemDetails.TITLE);
                    attendees.IsCompanyNameEnabled = IsActive(AttendeeMenuItemDetails.COMPANY_NAME);
                    attendees.IsEmailEnabled = IsActive(AttendeeMenuItemDetails.EMAIL);
                    attendees.IsMobilePhoneEnabled = IsActive(AttendeeMenuItemDetails.MOBILE_PHONE);
                    attendees.IsLinkedInUrlEnabled = IsActive(AttendeeMenuItemDetails.LINKED_IN);
                    break;
                case CompaniesModel companies:
                    companies.IsSponsorshipLevelEnabled = IsActive(ExhibitorMenuItemDetails.SPONSORSHIP_LEVEL);
                    companies.IsCompanyNameEnabled = IsActive(ExhibitorMenuItemDetails.COMPANY_NAME);
                    companies.IsAddress1Enabled = IsActive(ExhibitorMenuItemDetails.ADDRESS_1);
                    companies.IsAddress2Enabled = IsActive(ExhibitorMenuItemDetails.ADDRESS_2);
                    companies.IsCityEnabled = IsActive(ExhibitorMenuItemDetails.CITY);
                    companies.IsStateEnabled = IsActive(ExhibitorMenuItemDetails.STATE_PROVINCE);
                    companies.IsCountryEnabled = IsActive(ExhibitorMenuItemDetails.COUNTRY);
                    companies.IsCompanyWebsiteEnabled = IsActive(ExhibitorMenuItemDetails.WEBSITE);
                    companies.IsDescriptionEnabled = IsActive(ExhibitorMenuItemDetails.DESCRIPTION);
                    companies.IsBoothNumberEnabled = IsActive(ExhibitorMenuItemDetails.BOOTH_NUMBER);
                    companies.IsContactNameEnabled = IsActive(ExhibitorMenuItemDetails.CONTACT);
                    companies.IsEmailEnabled = IsActive(ExhibitorMenuItemDetails.EMAIL);
                    companies.IsRepresentativesEnabled = IsActive(ExhibitorMenuItemDetails.REPRESENTATIVES);
                    break;
                case SpeakersModel speakers:
                    speakers.IsTitleEnabled = IsActive(SpeakerMenuItemDetails.TITLE);
                    speakers.IsCompanyNameEnabled = IsActive(SpeakerMenuItemDetails.COMPANY_NAME);
                    speakers.IsMobilePhoneEnabled = IsActive(SpeakerMenuItemDetails.PHONE_NUMBER);
                    speakers.IsEmailEnabled = IsActive(SpeakerMenuItemDetails.EMAIL);
                    speakers.IsBioEnabled = IsActive(SpeakerMenuItemDetails.BIO);
                    speakers.IsCompanyWebsiteEnabled = IsActive(SpeakerMenuItemDetails.COMPANY_WEBSITE);
                    speakers.IsItemRatingEnabled = IsActive(SpeakerMenuItemDetails.ENABLE_RATING);
                    break;
                case AgendaModel agenda:
                    agenda.IsHtmlAgenda = IsActive(AgendaMenuItemDetails.IS_CUSTOM_URL);
                    agenda.PageUrl = Value(AgendaMenuItemDetails.AGENDA_URL);
                    agenda.IsItemRatingEnabled = IsActive(AgendaMenuItemDetails.ENABLE_RATING);
                    break;
                case SessionsModel sessions:
                    // Sessions reuse the agenda's keys for the custom URL and rating; only the
                    // edit permission has a key of its own.
                    sessions.IsHtmlSessions = IsActive(AgendaMenuItemDetails.IS_CUSTOM_URL);
                    sessions.PageUrl = Value(AgendaMenuItemDetails.AGENDA_URL);
                    sessions.IsItemRatingEnabled = IsActive(AgendaMenuItemDetails.ENABLE_RATING);
                    sessions.IsAllowEditSessions = IsActive(SessionsMenuItemDetails.ALLOW_EDIT_SESSIONS);
                    break;
                case MyScheduleModel schedule:
                    schedule.IsAgendaEnabled = IsActive(MyScheduleMenuItemDetails.AGENDA);
                    schedule.IsHotelCheckInEnabled = IsActive(MyScheduleMenuItemDetails.HOTEL_CHECK_IN);
                    schedule.IsHotelCheckOutEnabled = IsActive(MyScheduleMenuItemDetails.HOTEL_CHECK_OUT);
                    schedule.IsArrivalDateAirEnabled = IsActive(MyScheduleMenuItemDetails.ARRIVAL_DATE_AIR);
                    schedule.IsDepartureDateAirEnabled = IsActive(MyScheduleMenuItemDetails.RETURN_DATE_AIR);
                    schedule.IsActivitiesProgramEnabled = IsActive(MyScheduleMenuItemDetails.ACTIVITIES_PROGRAMS);
                    schedule.IsSessionsTracksEnabled = IsActive(MyScheduleMenuItemDetails.SESSIONS_TRACKS);
                    break;
                case FaqModel faq:
                    // One key serves twice: its value is the URL and its active flag turns that
                    // URL on.
                    faq.Url = Value(FaqMenuItemDetails.CUSTOM_URL);
                    faq.IsFaqUrlEnabled = IsActive(FaqMenuItemDetails.CUSTOM_URL);
                    break;
                case PhotosModel photos:
                    photos.IsLikeEnabled = IsActive(PhotosMenuItemDetails.USE_RATING_LIKE);
                    break;
                case ScanModel scan:
                    scan.IsPersonToPersonScanningEnabled = IsActive(ScanMenuItemDetail.PERSON_TO_PERSON_SCANNING);
                    scan.IsLeadRetrievalEnabled = IsActive(ScanMenuItemDetail.LEAD_RETRIEVAL);
                    break;
                case SocialFeedModel socialFeed:
                    // PostPermissions is indexed by each RegCategory's integer value, so the
                    // collection must already hold an entry at each of these indexes.
                    socialFeed.PostPermissions[(int)RegCategory.Attendee] = IsActive(SocialFeedMenuItemDetails.POST_ATTENDEE);
                    socialFeed.PostPermissions[(int)RegCategory.Exhibitor] = IsActive(SocialFeedMenuItemDetails.POST_EXHIBITOR);
                    socialFeed.PostPermissions[(int)RegCategory.Speaker] = IsActive(SocialFeedMenuItemDetails.POST_SPEAKER);
                    socialFeed.PostPermissions[(int)RegCategory.Sponsor] = IsActive(SocialFeedMenuItemDetails.POST_SPONSOR);
                    break;
                case SurveyModel survey:
                    survey.PageUrl = Value(SurveyMenuItemDetails.URL);
                    break;
                case CustomPageModel customPage:
                    customPage.PageUrl = Value(CustomPageMenuItemDetails.CUSTOM_URL);
                    break;
                case HotlineModel hotline:
                    // Each contact is kept only while its detail is active; otherwise it is set to
                    // null, even when a value is stored on the server.
                    hotline.TextMessageNumber = IsActive(HotlineMenuItemDetails.EMERGENCY_TEXT) ? Value(HotlineMenuItemDetails.EMERGENCY_TEXT) : null;
                    hotline.PhoneNumber = IsActive(HotlineMenuItemDetails.EMERGENCY_CALL) ? Value(HotlineMenuItemDetails.EMERGENCY_CALL) : null;
                    hotline.Email = IsActive(HotlineMenuItemDetails.EMERGENCY_EMAIL) ? Value(HotlineMenuItemDetails.EMERGENCY_EMAIL) : null;
                    hotline.IsMarkAsSafeEnabled = IsActive(HotlineMenuItemDetails.MARK_SAFE);
                    // The custom message gets only a default text, with no translations.
                    hotline.CustomMessage = IsActive(HotlineMenuItemDetails.CUSTOM_MESSAGE) ? new LocalizedString { DefaultValue = Value(HotlineMenuItemDetails.CUSTOM_MESSAGE) } : null;
                    break;
            }
        }

        #endregion

        #region Pages

        /// <summary>
        /// Loads the page's data; a page without data of its own is complete at once.
        /// </summary>
        private async Task<bool> UpdatePage(DataUpdatePageModelBase page, bool fullDataRefresh)
        {
            // updated starts true, and no case below names HotlineModel, SurveyModel, ScanModel,
            // SocialFeedModel or CustomPageModel, so such pages fall through and are stamped
            // complete at once.
            var updated = true;
            switch (page)
            {
                case EventLoginModel login:
                    // login.Event must already be set, because UpdateEvent assigns Event only to
                    // pages in AllPages. AppMenuItemId comes from the pre-login menu step.
                    var loginDetails = await _mobileApi.GetAppMenuItemDetails(login.Event.ApiSettings, login.AppMenuItemId);
                    updated = loginDetails != null;
                    if (updated)
                        ApplyLoginSettings(login, loginDetails);
                    break;
                case MyProfileModel profile:
                    updated = await UpdateProfile(profile);
                    break;
                case CheckInModel checkIn:
                    updated = await UpdateCheckIn(checkIn);
                    break;
                case ConferenceFeedModel feed:
                    updated = await UpdateConferenceFeed(feed, fullDataRefresh);
                    break;
                case AgendaModel agenda:
                    updated = await UpdateAgenda(agenda, fullDataRefresh);
                    break;
                case SessionsModel sessions:
                    updated = await UpdateSessions(sessions, fullDataRefresh);
                    break;
                case MySessionsModel mySessions:
                    updated = await UpdateMySessions(mySessions);
                    break;
                case MyScheduleModel mySchedule:
                    updated = await UpdateMySchedule(mySchedule);
                    break;
                case AttendeesModel attendees:
                    updated = await UpdateAttendees(attendees, fullDataRefresh);
                    break;
                case ExhibitorsModel exhibitors:
                    // Exhibitors, sponsors, FAQ and maps take no "since" value, so their lists are
                    // always replaced whole, whatever fullDataRefresh says.
                    var exhibitorList = await _mobileApi.GetAppExhibitors(exhibitors.Event.ApiSettings, exhibitors.Event.EventId);
                    updated = exhibitorList?.Exhibitors != null;
                    if (updated)
                        exhibitors.Items = exhibitorList.Exhibitors.Select(p => ToCompany<ExhibitorDetailModel, ExhibitorsModel>(new ExhibitorDetailModel(), p)).ToList();
                    break;
                case SponsorsModel sponsors:
                    var sponsorList = await _mobileApi.GetAppSponsors(sponsors.Event.ApiSettings, sponsors.Event.EventId);
                    updated = sponsorList?.Sponsors != null;
                    if (updated)
                        sponsors.Items = sponsorList.Sponsors.Select(p => ToCompany<SponsorDetailModel, SponsorsModel>(new SponsorDetailModel(), p)).ToList();
                    break;
                case SpeakersModel speakers:
                    updated = await UpdateSpeakers(speakers);
                    break;
                case FaqModel faq:
                    var faqList = await _mobileApi.GetAppFaq(faq.Event.ApiSettings, faq.Event.EventId);
                    updated = faqList?.FaqItems != null;
                    if (updated)
                        faq.Items = faqList.FaqItems.Where(p => IsForUser(faq.Event, p.RegistrationTypes)).Select(p => new FaqItemModel
                        {
                            Question = Localizer.CreateLocalizedString(p.Title, p.LocalizedTitle),
                            Answer = Localizer.CreateLocalizedString(p.Description, p.LocalizedDescription),
                            SortOrder = p.SortOrder
                        }).ToList();
                    break;
                case PhotosModel photos:
                    updated = await UpdatePhotos(photos);
                    break;
                case MapsModel maps:
                    var mapList = await _mobileApi.GetMaps(maps.Event.ApiSettings, maps.Event.EventId);
                    updated = mapList?.Maps != null;
                    if (updated)
                        maps.Items = mapList.Maps.OrderBy(p => p.SortOrder).Select(p => new MapModel
                        {
                            PageName = Localizer.CreateLocalizedString(p.Description, p.LocalizedDescription),
                            PageType = EventPage.Maps,
                            Url = p.URL,
                            SortOrder = p.SortOrder,
                            IsDataUpdateComplete = true,
                            Event = maps.Event
                        }).ToList();
                    break;
                case ChatModel chat:
                    updated = await UpdateChat(chat);
                    break;
            }
            // Only a successful load stamps the page; a failed one keeps its old LastDataUpdate,
            // so the next incremental call asks again from that time.
            if (updated)
                Complete(page);
            return updated;
        }

        private static void Complete(DataUpdatePageModelBase page)
        {
            // The stamp is in UTC and later becomes the "since" value passed to the server.
            page.LastDataUpdate = DateTime.UtcNow;
            page.IsDataUpdateComplete = true;
        }

        /// <summary>
        /// The user's own profile and photo, as the server holds them now; an organizer has none.
        /// </summary>
        private async Task<bool> UpdateProfile(MyProfileModel profile)
        {
            var eventModel = profile.Event;
            // Without a confirmation number there is nothing to fetch. This still counts as
            // success, so the page completes with its fields unchanged.
            if (string.IsNullOrWhiteSpace(eventModel.ConfirmationNumber))
                return true;
            var appProfile = await _mobileApi.GetAppProfile(eventModel.ApiSettings, eventModel.EventId, eventModel.ConfirmationNumber);
            if (appProfile == null)
                return false;
            // Every field is overwritten, including with nulls from the server.
            profile.RegistrationType = appProfile.RegistrationType;
            profile.ActualFirstName = appProfile.FirstName;
            profile.PreferredFirstName = appProfile.PreferredFirstName;
            profile.LastName = appProfile.LastName;
            profile.Title = appProfile.Title;
            profile.CompanyName = appProfile.CompanyName;
            profile.Email = appProfile.Email;
            profile.MobilePhone = appProfile.MobilePhone;
            profile.LinkedInUrl = appProfile.LinkedInURL;
            profile.IsShowInAttendeeList = appProfile.ShowInAttendeeList;
            profile.IsMarkAsSafe = appProfile.MarkAsSafe;
            // The photo is optional. An empty response leaves the previous photo in place, and the
            // raw string and the image are always set together.
            var image = await _mobileApi.GetAppImageReg(eventModel.ApiSettings, eventModel.ConfirmationNumber);
            if (!string.IsNullOrWhiteSpace(image?.Base64String))
            {
                profile.ProfileImageData = image.Base64String;
                profile.ProfileImage = ToImage(image.Base64String);
            }
            return true;
        }

        /// <summary>
        /// The registration and check-in totals over every registration type.
        /// </summary>
        private async Task<bool> UpdateCheckIn(CheckInModel checkIn)
        {
            // Non-admins succeed at once and keep whatever totals the model already held.
            if (!checkIn.Event.IsAdmin)
                return true;
            var scans = await _mobileApi.GetAppBadgeScans(checkIn.Event.ApiSettings, checkIn.Event.EventId);
            if (scans?.BadgeScans == null)
                return false;
            // Totals are summed over the rows for each registration type; rows with 40 and 10
            // active registrations give 50.
            checkIn.TotalRegistered = scans.BadgeScans.Sum(p => p.ActiveRegistrations);
            checkIn.TotalCheckedIn = scans.BadgeScans.Sum(p => p.CheckedIn);
            return true;
        }

        private async Task<bool> UpdateConferenceFeed(ConferenceFeedModel feed, bool fullDataRefresh)
        {
            // Since gives null on a full refresh, so the server returns every post.
            var feedList = await _mobileApi.GetAppFeed(feed.Event.ApiSettings, feed.Event.EventId, Since(feed.LastDataUpdate, fullDataRefresh));
            if (feedList?.Items == null)
                return false;
            // Posts are filtered by registration type and sorted, but Merge then places the kept
            // posts first and the changed ones after them without sorting again.
            var posts = feedList.Items.Where(p => IsForUser(feed.Event, p.RegistrationTypes)).OrderBy(p => p.SortOrder).Select(p => new ConferencePostModel
            {
                Id = p.ID,
                Text = Localizer.CreateLocalizedString(p.Description, p.LocalizedDescription),
                DisplayDate = ParseDate(p.DisplayDate),
                DoesExpire = p.Expires,
                ExpirationDate = ParseDate(p.ExpirationDate)
            });
            feed.Items = Merge(feed.Items, posts, p => p.Id, fullDataRefresh);
            return true;
        }

        /// <summary>
        /// The agenda items for the user's registration type, with the agenda's locations and the
        /// user's ratings.
        /// </summary>
        private async Task<bool> UpdateAgenda(AgendaModel agenda, bool fullDataRefresh)
        {
            var eventModel = agenda.Event;
            // Agenda items and locations share the page's LastDataUpdate as their "since" value.
            var since = Since(agenda.LastDataUpdate, fullDataRefresh);
            var items = await _mobileApi.GetAgenda(eventModel.ApiSettings, eventModel.EventId, since);
            var locations = await _mobileApi.GetLocations(eventModel.ApiSettings, eventModel.EventId, since);
            if (items?.AgendaItems == null || locations?.Locations == null)
                return false;
            // Ratings are null when there is no confirmation number; Rating then gives 0 for every
            // item.
            var ratings = await GetRatings(eventModel, AppItemType.Agenda);
            // Locations are keyed by their default name.
            agenda.Locations = Merge(agenda.Locations, locations.Locations.Select(ToLocation), p => p.Name?.DefaultValue, fullDataRefresh);
            var agendaItems = items.AgendaItems.Where(p => IsForUser(eventModel, p.RegistrationTypes)).Select(p => new AgendaDetailModel
            {
                Id = p.ID,
                Title = Localizer.CreateLocalizedString(p.Title, p.LocalizedTitle),
                Description = Localizer.CreateLocalizedString(p.Description, p.LocalizedDescription),
                LocalizedLocationName = Localizer.CreateLocalizedString(p.Location, p.LocalizedLocation),
                DateTime = ParseDate(p.StartDateTime),
                Duration = p.Duration,
                TimeZone = p.LocationTimeZone,
                Speakers = p.SpeakerList?.ToList() ?? new List<ScheduleSpeaker>(),
                Parent = agenda
            });
            // After the merge the whole list is sorted again by start time, so kept and changed
            // items interleave. Items with unreadable dates hold DateTime.MinValue and sort first.
            agenda.Items = Merge(agenda.Items, agendaItems, p => p.Id, fullDataRefresh).OrderBy(p => p.DateTime).ToList();
            // Ratings are read in full on every load and applied to kept items as well, so a
            // changed rating shows even when its item did not change.
            foreach (var item in agenda.Items)
                item.ItemRating = Rating(ratings, item.Id.ToString());
            return true;
        }

        /// <summary>
        /// The sessions, their schedules for the user's registration type, the locations and the
        /// user's ratings; sessions and schedules each have their own last update.
        /// </summary>
        private async Task<bool> UpdateSessions(SessionsModel sessions, bool fullDataRefresh)
        {
            var eventModel = sessions.Event;
            var api = eventModel.ApiSettings;
            // Sessions, schedules and locations each use their own "since": LastSessionUpdate,
            // LastScheduleUpdate, and LastDataUpdate, which Complete sets. The schedule request
            // sends UserProfile.RegistrationType, so the profile must be loaded first.
            var sessionList = await _mobileApi.GetSessions(api, eventModel.EventId, Since(sessions.LastSessionUpdate, fullDataRefresh));
            var scheduleList = await _mobileApi.GetSchedule(api, eventModel.EventId, eventModel.UserProfile.RegistrationType, Since(sessions.LastScheduleUpdate, fullDataRefresh));
            var locations = await _mobileApi.GetLocations(api, eventModel.EventId, Since(sessions.LastDataUpdate, fullDataRefresh));
            if (sessionList?.Sessions == null || scheduleList?.Schedules == null || locations?.Locations == null)
                return false;
            var ratings = await GetRatings(eventModel, AppItemType.Sessions);
            // Session DTOs are stored as received and keyed by Name.
            sessions.Sessions = Merge(sessions.Sessions, sessionList.Sessions, p => p.Name, fullDataRefresh);
            var schedules = scheduleList.Schedules.Where(p => IsForUser(eventModel, p.RegistrationTypes)).Select(p => new SessionScheduleModel
            {
                Id = p.ID,
                SessionName = p.SessionName,
                StartDateTime = ParseDate(p.StartDateTime),
                TimeZone = p.LocationTimeZone,
                ScheduleItem = p,
                Sponsors = p.SponsorURLs?.ToList() ?? new List<SponsorLink>(),
                Documents = p.Documents?.ToList() ?? new List<ScheduleDocument>(),
                Speakers = p.SpeakerList?.ToList() ?? new List<ScheduleSpeaker>()
            });
            // As in the agenda, schedules are sorted by start after merging and every schedule
            // gets its current rating.
            sessions.Schedules = Merge(sessions.Schedules, schedules, p => p.Id, fullDataRefresh).OrderBy(p => p.StartDateTime).ToList();
            foreach (var schedule in sessions.Schedules)
                schedule.ItemRating = Rating(ratings, schedule.Id.ToString());
            sessions.Locations = Merge(sessions.Locations, locations.Locations.Select(ToLocation), p => p.Name?.DefaultValue, fullDataRefresh);
            // Both stamps move only after every merge has finished; an early false return keeps
            // the old times for the next incremental request.
            sessions.LastSessionUpdate = DateTime.UtcNow;
            sessions.LastScheduleUpdate = DateTime.UtcNow;
            return true;
        }

        /// <summary>
        /// The sessions the user is registered or waitlisted for. They are always read whole, since
        /// leaving a session takes it out.
        /// </summary>
        private async Task<bool> UpdateMySessions(MySessionsModel mySessions)
        {
            var eventModel = mySessions.Event;
            if (string.IsNullOrWhiteSpace(eventModel.ConfirmationNumber))
                return true;
            // A null "since" always asks for the full list.
            var schedules = await _mobileApi.GetAttendeeSessionScheduleDetail(eventModel.ApiSettings, eventModel.EventId, eventModel.ConfirmationNumber, null);
            if (schedules?.MySchedules == null)
                return false;
            // The list is replaced rather than merged.
            mySessions.MySchedules = schedules.MySchedules.Select(p => new MyScheduleItemModel { Id = p.ID, SessionName = p.SessionName, MyScheduleItem = p }).ToList();
            return true;
        }

        /// <summary>
        /// The user's flights, hotel stay and free activities.
        /// </summary>
        private async Task<bool> UpdateMySchedule(MyScheduleModel schedule)
        {
            var eventModel = schedule.Event;
            var conf = eventModel.ConfirmationNumber;
            if (string.IsNullOrWhiteSpace(conf))
                return true;
            // None of the three responses is required. A missing one only leaves its section
            // empty, and the method still returns true.
            var itinerary = await _mobileApi.GetItinerary(eventModel.ApiSettings, eventModel.EventId, conf);
            var hotel = await _mobileApi.GetHousing(eventModel.ApiSettings, eventModel.EventId, conf);
            var activities = await _mobileApi.GetActivitiesAndPayments(eventModel.ApiSettings, eventModel.EventId, conf);

            // Travel, Housing and Activities are rebuilt from scratch on each load.
            schedule.Travel = new List<TravelDetailModel>();
            // Legs are grouped by type, and each group becomes one card. Two arrival legs and one
            // departure leg give two cards, the arrival card reading "X 12, Y 34".
            foreach (var direction in (itinerary?.itineraryLegs ?? new ItineraryLeg[0]).GroupBy(p => p.legType))
            {
                var legs = direction.Select(p => new TravelLegModel
                {
                    Airline = p.Airline,
                    FlightNumber = p.FlightNumber,
                    DepartureAirport = p.DepartureAirport,
                    ArrivalAirport = p.ArrivalAirport,
                    DepartureTime = ParseDate(p.UtcDepartureDate, p.DepartureTime),
                    ArrivalTime = ParseDate(p.UtcArrivalDate, p.ArrivalTime)
                }).OrderBy(p => p.DepartureTime).ToList();
                // Any leg type other than Arrival is treated as a departure.
                var isArrival = direction.Key == LegType.Arrival;
                schedule.Travel.Add(new TravelDetailModel
                {
                    IsArrival = isArrival,
                    IsDeparture = !isArrival,
                    Title = new LocalizedString { DefaultValue = isArrival ? Localizer.Instance.ScreenLabelMyScheduleArrivingFlight : Localizer.Instance.ScreenLabelMyScheduleDepartingFlight },
                    Details = new LocalizedString { DefaultValue = string.Join(", ", legs.Select(p => $"{p.Airline} {p.FlightNumber}")) },
                    DateTime = legs[0].DepartureTime,
                    Legs = legs,
                    Parent = schedule
                });
            }

            schedule.Housing = new List<HousingDetailModel>();
            // Without an assigned hotel, Housing stays empty.
            if (!string.IsNullOrWhiteSpace(hotel?.AssignedHotel))
            {
                // The hotel's address and phone number are those of the event location of its name.
                var location = eventModel.Agenda.Locations.Concat(eventModel.Sessions.Locations).FirstOrDefault(p => p.Name?.DefaultValue == hotel.AssignedHotel);
                // Check-in and check-out share the hotel name, details and location. The lookup
                // needs Agenda.Locations and Sessions.Locations to be non-null lists, since Concat
                // throws on null. When no location matches, the address and phone number are null.
                HousingDetailModel Stay(bool checkIn, string label, string date) => new HousingDetailModel
                {
                    IsCheckIn = checkIn,
                    IsCheckout = !checkIn,
                    Title = new LocalizedString { DefaultValue = $"{label}: {hotel.AssignedHotel}" },
                    Details = new LocalizedString { DefaultValue = hotel.AssignedHotelDetails },
                    Location = location?.MapAddress,
                    PhoneNumber = location?.PhoneNumber,
                    DateTime = ParseDate(date),
                    Parent = schedule
                };
                schedule.Housing.Add(Stay(true, Localizer.Instance.ScreenLabelMyScheduleHotelCheckIn, hotel.AssignedArrivalDate));
                schedule.Housing.Add(Stay(false, Localizer.Instance.ScreenLabelMyScheduleHotelCheckOut, hotel.AssignedDepartureDate));
            }

            // Only activities without fees are read; HasFees is always false here.
            schedule.Activities = (activities?.ActivityNoFees ?? new ActivityNoFee[0]).Select(p => new ActivityDetailModel
            {
                HasFees = false,
                Title = new LocalizedString { DefaultValue = p.Title },
                Details = new LocalizedString { DefaultValue = p.Description },
                Location = new LocalizedString { DefaultValue = p.Location },
                DateTime = ParseDate(p.StartDateTime),
                Duration = p.Duration,
                Parent = schedule
            }).ToList();
            return true;
        }

        /// <summary>
        /// The attendees who show themselves in the list; someone who stops showing is taken out.
        /// </summary>
        private async Task<bool> UpdateAttendees(AttendeesModel attendees, bool fullDataRefresh)
        {
            // On an incremental load the server returns only profiles changed since the last
            // update.
            var profiles = await _mobileApi.GetAppProfiles(attendees.Event.ApiSettings, attendees.Event.EventId, Since(attendees.LastDataUpdate, fullDataRefresh));
            if (profiles?.Profiles == null)
                return false;
            // Every returned profile counts as changed, whether or not it shows itself. If A and B
            // are held and the response has B hidden and C shown, the result is A and C.
            var changed = profiles.Profiles.Select(p => p.ConfirmationNumber).ToList();
            // A full refresh starts from an empty list, so only attendees in the response remain.
            var kept = fullDataRefresh ? new List<AttendeeDetailModel>() : attendees.Items.Where(p => !changed.Contains(p.ConfirmationNumber)).ToList();
            // Hidden profiles and profiles without a confirmation number are never added.
            kept.AddRange(profiles.Profiles.Where(p => p.ShowInAttendeeList && !string.IsNullOrWhiteSpace(p.ConfirmationNumber)).Select(p => new AttendeeDetailModel
            {
                ConfirmationNumber = p.ConfirmationNumber,
                RegistrationType = p.RegistrationType,
                ActualFirstName = p.FirstName,
                PreferredFirstName = p.PreferredFirstName,
                LastName = p.LastName,
                Title = p.Title,
                CompanyName = p.CompanyName,
                Email = p.Email,
                MobilePhone = p.MobilePhone,
                LinkedInUrl = p.LinkedInURL,
                IsShowInAttendeeList = p.ShowInAttendeeList,
                IsMarkAsSafe = p.MarkAsSafe,
                Parent = attendees
            }));
            attendees.Items = kept;
            return true;
        }

        /// <summary>
        /// Fills the fields that exhibitors and sponsors share, so one routine serves both list
        /// types. A blank image string becomes null, which leaves ProfileImage null as well.
        /// </summary>
        private static T ToCompany<T, TList>(T company, AppExhibitor source) where T : CompanyDetailModel<TList> where TList : CompaniesModel
        {
            company.ConfirmationNumber = source.ConfirmationNumber;
            company.CompanyName = source.CompanyName;
            company.SponsorshipLevel = source.SponsorshipLevel;
            company.Address1 = source.Address1;
            company.Address2 = source.Address2;
            company.City = source.City;
            company.State = source.State;
            company.Country = source.Country;
            company.ZipCode = source.ZipCode;
            company.Website = source.Website;
            company.Description = source.Description;
            company.BoothNumber = source.BoothNumber;
            company.ContactName = source.ContactName;
            company.Email = source.Email;
            company.Representatives = source.Representatives;
            company.ProfileImageData = string.IsNullOrWhiteSpace(source.Base64String) ? null : source.Base64String;
            company.ProfileImage = ToImage(company.ProfileImageData);
            return company;
        }

        private async Task<bool> UpdateSpeakers(SpeakersModel speakers)
        {
            var eventModel = speakers.Event;
            // Speakers take no "since" value, so the list is always replaced whole.
            var speakerList = await _mobileApi.GetAppSpeakers(eventModel.ApiSettings, eventModel.EventId);
            if (speakerList?.Speakers == null)
                return false;
            var ratings = await GetRatings(eventModel, AppItemType.Speaker);
            speakers.Items = speakerList.Speakers.Select(p => new SpeakerDetailModel
            {
                SpeakerId = p.SpeakerID,
                ConfirmationNumber = p.ConfirmationNumber,
                FirstName = p.FirstName,
                LastName = p.LastName,
                Title = p.Title,
                CompanyName = p.CompanyName,
                Email = p.Email,
                MobilePhone = p.MobilePhone,
                Bio = p.Bio,
                CompanyWebsite = p.CompanyWebsite,
                LinkedIn = p.LinkedIn,
                Facebook = p.Facebook,
                Twitter = p.Twitter,
                Instagram = p.Instagram,
                ItemRating = Rating(ratings, p.SpeakerID.ToString()),
                ProfileImageData = string.IsNullOrWhiteSpace(p.Base64String) ? null : p.Base64String,
                ProfileImage = ToImage(p.Base64String),
                Parent = speakers
            }).ToList();
            return true;
        }

        /// <summary>
        /// The gallery, with the photos this user likes.
        /// </summary>
        private async Task<bool> UpdatePhotos(PhotosModel photos)
        {
            var eventModel = photos.Event;
            var gallery = await _mobileApi.GetAppImageGallery(eventModel.ApiSettings, eventModel.EventId);
            if (gallery?.ImageGallery == null)
                return false;
            // Likes start empty. Without a confirmation number, or when the actions response is
            // null, no photo is marked as liked.
            var liked = new List<int>();
            if (!string.IsNullOrWhiteSpace(eventModel.ConfirmationNumber))
            {
                var actions = await _mobileApi.GetAppImageActions(eventModel.ApiSettings, eventModel.ConfirmationNumber);
                liked = actions?.Items?.Where(p => p.Like == PhotoLikeStatus.LIKED).Select(p => p.ImageID).ToList() ?? liked;
            }
            // The gallery is replaced whole and sorted by SortOrder.
            photos.Items = gallery.ImageGallery.OrderBy(p => p.SortOrder).Select(p => new PhotoModel
            {
                Id = p.ID,
                FileName = p.FileName,
                ImageUrl = p.ImageUrl,
                OwnerConfirmationNumber = p.OwnerConfID,
                SortOrder = p.SortOrder,
                LikedPhoto = liked.Contains(p.ID),
                Parent = photos
            }).ToList();
            return true;
        }

        /// <summary>
        /// Everyone who can be chatted with, and who may chat with whom.
        /// </summary>
        private async Task<bool> UpdateChat(ChatModel chat)
        {
            var eventModel = chat.Event;
            var registrants = await _mobileApi.GetActiveRegistrants(eventModel.ApiSettings, eventModel.EventId);
            var categories = await _mobileApi.GetAppRegCategory(eventModel.ApiSettings, chat.AppMenuItemId);
            // Registrants and categories are both required.
            if (registrants?.Registrants == null || categories?.Categories == null)
                return false;
            chat.Users = registrants.Registrants.Select(p => new ChatUserModel
            {
                ConfirmationNumber = p.ConfirmationNumber,
                FirstName = p.FirstName,
                LastName = p.LastName,
                Title = p.Title,
                CompanyName = p.CompanyName,
                RegistrationType = p.RegistrationType,
                RegCategory = (int)Model.Enum.RegistrantCategory.Person
            }).ToList();
            // Permissions are rebuilt on each load. A category that appears twice keeps the list
            // from its later entry.
            chat.ChatPermissions = new Dictionary<RegCategory, List<RegCategory>>();
            foreach (var category in categories.Categories)
            {
                // Unknown categories are skipped, and only active associated categories that parse
                // are kept. An "Attendee" entry with Exhibitor active and Speaker inactive maps
                // Attendee to [Exhibitor].
                if (Enum.TryParse(category.Category, out RegCategory from))
                    chat.ChatPermissions[from] = (category.AssociatedCategories ?? new RegAssociatedCategory[0])
                        .Where(p => p.IsActive && Enum.TryParse(p.Category, out RegCategory _))
                        .Select(p => (RegCategory)Enum.Parse(typeof(RegCategory), p.Category)).ToList();
            }
            return true;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Passing null tells the server to return everything.
        /// </summary>
        private static DateTime? Since(DateTime? lastUpdate, bool fullDataRefresh) => fullDataRefresh ? null : lastUpdate;

        /// <summary>
        /// A full refresh takes the new items alone; an incremental one replaces the items with the
        /// same key and adds the others.
        /// </summary>
        private static List<T> Merge<T, TKey>(List<T> existing, IEnumerable<T> changed, Func<T, TKey> key, bool fullDataRefresh)
        {
            // The changed items are enumerated once, so a lazy Select runs only once. On an
            // incremental merge, existing must be non-null.
            var changedList = changed.ToList();
            if (fullDataRefresh)
                return changedList;
            var changedKeys = changedList.Select(key).ToList();
            // Items keep their order: existing keys 1, 2, 3 with changed keys 2, 4 give 1, 3, 2,
            // 4. Keys use default equality, so items with null keys replace one another.
            return existing.Where(p => !changedKeys.Contains(key(p))).Concat(changedList).ToList();
        }

        /// <summary>
        /// Items listed for the user's registration type, or for all; a blank list means all, and
        /// an organizer sees everything.
        /// </summary>
        private static bool IsForUser(EventModel eventModel, string registrationTypes)
        {
            if (eventModel.IsAdmin || string.IsNullOrWhiteSpace(registrationTypes))
                return true;
            // The list is split on commas and each part trimmed, then compared exactly and
            // case-sensitively. " Attendee, Speaker" matches a user whose type is "Speaker".
            var types = registrationTypes.Split(',').Select(p => p.Trim()).ToList();
            return types.Contains(RegistrationType.REG_TYPE_ALL) || types.Contains(eventModel.UserProfile.RegistrationType);
        }

        /// <summary>
        /// Returns null when there is no confirmation number, and Rating handles that null.
        /// </summary>
        private async Task<AppItemRatings> GetRatings(EventModel eventModel, AppItemType itemType)
        {
            if (string.IsNullOrWhiteSpace(eventModel.ConfirmationNumber))
                return null;
            return await _mobileApi.GetAppItemRatings(eventModel.ApiSettings, itemType, eventModel.ConfirmationNumber);
        }

        private static float Rating(AppItemRatings ratings, string itemId)
        {
            // An item with no rating, or a null response, gives 0.
            return ratings?.Items?.FirstOrDefault(p => p.ItemID == itemId)?.Rating ?? 0;
        }

        private static LocationModel ToLocation(ScheduleLocation location)
        {
            return new LocationModel
            {
                PageName = Localizer.CreateLocalizedString(location.Name, location.LocalizedName),
                Name = Localizer.CreateLocalizedString(location.Name, location.LocalizedName),
                Description = Localizer.CreateLocalizedString(location.Description, location.LocalizedDescription),
                MapAddress = location.MapAddress,
                PhoneNumber = location.PhoneNumber,
                URLName = location.URLName,
                MapImageData = location.Documents?.FirstOrDefault(p => !string.IsNullOrWhiteSpace(p.Base64String))?.Base64String
            };
        }

        private static string GetImage(AppImagesMenu images, string identifier)
        {
            // Images are matched by their Notes text, and entries with blank data are skipped, so
            // a blank first match does not hide a later one.
            var image = images?.Images?.FirstOrDefault(p => p.Notes == identifier && !string.IsNullOrWhiteSpace(p.Base64String));
            return image?.Base64String;
        }

        private static ImageSource ToImage(string base64)
        {
            // The decode runs lazily: the stream factory decodes again each time the image is
            // loaded, so bad Base64 throws then rather than here.
            return string.IsNullOrWhiteSpace(base64) ? null : ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(base64)));
        }

        /// <summary>
        /// A date the server writes in the event's time zone, with the time given apart or not; an
        /// unreadable date is the earliest date.
        /// </summary>
        private static DateTime ParseDate(string date, string time = null)
        {
            // DateTimeStyles.None gives an Unspecified Kind with no time zone conversion. A null
            // or unreadable date returns DateTime.MinValue.
            if (!DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime value))
                return DateTime.MinValue;
            // A null or unreadable time leaves the parsed value's own time. A readable one
            // replaces it: a date at 00:00 with "14:30" gives 14:30 that day.
            if (TimeSpan.TryParse(time, CultureInfo.InvariantCulture, out TimeSpan timeOfDay))
                value = value.Date + timeOfDay;
            return value;
        }

        #endregion
    }
}
