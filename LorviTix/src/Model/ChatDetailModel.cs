using System.Collections.Generic;

namespace LorviTix.Model
{
    /// <summary>
    /// One conversation.
    /// </summary>
    public class ChatDetailModel : DetailPageModelBase<ChatModel>
    {
        /// <summary>
        /// The participants' confirmation numbers, sorted and joined with ",".
        /// </summary>
        public string ChatId { get; set; }

        public List<ChatUserModel> Participants { get; set; } = new List<ChatUserModel>();

        public List<ChatMessageModel> Messages { get; set; } = new List<ChatMessageModel>();

        /// <summary>
        /// Set while a conversation is being started and nothing has been sent yet.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsNewChat { get; set; }
    }
}
