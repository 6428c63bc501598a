using System.Collections.Generic;
using System.Linq;

namespace LorviTix.Model
{
    /// <summary>
    /// The chat page: who can be chatted with, and the conversations, which are stored under their
    /// own name.
    /// </summary>
    public class ChatModel : DataUpdatePageModelBase
    {
        public List<ChatUserModel> Users { get; set; } = new List<ChatUserModel>();

        /// <summary>
        /// For each registration category, the categories its members may chat with.
        /// </summary>
        public Dictionary<Api.RegCategory, List<Api.RegCategory>> ChatPermissions { get; set; } = new Dictionary<Api.RegCategory, List<Api.RegCategory>>();

        /// <summary>
        /// One history per event and user.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string HistoryFileName => $"Chat_{Event?.EventId}_{Event?.ConfirmationNumber}";

        [Newtonsoft.Json.JsonIgnore]
        public bool IsHistoryLoaded { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public ChatStorageModel History { get; set; } = new ChatStorageModel();

        /// <summary>
        /// Whether the user may chat with someone of that category, who must be a chat user.
        /// </summary>
        public bool CanChatParticipant(Api.RegCategory category, string confirmationNumber)
        {
            var userCategory = Event?.UserProfile?.RegCategory ?? Api.RegCategory.Attendee;
            return IsMenuItem &&
                !string.IsNullOrWhiteSpace(confirmationNumber) &&
                confirmationNumber != Event?.ConfirmationNumber &&
                Users.Any(p => p.ConfirmationNumber == confirmationNumber) &&
                ChatPermissions.TryGetValue(userCategory, out var allowed) && allowed.Contains(category);
        }
    }
}
