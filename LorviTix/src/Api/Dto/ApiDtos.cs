/*
 * Plain data classes with auto-properties and a few public fields, and no methods or validation,
 * that carry event data such as agendas, schedules, badge scans, images, ratings, leads, hotel
 * bookings and flight itineraries. Most lists travel inside a small holder class whose one member
 * is an array of the item type. Items nest by composition, for example Agenda to AgendaItem to
 * ScheduleSpeaker and LocalizedValue. Every date and time is held as a string, so parsing and
 * time-zone work fall to whoever reads them. Two classes inherit: AttendeeSessionSchedule extends
 * Schedule, and AttendeeSessionScheduleDetailItem extends ScheduleItem.
 */
namespace LorviTix.Api.Dto
{
    /// <summary>
    /// Holder for a list response. Registrants has no initializer, so it is null until a
    /// deserializer or caller assigns it. Code that loops over it must allow for null as well as an
    /// empty array, and the same holds for every array member in this file.
    /// </summary>
    public class ActiveRegistrants
    {
        public ActiveRegistrant[] Registrants { get; set; }
    }

    public class ActiveRegistrant
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ConfirmationNumber { get; set; }
        public string CompanyName { get; set; }
        public string Title { get; set; }
        public string RegistrationType { get; set; }
    }

    public class Agenda
    {
        public AgendaItem[] AgendaItems { get; set; }
    }

    public class AgendaItem
    {
        public string Title { get; set; }
        /// <summary>
        /// Per-language variants of Title as Code and Value pairs. The class does no lookup, so
        /// nothing here keeps codes unique or requires an entry for any given code. The plain Title
        /// sits beside it as a separate value, and choosing between them happens in the consuming
        /// code.
        /// </summary>
        public LocalizedValue[] LocalizedTitle { get; set; }

        public string Description { get; set; }
        public LocalizedValue[] LocalizedDescription { get; set; }

        public string Location { get; set; }
        public LocalizedValue[] LocalizedLocation { get; set; }

        public int Duration { get; set; }
        public string LocationTimeZone { get; set; }
        public int EventID { get; set; }
        public string ExternalUrl { get; set; }
        public int ID { get; set; }
        /// <summary>
        /// A single string, not an array, so when several registration types apply, their separator
        /// is whatever the sender writes into this text. The same shape recurs in AppFaqItem,
        /// AppFeed and ScheduleItem.
        /// </summary>
        public string RegistrationTypes { get; set; }
        public string SessionType { get; set; }
        public ScheduleSpeaker[] SpeakerList { get; set; }
        /// <summary>
        /// Start time as text, with the zone named separately in LocationTimeZone, so an absolute
        /// instant needs both values parsed together. Duration is a bare int whose unit is not
        /// stated here.
        /// </summary>
        public string StartDateTime { get; set; }
        public string UrlName { get; set; }
    }

    public class AppBadgeScans
    {
        public AppBadgeScan[] BadgeScans { get; set; }
    }

    /// <summary>
    /// ActiveRegistrations, BadgePrinted and CheckedIn are int tallies per registration type,
    /// unlike ScheduleItem, where CheckedIn is a bool.
    /// </summary>
    public class AppBadgeScan
    {
        public int ActiveRegistrations { get; set; }
        public int BadgePrinted { get; set; }
        public int CheckedIn { get; set; }
        public int EventID { get; set; }
        public string RegTypeCategory { get; set; }
        public string RegTypeDescription { get; set; }
    }

    public class AppBadgeScanResult
    {
        /// <summary>
        /// The outcome is plain text in Result, with no enum to constrain it, so any check on it is
        /// a string comparison.
        /// </summary>
        public string Result { get; set; }
        public string Message { get; set; }
        public string Name { get; set; }
    }

    public class AppExhibitors
    {
        public AppExhibitor[] Exhibitors { get; set; }
    }

    public class AppFaq
    {
        public AppFaqItem[] FaqItems { get; set; }
    }

    public class AppFaqItem
    {
        public string Title { get; set; }
        public LocalizedValue[] LocalizedTitle { get; set; }

        public string Description { get; set; }
        public LocalizedValue[] LocalizedDescription { get; set; }

        public string RegistrationTypes { get; set; }
        public int SortOrder { get; set; }
    }

    public class AppFeedList
    {
        public AppFeed[] Items { get; set; }
    }

    public class AppFeed
    {
        public int ID { get; set; }
        public int EventID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public LocalizedValue[] LocalizedDescription { get; set; }
        public string DisplayDate { get; set; }
        /// <summary>
        /// Expires and ExpirationDate are independent members. Nothing here stops a date being set
        /// while Expires is false, or Expires being true with a null date.
        /// </summary>
        public bool Expires { get; set; }
        public string ExpirationDate { get; set; }
        public string RegistrationTypes { get; set; }
        public int SortOrder { get; set; }
    }

    public class AppImageActions
    {
        public AppImageAction[] Items;
    }

    public class AppImageAction
    {
        public int ID { get; set; }
        public int ImageID { get; set; }
        public string ConfirmationNumber { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// An int rather than a bool, so values other than 0 and 1 fit, and nothing here limits the
        /// range.
        /// </summary>
        public int Like { get; set; }
    }

    public class AppImageGallery
    {
        public GalleryImageInfo[] ImageGallery { get; set; }
    }

    public class GalleryImageInfo
    {
        public int ID { get; set; }
        public int EventID { get; set; }
        public string FileName { get; set; }
        public string Notes { get; set; }
        public string ImageUrl { get; set; }
        public string OwnerConfID { get; set; }
        /// <summary>
        /// If this holds Base64 text, every 3 bytes of data become 4 characters, so a 30,000-byte
        /// image takes 40,000 characters in the payload. The same sizing applies to the other
        /// Base64String members.
        /// </summary>
        public string Base64String { get; set; }
        public string CreationDate { get; set; }
        public int SortOrder { get; set; }
        public bool LikedPhoto { get; set; }
    }

    public class AppImagesMenu
    {
        public AppImageMenu[] Images;
    }

    public class AppImageMenu
    {
        public int ID { get; set; }
        public int EventID { get; set; }
        public int AppMenuItemID { get; set; }
        public string FileName { get; set; }
        public string Notes { get; set; }
        public LocalizedValue[] LocalizedNotes { get; set; }
        public string Base64String { get; set; }
        public string CreationDate { get; set; }
        public int SortOrder { get; set; }
    }

    public class AppImageReg
    {
        public int ID { get; set; }
        public int EventID { get; set; }
        public string ConfirmationNumber { get; set; }
        public string FileName { get; set; }
        public string Base64String { get; set; }
        public string CreationDate { get; set; }
    }

    public class AppItemLog
    {
        /// <summary>
        /// ID is a string while EventID and MenuItemId are ints, so matching it against int IDs
        /// used elsewhere needs a conversion.
        /// </summary>
        public string ID { get; set; }
        public int EventID { get; set; }
        public int MenuItemId { get; set; }
        public string ConfirmationNumber { get; set; }
    }

    public class AppItemRatings
    {
        public AppItemRating[] Items { get; set; }
    }

    public class AppItemRating
    {
        public int ID { get; set; }
        public string ItemType { get; set; }
        /// <summary>
        /// ItemID is a string and ItemType is free text, so one rating record can point at any kind
        /// of item without a typed key.
        /// </summary>
        public string ItemID { get; set; }
        public string ConfirmationNumber { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Single-precision value, so halves such as 3.5 are held exactly. This class enforces no
        /// minimum or maximum.
        /// </summary>
        public float Rating { get; set; }
    }

    public class AppLeadRetrievals
    {
        public AppLeadRetrieval[] Leads { get; set; }
    }

    public class AppLeadRetrievalData
    {
        /// <summary>
        /// Two separate confirmation numbers plus free-text Comments. Nothing here checks that the
        /// two numbers differ or are non-empty.
        /// </summary>
        public string ExhibitorConfirmationNumber { get; set; }
        public string ConfirmationNumber { get; set; }
        public string Comments { get; set; }
    }

    public class AppLeadRetrievalResult
    {
        public string Result { get; set; }
        public string Message { get; set; }
    }

    public class AppMaps
    {
        public AppMap[] Maps { get; set; }
    }

    public class AppMap
    {
        public int ID { get; set; }
        public int EventID { get; set; }
        public string Description { get; set; }
        public LocalizedValue[] LocalizedDescription { get; set; }

        public string URL { get; set; }
        public string CreationDate { get; set; }
        public int SortOrder { get; set; }
    }

    public class AppMenuItems
    {
        public AppMenuItem[] MenuItems { get; set; }
    }

    public class AppMenuItem
    {
        public int ID { get; set; }
        public int EventID { get; set; }
        public string Title { get; set; }
        public LocalizedValue[] LocalizedTitle { get; set; }

        public string Description { get; set; }
        public bool IsHome { get; set; }
        public bool IsDraggable { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsEditable { get; set; }
        public string ClassName { get; set; }
        public string BtnName { get; set; }
        public int SortOrder { get; set; }
    }

    public class AppMenuItemDetails
    {
        public AppMenuItemDetail[] MenuItemDetails { get; set; }
    }

    public class AppProfiles
    {
        public AppProfile[] Profiles { get; set; }
    }

    public class AppRegCategories
    {
        public AppRegCategory[] Categories { get; set; }
    }

    public class AppRegCategory
    {
        public string Category { get; set; }
        public int ID { get; set; }
        /// <summary>
        /// Each associated category carries its own IsActive flag, so a category can stay listed
        /// here while marked inactive.
        /// </summary>
        public RegAssociatedCategory[] AssociatedCategories { get; set; }
    }

    public class RegAssociatedCategory
    {
        public string Category { get; set; }
        public bool IsActive { get; set; }
    }

    public class AppRegTypes
    {
        public AppRegType[] RegTypes;
    }

    public class AppResources
    {
        public AppResource[] Items { get; set; }
    }

    public class AppResource
    {
        public string Description { get; set; }
        public string ID { get; set; }
        public string Label { get; set; }
        public LocalizedValue[] LocalizedLabel { get; set; }

        /// <summary>
        /// ID and ResourceID are separate strings, and nothing here keeps them in step.
        /// </summary>
        public string ResourceID { get; set; }
    }

    public class AppSpeakers
    {
        public AppSpeaker[] Speakers { get; set; }
    }

    public class AppSponsors
    {
        public AppSponsor[] Sponsors { get; set; }
    }

    public class AppTimeZone
    {
        public string DisplayName { get; set; }
        public string ID { get; set; }
        public string MobileID { get; set; }
        public string StandardName { get; set; }
    }

    public class AttendeeActivityAndPayment
    {
        public string ConfirmationNumber { get; set; }
        public string DiscountCode { get; set; }
        public string FirstName { get; set; }
        /// <summary>
        /// Amounts are single-precision floats: 12345.67 is held as 12345.669921875. Rounding for
        /// display or comparison is left to the reader of these values.
        /// </summary>
        public float GrossPurchase { get; set; }
        public string LastName { get; set; }
        public string NameonCard { get; set; }
        public float NetAmountDue { get; set; }
        public float NetAmountPaid { get; set; }
        public float NetPurchase { get; set; }
        public string PaymentStatus { get; set; }
        public string PaymentType { get; set; }
        public string TransactionID { get; set; }
        public ActivityNoFee[] ActivityNoFees { get; set; }
        public ActivityWithFees[] ActivityWithFees { get; set; }
    }

    public class ActivityWithFees
    {
    }

    /// <summary>
    /// Inherits the Schedules array from Schedule and adds ConfirmationNumber and EventID, so one
    /// object carries a schedule list together with those two keys.
    /// </summary>
    public class AttendeeSessionSchedule : Schedule
    {
        public string ConfirmationNumber { get; set; }
        public int EventID { get; set; }
    }

    public class AttendeeSessionScheduleDetail
    {
        public AttendeeSessionScheduleDetailItem[] MySchedules { get; set; }
    }

    /// <summary>
    /// Adds two waitlist counts to every ScheduleItem member. They are independent ints, so nothing
    /// here keeps WaitlistPosition within TotalWaitlisted.
    /// </summary>
    public class AttendeeSessionScheduleDetailItem : ScheduleItem
    {
        public int WaitlistPosition { get; set; }
        public int TotalWaitlisted { get; set; }
    }

    public class HotelInfo
    {
        public string AssignedHotel { get; set; }
        public string AssignedArrivalDate { get; set; }
        public string AssignedDepartureDate { get; set; }
        public string AssignedHotelDetails { get; set; }
        public string HotelInfoID { get; set; }
        /// <summary>
        /// EventID is a string here, while every other EventID in this file is an int, so joining
        /// hotel records to them needs a conversion.
        /// </summary>
        public string EventID { get; set; }
        public string ConfirmationNumber { get; set; }
        public string HotelYesNo { get; set; }
        public string RequestedHotel { get; set; }
        public string RequestedRoom { get; set; }
        public string RequestedHotelDetails { get; set; }
        public string RequestedArrivalDate { get; set; }
        public string RequestedDepartureDate { get; set; }
        public string PreferredRoommate { get; set; }
        public string AssignedRoom { get; set; }
        public string AssignedComments { get; set; }
        public string BillingComments { get; set; }
        public string HousingStatus { get; set; }
        public string HotelReservationID { get; set; }
        public string ConfirmedRoommate { get; set; }
    }

    public class Itinerary
    {
        public int ItineraryID { get; set; }
        public int EventID { get; set; }
        /// <summary>
        /// itineraryType is a bare int, while each leg's legType uses the LegType type. The
        /// lowercase names are the member names and are used as written.
        /// </summary>
        public int itineraryType { get; set; }
        public string ConfirmationNumber { get; set; }
        public string PassengerRecordNumber { get; set; }
        public string TicketNumber { get; set; }
        /// <summary>
        /// Creation and modification stamps are strings. ItineraryLeg carries its own pair, so a
        /// leg and its itinerary can record different times.
        /// </summary>
        public string UtcCreationDate { get; set; }
        public string UtcModifiedDate { get; set; }
        public ItineraryLeg[] itineraryLegs { get; set; }
    }

    public class ItineraryLeg
    {
        public int LegID { get; set; }
        public string Airline { get; set; }
        public string DepartureAirport { get; set; }
        public string UtcDepartureDate { get; set; }
        public string DepartureTime { get; set; }
        public string ArrivalAirport { get; set; }
        public string UtcArrivalDate { get; set; }
        public string ArrivalTime { get; set; }
        public LegType legType { get; set; }
        public string FlightNumber { get; set; }
        public string AirlineRecordLocator { get; set; }
        public string UtcCreationDate { get; set; }
        public string UtcModifiedDate { get; set; }
    }

    /// <summary>
    /// A Code and Value pair, both strings. Arrays of it back every Localized member in this file.
    /// </summary>
    public class LocalizedValue
    {
        public string Code { get; set; }
        public string Value { get; set; }
    }

    public class MySessionsResponse
    {
        public SessionItem[] MySessions { get; set; }
    }

    public class PhotosResponse
    {
        public PhotoInfo[] Photos { get; set; }
    }

    public class PhotoInfo
    {
        public string PhotoUrl { get; set; }
    }

    public class Schedule
    {
        public ScheduleItem[] Schedules { get; set; }
    }

    public class ScheduleItem
    {
        public int ID { get; set; }
        public int EventID { get; set; }
        public string SessionName { get; set; }
        public int TrackNumber { get; set; }
        public string TrackTypes { get; set; }
        public string Location { get; set; }
        public string LocationTimeZone { get; set; }
        public LocalizedValue[] LocalizedLocation { get; set; }
        public string StartDateTime { get; set; }
        public string EndDateTime { get; set; }
        /// <summary>
        /// MaximumAttendees and MaximumWaitList are plain ints with no bound check here, so zero or
        /// negative values pass through unchanged.
        /// </summary>
        public int MaximumAttendees { get; set; }
        public bool MandatorySessions { get; set; }
        public string URLName { get; set; }
        public string ExternalURL { get; set; }
        public string RegistrationTypes { get; set; }
        public int MaximumWaitList { get; set; }
        public string NotificationEmailTemplate { get; set; }
        public bool SingleSelectType { get; set; }
        /// <summary>
        /// Status is free text and ObjectType a bare int, so this class limits neither to a known
        /// set of values.
        /// </summary>
        public string Status { get; set; }
        public bool ConflictOptOutFlag { get; set; }
        public bool CheckedIn { get; set; }
        public int ObjectType { get; set; }
        public string VirtualId { get; set; }
        public ScheduleDocument[] Documents { get; set; }
        public ScheduleSpeaker[] SpeakerList { get; set; }
        public SponsorLink[] SponsorURLs { get; set; }
    }

    public class ScheduleDocument
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string FileUrl { get; set; }
    }

    public class ScheduleSpeaker
    {
        public int SpeakerID { get; set; }
        public string FullName { get; set; }
    }

    public class SponsorLink
    {
        public int SponsorLinkId { get; set; }
        public string Base64String { get; set; }
        public string LinkUrl { get; set; }
    }

    public class ScheduleLocations
    {
        public ScheduleLocation[] Locations { get; set; }
    }

    /// <summary>
    /// ID is a string here, unlike the int ID of ScheduleDocument.
    /// </summary>
    public class LocationDocument
    {
        public string ID { get; set; }
        public string FileName { get; set; }
        public string Base64String { get; set; }
    }

    public class Session
    {
        public SessionItem[] Sessions { get; set; }
    }
}
