using System;
using System.Collections.Generic;

namespace LorviTix.Model
{
    /// <summary>
    /// A post of the social feed, as the feed hub sends it.
    /// </summary>
    public class SocialPostModel
    {
        public string Id { get; set; }

        /// <summary>
        /// Changes with every change of the post.
        /// </summary>
        public int UpdateId { get; set; }

        /// <summary>
        /// The author's confirmation number.
        /// </summary>
        public string UserId { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// UTC.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Base64 image, or null.
        /// </summary>
        public string Photo { get; set; }

        /// <summary>
        /// Confirmation numbers of those who like the post.
        /// </summary>
        public List<string> Likes { get; set; }

        /// <summary>
        /// Confirmation numbers of those who flagged the post.
        /// </summary>
        public List<string> Flags { get; set; }

        public List<SocialPostCommentModel> Comments { get; set; }

        public bool IsDeleted { get; set; }
    }
}
