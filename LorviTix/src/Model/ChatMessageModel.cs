using System;
using System.Collections.Generic;
using System.Linq;

namespace LorviTix.Model
{
    /// <summary>
    /// A chat message, as the chat hub sends it.
    /// </summary>
    public class ChatMessageModel
    {
        public string MessageId { get; set; }

        /// <summary>
        /// The sender's confirmation number.
        /// </summary>
        public string SenderId { get; set; }

        public string MessageText { get; set; }

        /// <summary>
        /// Confirmation numbers of every participant, the sender included.
        /// </summary>
        public List<string> ParticipantIds { get; set; } = new List<string>();

        /// <summary>
        /// UTC.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        public bool IsMessageRead { get; set; }

        /// <summary>
        /// The conversation's id: the participants' confirmation numbers, sorted and joined with ",".
        /// </summary>
        public string GetChatId() => string.Join(",", ParticipantIds.OrderBy(p => p));
    }
}
