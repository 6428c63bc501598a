/*
 * Named string constants; ENABLE_RATING holds the same "UseRatingLike" value as
 * PhotosMenuItemDetails.USE_RATING_LIKE.
 */
namespace LorviTix.Api
{
    public class AgendaMenuItemDetails
    {
        public const string AGENDA_URL = "AgendaUrl";
        public const string IS_CUSTOM_URL = "IsCustomURL";
        public const string ENABLE_RATING = "UseRatingLike";
    }
}
