using System;
using System.Collections.Generic;

namespace LorviTix.Model
{
    public class SocialFeedStorageModel
    {
        /// <summary>
        /// UTC time of the last post received; the feed hub sends what changed after it.
        /// </summary>
        public DateTime LastUpdateTime { get; set; }

        public List<SocialPostModel> Items { get; set; } = new List<SocialPostModel>();
    }
}
