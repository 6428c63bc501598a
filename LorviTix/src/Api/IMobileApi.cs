/*
 * Declares the asynchronous contract the app uses to read and write event data through a server.
 * Every member returns a Task: reads return typed result objects, and every Set and Delete member
 * returns a Tuple of a bool and a string. Only GetAppResources and GetAppUser take a raw server
 * URL; all other members take an ApiSettingsModel. Most reads are scoped by an int event id, some
 * by a menu item id or a confirmation number, and several accept a nullable last-update time.
 */
using System;
using System.Threading.Tasks;
using LorviTix.Api.Dto;
using LorviTix.Model;

namespace LorviTix.Api
{

    public interface IMobileApi
    {
        // Get App Resource List
        Task<AppResources> GetAppResources(string serverUrl, DateTime? lastUpdateTime);

        // Get Api and Event Information from Event Code
        Task<AppUser> GetAppUser(string serverUrl, string eventCode);
        /// <summary>
        /// Reads an AppUser from a username and password, with settings and an event id, whereas
        /// GetAppUser takes a server URL and an event code.
        /// </summary>
        Task<AppUser> GetDashboardUser(ApiSettingsModel apiSettings, int eventId, string username, string password);
        // User Login
        Task<AppProfile> GetAppProfileLogin(ApiSettingsModel apiSettings, int eventId, string value1, string value2);

        // Login Recovery
        Task<bool> GetAppProfileRecoverLogin(ApiSettingsModel apiSettings, int eventId, string emailAddress);

        // Get Event Registration Type
        Task<AppRegTypes> GetAppRegType(ApiSettingsModel apiSettings, int eventId, string regType);

        // Get Event Settings
        Task<AppEventSetting> GetAppEventSettings(ApiSettingsModel apiSettings, int eventId);
        /// <summary>
        /// Overload that looks settings up by a string event code instead of the int event id
        /// above.
        /// </summary>
        Task<AppEventSetting> GetAppEventSettings(ApiSettingsModel apiSettings, string eventCode);
        Task<AppTimeZone> GetAppTimeZone(ApiSettingsModel apiSettings, int eventId);

        // Get Menu
        Task<AppMenuItems> GetAppMenuItems(ApiSettingsModel apiSettings, int eventId);
        /// <summary>
        /// This call and the next two are keyed by a menu item id rather than an event id.
        /// </summary>
        Task<AppMenuItemDetails> GetAppMenuItemDetails(ApiSettingsModel apiSettings, int menuItemId);
        Task<AppImagesMenu> GetAppImageMenu(ApiSettingsModel apiSettings, int menuItemId);
        Task<AppRegCategories> GetAppRegCategory(ApiSettingsModel apiSettings, int menuItemId);
        Task<AppImageReg> GetAppImageReg(ApiSettingsModel apiSettings, string confirmationNumber);

        // Get Gallery
        Task<AppImageGallery> GetAppImageGallery(ApiSettingsModel apiSettings, int eventId);

        // Get Feed
        Task<AppFeedList> GetAppFeed(ApiSettingsModel apiSettings, int eventId, DateTime? lastUpdateTime);

        Task<AppProfile> GetAppProfile(ApiSettingsModel apiSettings, int eventId, string confirmationNumber);
        Task<AppProfiles> GetAppProfiles(ApiSettingsModel apiSettings, int eventId, DateTime? lastUpdateTime);
        /// <summary>
        /// Differs from the overload above by taking two strings in place of the time, so a
        /// three-argument call passing a literal null binds to the time overload.
        /// </summary>
        Task<AppProfiles> GetAppProfiles(ApiSettingsModel apiSettings, int eventId, string firstName, string lastName);

        // Get Exhibitors
        Task<AppExhibitors> GetAppExhibitors(ApiSettingsModel apiSettings, int eventId);

        Task<AppSponsors> GetAppSponsors(ApiSettingsModel apiSettings, int eventId);
        Task<AppSpeakers> GetAppSpeakers(ApiSettingsModel apiSettings, int eventId);

        // Get Agenda
        Task<Agenda> GetAgenda(ApiSettingsModel apiSettings, int eventId, DateTime? lastUpdateTime);

        // Get Sessions
        Task<Session> GetSessions(ApiSettingsModel apiSettings, int eventId, DateTime? lastUpdateTime);

        // Get Schedule
        Task<Schedule> GetSchedule(ApiSettingsModel apiSettings, int eventId, string regType, DateTime? lastUpdateTime);

