/*
 * Keeps the feed's posts in a list that starts empty.
 */
using System.Collections.Generic;

namespace LorviTix.Model
{
    /// <summary>
    /// The organizer's announcements.
    /// </summary>
    public class ConferenceFeedModel : DataUpdatePageModelBase
    {
        public List<ConferencePostModel> Items { get; set; } = new List<ConferencePostModel>();
    }
}
