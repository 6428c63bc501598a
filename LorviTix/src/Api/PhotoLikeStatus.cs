/*
 * Integer states for a photo like: 0 is unliked and 1 is liked.
 */
namespace LorviTix.Api
{
    public class PhotoLikeStatus
    {
        public const int UNLIKED = 0;
        public const int LIKED = 1;
    }
}
