using System;

namespace LorviTix.Model
{
    public class ConferencePostModel
    {
        /// <summary>
        /// Matches the announcement when an update brings it again.
        /// </summary>
        public int Id { get; set; }

        public LocalizedString Text { get; set; }

        /// <summary>
        /// Event-local time from which the announcement shows.
        /// </summary>
        public DateTime DisplayDate { get; set; }

        public bool DoesExpire { get; set; }

        /// <summary>
        /// Event-local time after which an expiring announcement no longer shows.
        /// </summary>
        public DateTime ExpirationDate { get; set; }
    }
}
