/*
 * Holds one comment on a social post, with its author's confirmation number and user name.
 */
namespace LorviTix.Model
{
    public class SocialPostCommentModel
    {
        public string Id { get; set; }

        public string ConfirmationNumber { get; set; }

        public string UserName { get; set; }

        public string Comment { get; set; }
    }
}
