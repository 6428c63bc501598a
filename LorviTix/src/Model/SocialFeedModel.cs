namespace LorviTix.Model
{
    /// <summary>
    /// The social feed page. Its posts arrive through the feed hub and are kept in History, which
    /// is stored under its own name.
    /// </summary>
    public class SocialFeedModel : DataUpdatePageModelBase
    {
        /// <summary>
        /// Who may post, indexed by (int)Api.RegCategory.
        /// </summary>
        public bool[] PostPermissions { get; set; } = new bool[(int)Api.RegCategory.Count];

        /// <summary>
        /// One history per event and user.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string HistoryFileName => $"SocialFeed_{Event?.EventId}_{Event?.ConfirmationNumber}";

        [Newtonsoft.Json.JsonIgnore]
        public bool IsHistoryLoaded { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public SocialFeedStorageModel History { get; set; } = new SocialFeedStorageModel();
    }
}
