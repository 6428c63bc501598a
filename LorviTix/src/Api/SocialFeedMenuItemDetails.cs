/*
 * Social feed keys as string constants: four View and four Post values, each pairing the action
 * with Attendee, Exhibitor, Speaker or Sponsor.
 */
namespace LorviTix.Api
{
    public class SocialFeedMenuItemDetails
    {
        public const string VIEW_ATTENDEE = "ViewAttendee";
        public const string VIEW_EXHIBITOR = "ViewExhibitor";
        public const string VIEW_SPEAKER = "ViewSpeaker";
        public const string VIEW_SPONSOR = "ViewSponsor";
        public const string POST_ATTENDEE = "PostAttendee";
        public const string POST_EXHIBITOR = "PostExhibitor";
        public const string POST_SPEAKER = "PostSpeaker";
        public const string POST_SPONSOR = "PostSponsor";
    }
}
