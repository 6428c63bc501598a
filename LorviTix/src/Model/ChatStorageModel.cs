/*
 * Wraps a list of chat details, starting empty, as one storable object.
 */
using System.Collections.Generic;

namespace LorviTix.Model
{
    public class ChatStorageModel
    {
        public List<ChatDetailModel> Items { get; set; } = new List<ChatDetailModel>();
    }
}
