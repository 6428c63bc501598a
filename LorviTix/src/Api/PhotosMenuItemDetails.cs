/*
 * One key, "UseRatingLike", which is also the value of the Agenda and Speaker ENABLE_RATING
 * constants.
 */
namespace LorviTix.Api
{
    public class PhotosMenuItemDetails
    {
        public const string USE_RATING_LIKE = "UseRatingLike";
    }
}
