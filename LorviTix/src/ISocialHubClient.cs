/*
 * A single async UpdatePost taking an event id and a post JSON string.
 */
using System.Threading.Tasks;
using LorviTix.Api.Dto;

namespace LorviTix
{
    public interface ISocialHubClient
    {
        Task UpdatePost(int eventId, string postJson);
    }
}
