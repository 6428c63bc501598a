/*
 * Chat hub calls: register a user and device, send a message as JSON text, and acknowledge one by
 * ID.
 */
using System.Threading.Tasks;

namespace LorviTix
{
    public interface IChatHub
    {
        Task RegisterUser(string userId, string deviceId);

        Task SendMessage(string messageJson);

        Task AckMessage(string userId, string deviceId, string messageId);
    }
}
