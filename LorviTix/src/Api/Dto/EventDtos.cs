using System;
using System.Collections.Generic;

namespace LorviTix.Api.Dto
{
    public class AppUser
    {
        public int EventID { get; set; }
        /// <summary>
        /// The event's API account, used for every later call of the event.
        /// </summary>
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Filled for an organizer (dashboard) login.
        /// </summary>
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
    }

    public class AppProfile
    {
        public int EventID { get; set; }
        public string ConfirmationNumber { get; set; }
        public string RegistrationType { get; set; }
        public string FirstName { get; set; }
        public string PreferredFirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string CompanyName { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        public string LinkedInURL { get; set; }
        public bool ShowInAttendeeList { get; set; }
        public bool MarkAsSafe { get; set; }
        public bool CheckedIn { get; set; }
    }

    /// <summary>
    /// The event's settings; the app keeps it as its event settings, with the event's time zone.
    /// Access times are in the event's time zone.
    /// </summary>
    public class AppEventSetting
    {
        public string EventName { get; set; }
        public DateTime AllowAccessOn { get; set; }
        public DateTime DenyAccessOn { get; set; }
        /// <summary>
        /// Set by the app from the event's AppTimeZone.
        /// </summary>
        public string TimeZoneId { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public TimeZoneInfo TimeZone
        {
            get
            {
                if (_timeZone == null && !string.IsNullOrWhiteSpace(TimeZoneId))
                {
                    try
                    {
                        _timeZone = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId);
                    }
                    catch (Exception ex)
                    {
                        App.ReportError(ex, false, "AppEventSetting.TimeZone", TimeZoneId);
                    }
                }
                return _timeZone ?? TimeZoneInfo.Local;
            }
        }
        TimeZoneInfo _timeZone;
    }

    public class AppMenuItemDetail
    {
        /// <summary>
        /// The key, one of the constants of the *MenuItemDetails classes.
        /// </summary>
        public string Description { get; set; }
        public string Value { get; set; }
        public bool IsActive { get; set; }
    }

    public class AppRegType
    {
        /// <summary>
        /// The registration type's name, as an attendee profile's RegistrationType holds it.
        /// </summary>
        public string Description { get; set; }
    }

    public class SessionItem
    {
        /// <summary>
        /// Schedules name their session by this.
        /// </summary>
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Minutes.
        /// </summary>
        public int Duration { get; set; }
        public string UrlName { get; set; }
        public string ExternalUrl { get; set; }
        public string CategoryType { get; set; }
        public string SubCategoryTypes { get; set; }
    }

    public class ScheduleLocation
    {
        /// <summary>
        /// Agenda items and schedules name their location by this.
        /// </summary>
        public string Name { get; set; }
        public LocalizedValue[] LocalizedName { get; set; }
        public string Description { get; set; }
        public LocalizedValue[] LocalizedDescription { get; set; }
        public string MapAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string URLName { get; set; }
        /// <summary>
        /// The first document is the location's map image.
        /// </summary>
        public LocationDocument[] Documents { get; set; }
    }

    public class ActivityNoFee
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// Event-local time, as the server writes it.
        /// </summary>
        public string StartDateTime { get; set; }
        /// <summary>
        /// Minutes.
        /// </summary>
        public int Duration { get; set; }
    }

    public class AppExhibitor
    {
        public string ConfirmationNumber { get; set; }
        public string CompanyName { get; set; }
        public string SponsorshipLevel { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string ZipCode { get; set; }
        public string Website { get; set; }
        public string Description { get; set; }
        public string BoothNumber { get; set; }
        public string ContactName { get; set; }
        public string Email { get; set; }
        public string Representatives { get; set; }
        /// <summary>
        /// The company logo.
        /// </summary>
        public string Base64String { get; set; }
    }

    /// <summary>
    /// Sponsors carry the same fields as exhibitors.
    /// </summary>
    public class AppSponsor : AppExhibitor
    {
    }

    public class AppSpeaker
    {
        /// <summary>
        /// Agenda items and schedules list their speakers by this.
        /// </summary>
        public int SpeakerID { get; set; }
        /// <summary>
        /// Blank for a speaker who is not registered.
        /// </summary>
        public string ConfirmationNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string CompanyName { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        public string Bio { get; set; }
        public string CompanyWebsite { get; set; }
        public string LinkedIn { get; set; }
        public string Facebook { get; set; }
        public string Twitter { get; set; }
        public string Instagram { get; set; }
        public string Base64String { get; set; }
    }

    /// <summary>
    /// A lead as it was captured.
    /// </summary>
    public class AppLeadRetrieval : AppLeadRetrievalData
    {
    }

    /// <summary>
    /// Nothing in the app reads the event information yet.
    /// </summary>
    public class EventInformation
    {
    }
}
