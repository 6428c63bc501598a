/*
 * Asynchronous feed calls, each taking an int event id: connect with a timestamp string, post,
 * delete, like, flag and comment. New posts and comments are sent as JSON strings; likes and flags
 * also carry a confirmation number.
 */
using System.Threading.Tasks;

namespace LorviTix
{
    public interface ISocialHub
    {
        Task ConnectToFeed(int eventId, string updateTimeStamp);
        Task NewPost(int eventId, string postJson);
        Task DeletePost(int eventId, string postId);
        Task LikePost(int eventId, string postId, string confirmationNumber);
        Task UnlikePost(int eventId, string postId, string confirmationNumber);

        Task FlagPost(int eventId, string postId, string confirmationNumber);
        Task UnflagPost(int eventId, string postId, string confirmationNumber);

        Task AddComment(int eventId, string postId, string postCommentJson);
        Task RemoveComment(int eventId, string postId, string commentId);
    }
}