        // Get Attendee Information
        Task<AttendeeSessionScheduleDetail> GetAttendeeSessionScheduleDetail(ApiSettingsModel apiSettings, int eventId, string confirmationNumber, DateTime? lastUpdateTime);
        /// <summary>
        /// These three per-attendee reads take an event id and a confirmation number but, unlike
        /// GetAttendeeSessionScheduleDetail, no last-update time.
        /// </summary>
        Task<Itinerary> GetItinerary(ApiSettingsModel apiSettings, int eventId, string confirmationNumber);
        Task<HotelInfo> GetHousing(ApiSettingsModel apiSettings, int eventId, string confirmationNumber);
        Task<AttendeeActivityAndPayment> GetActivitiesAndPayments(ApiSettingsModel apiSettings, int eventId, string confirmationNumber);

        // Get Maps
        Task<AppMaps> GetMaps(ApiSettingsModel apiSettings, int eventId);

        // Get FAQ
        Task<AppFaq> GetAppFaq(ApiSettingsModel apiSettings, int eventId);

        // Get Locations
        Task<ScheduleLocations> GetLocations(ApiSettingsModel apiSettings, int eventId, DateTime? lastUpdateTime);

        // Get User Image Actions
        Task<AppImageActions> GetAppImageActions(ApiSettingsModel apiSettings, string confirmationNumber);
        Task<AppImageAction> GetAppImageAction(ApiSettingsModel apiSettings, int imageId, string confirmationNumber);
        /// <summary>
        /// List form of the single-rating read below; it takes an AppItemType instead of a string
        /// item id, and both take a confirmation number.
        /// </summary>
        Task<AppItemRatings> GetAppItemRatings(ApiSettingsModel apiSettings, AppItemType itemType, string confirmationNumber);
        Task<AppItemRating> GetAppItemRating(ApiSettingsModel apiSettings, string itemId, string confirmationNumber);

        // Get Scan history
        Task<AppBadgeScans> GetAppBadgeScans(ApiSettingsModel apiSettings, int eventId);

        /// <summary>
        /// Takes a username, a checkIn flag and a confirmation number but no event id, unlike
        /// GetAppBadgeScans above.
        /// </summary>
        Task<AppBadgeScanResult> GetAppBadgeScan(ApiSettingsModel apiSettings, string username, bool checkIn, string confirmationNumber);

        Task<ActiveRegistrants> GetActiveRegistrants(ApiSettingsModel apiSettings, int eventId);

        // Lead Retrievals
        Task<AppLeadRetrievals> GetAppLeadRetrievals(ApiSettingsModel apiSettings, int eventId);

        // Set Attendee Information
        Task<Tuple<bool, string>> SetAttendeeSessionSchedule(ApiSettingsModel apiSettings, AttendeeSessionSchedule sessionSchedule);
        Task<Tuple<bool, string>> SetAppProfile(ApiSettingsModel apiSettings, AppProfile appProfile);
        /// <summary>
        /// Sends a GalleryImageInfo, not the AppImageGallery that GetAppImageGallery returns;
        /// DeleteAppImageGallery below removes an image by int id.
        /// </summary>
        Task<Tuple<bool, string>> SetAppImageGallery(ApiSettingsModel apiSettings, GalleryImageInfo appImage);
        Task<Tuple<bool, string>> SetAppImageReg(ApiSettingsModel apiSettings, AppImageReg appImage);
        Task<Tuple<bool, string>> SetAppImageMenu(ApiSettingsModel apiSettings, AppImageMenu appImage);

        /// <summary>
        /// Sends one AppRegType, while GetAppRegType returns the plural AppRegTypes looked up by a
        /// regType string.
        /// </summary>
        Task<Tuple<bool, string>> SetAppRegType(ApiSettingsModel apiSettings, AppRegType appRegType);
        Task<Tuple<bool, string>> SetAppImageAction(ApiSettingsModel apiSettings, AppImageAction appImageAction);
        Task<Tuple<bool, string>> SetAppItemRating(ApiSettingsModel apiSettings, AppItemRating appItemRating);
        Task<Tuple<bool, string>> SetAppItemLog(ApiSettingsModel apiSettings, AppItemLog appItemLog);
        // Lead Retrievals
        Task<Tuple<bool, string>> SetAppLeadRetrieval(ApiSettingsModel apiSettings, AppLeadRetrievalData leadRetrievalData);

        // Delete
        Task<Tuple<bool, string>> DeleteAppImageGallery(ApiSettingsModel apiSettings, int imageId);
    }
}
