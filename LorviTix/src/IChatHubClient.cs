/*
 * Client callback contract receiving a new message as a JSON string.
 */
using System.Threading.Tasks;

namespace LorviTix
{
    public interface IChatHubClient
    {
        Task NewMessage(string messageJson);
    }
}
