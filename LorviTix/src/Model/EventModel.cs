using System;
using System.Collections.Generic;
using LorviTix.Api;
using LorviTix.Api.Dto;

namespace LorviTix.Model
{
    /// <summary>
    /// The current event: its API account, settings, branding, login and every page. It is stored
    /// whole under "CurrentEvent"; the page list and the Event links are rebuilt when it loads.
    /// </summary>
    public class EventModel : DataUpdatePageModelBase
    {
        public int EventId { get; set; }

        public string EventCode { get; set; }

        /// <summary>
        /// The logged-in attendee's, upper-cased; blank for an organizer.
        /// </summary>
        public string ConfirmationNumber { get; set; }

        public bool IsAdmin { get; set; }

        public string AdminUsername { get; set; }

        /// <summary>
        /// Set once the first data load after login has finished.
        /// </summary>
        public bool InitialLoginComplete { get; set; }

        /// <summary>
        /// Set to load the event's settings, menu and images again with the next update.
        /// </summary>
        public bool RequeryPreLoginData { get; set; }

        public ApiSettingsModel ApiSettings { get; set; } = new ApiSettingsModel();

        /// <summary>
        /// Null until the event's settings are loaded.
        /// </summary>
        public AppEventSetting Settings { get; set; }

        /// <summary>
        /// The current time in the event's time zone, which the access window and schedules use.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DateTime EventTimeNow => Settings == null ? DateTime.Now : TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, Settings.TimeZone);

        /// <summary>
        /// The culture names the event's content is translated into.
        /// </summary>
        public List<string> Languages { get; set; } = new List<string>();

        public bool IsTiledNavigation { get; set; }

        public EventColorModel Color { get; set; } = new EventColorModel();

        public EventFontModel Font { get; set; } = new EventFontModel();

        public EventIconModel Icon { get; set; } = new EventIconModel();

        /// <summary>
        /// Base64 images of the event.
        /// </summary>
        public string SplashImageData { get; set; }

        public bool SplashImageFill { get; set; }

        public string MenuBannerImageData { get; set; }

        public string NavigationIconImageData { get; set; }

        public string EventBackgroundImageData { get; set; }

        /// <summary>
        /// For each menu item, the registration types that may open its page.
        /// </summary>
        public Dictionary<int, List<string>> PageAccessedBy { get; set; } = new Dictionary<int, List<string>>();

        /// <summary>
        /// Whether the user may open the page: organizers open every page, attendees the pages whose
        /// menu item lists their registration type or "All". Entries no menu item sets up (refresh,
        /// log out) are open to all.
        /// </summary>
        public bool IsPageAuthorized(DataUpdatePageModelBase page)
        {
            if (IsAdmin || !PageAccessedBy.TryGetValue(page.AppMenuItemId, out List<string> accessedBy))
                return true;
            return accessedBy.Contains(RegistrationType.REG_TYPE_ALL) || accessedBy.Contains(UserProfile.RegistrationType);
        }

        /// <summary>
        /// The menu pages in menu order, followed by About, Refresh and Log out.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public List<DataUpdatePageModelBase> Pages { get; set; } = new List<DataUpdatePageModelBase>();

        public EventLoginModel Login { get; set; } = new EventLoginModel();

        public CheckInModel CheckIn { get; set; } = Page<CheckInModel>(EventPage.CheckIn);

        public MyProfileModel UserProfile { get; set; } = Page<MyProfileModel>(EventPage.MyProfile);

        public HotlineModel Hotline { get; set; } = Page<HotlineModel>(EventPage.Hotline);

        public ConferenceFeedModel ConferenceFeed { get; set; } = Page<ConferenceFeedModel>(EventPage.ConferenceFeeds);

        public SocialFeedModel SocialFeed { get; set; } = Page<SocialFeedModel>(EventPage.SocialFeed);

        public AgendaModel Agenda { get; set; } = Page<AgendaModel>(EventPage.Agenda);

        public MyScheduleModel MySchedule { get; set; } = Page<MyScheduleModel>(EventPage.MySchedule);

        public SessionsModel Sessions { get; set; } = Page<SessionsModel>(EventPage.Sessions);

        public MySessionsModel MySessions { get; set; } = Page<MySessionsModel>(EventPage.MySessions);

        public AttendeesModel Attendees { get; set; } = Page<AttendeesModel>(EventPage.Attendee);

        public ExhibitorsModel Exhibitors { get; set; } = Page<ExhibitorsModel>(EventPage.Exhibitor);

        public SponsorsModel Sponsors { get; set; } = Page<SponsorsModel>(EventPage.Sponsor);

        public SpeakersModel Speakers { get; set; } = Page<SpeakersModel>(EventPage.Speaker);

        public SurveyModel Survey { get; set; } = Page<SurveyModel>(EventPage.Survey);

        public FaqModel Faq { get; set; } = Page<FaqModel>(EventPage.FAQ);

        public PhotosModel Photos { get; set; } = Page<PhotosModel>(EventPage.Photos);

        public MapsModel Maps { get; set; } = Page<MapsModel>(EventPage.Maps);

        public ScanModel Scan { get; set; } = Page<ScanModel>(EventPage.Scan);

        public ChatModel Chat { get; set; } = Page<ChatModel>(EventPage.Chat);

        public CustomPageModel CustomPage01 { get; set; } = Page<CustomPageModel>(EventPage.CustomPage01);

        public CustomPageModel CustomPage02 { get; set; } = Page<CustomPageModel>(EventPage.CustomPage02);

        public CustomPageModel CustomPage03 { get; set; } = Page<CustomPageModel>(EventPage.CustomPage03);

        public CustomPageModel CustomPage04 { get; set; } = Page<CustomPageModel>(EventPage.CustomPage04);

        public CustomPageModel CustomPage05 { get; set; } = Page<CustomPageModel>(EventPage.CustomPage05);

        public DataUpdatePageModelBase AboutPage { get; set; } = Page<DataUpdatePageModelBase>(EventPage.AboutUs, 0xF05A);

        public DataUpdatePageModelBase RefreshEventData { get; set; } = Page<DataUpdatePageModelBase>(EventPage.RefreshEventData, 0xF021);

        public DataUpdatePageModelBase Logout { get; set; } = Page<DataUpdatePageModelBase>(EventPage.Logout, 0xF2F5);

        /// <summary>
        /// A page of the event; its name and icon come with its menu item, else it keeps these.
        /// </summary>
        static T Page<T>(EventPage pageType, int iconCode = 0xF15B) where T : DataUpdatePageModelBase, new()
        {
            return new T { PageType = pageType, PageName = new LocalizedString(), PageIcon = new FontIconModel { IconCode = iconCode, FontFamily = FontIconFamily.Solid } };
        }
    }
}
