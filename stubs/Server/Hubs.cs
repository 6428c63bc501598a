// Stand-in for the event server's SignalR hubs: chat messages reach every participant (queued until
// acknowledged), and each change of a social-feed post reaches every client of its event.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

namespace EventServer
{
    /// <summary>The chat messages each user has not acknowledged yet, by message id.</summary>
    public class ChatState
    {
        public ConcurrentDictionary<string, ConcurrentDictionary<string, string>> Pending { get; } = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();

        public ConcurrentDictionary<string, string> PendingFor(string userId) => Pending.GetOrAdd(userId.ToUpperInvariant(), _ => new ConcurrentDictionary<string, string>());
    }

    public class ChatHub : Hub
    {
        readonly ChatState _state;

        public ChatHub(ChatState state)
        {
            _state = state;
        }

        /// <summary>Joins the user's group and delivers what is waiting for the user.</summary>
        public async Task RegisterUser(string userId, string deviceId)
        {
            await Groups.AddToGroupAsync(Context.ConnectionId, "user:" + userId.ToUpperInvariant());
            foreach (var message in _state.PendingFor(userId).Values.ToList())
                await Clients.Caller.SendAsync("NewMessage", message);
        }

        /// <summary>The message goes to every participant, the sender included, and waits for each one's acknowledgement.</summary>
        public async Task SendMessage(string messageJson)
        {
            using var message = JsonDocument.Parse(messageJson);
            var messageId = message.RootElement.GetProperty("MessageId").GetString();
            foreach (var participant in message.RootElement.GetProperty("ParticipantIds").EnumerateArray().Select(p => p.GetString()).Distinct())
            {
                _state.PendingFor(participant)[messageId] = messageJson;
                await Clients.Group("user:" + participant.ToUpperInvariant()).SendAsync("NewMessage", messageJson);
            }
        }

        public Task AckMessage(string userId, string deviceId, string messageId)
        {
            _state.PendingFor(userId).TryRemove(messageId, out _);
            return Task.CompletedTask;
        }
    }

    public class Post
    {
        public string Id { get; set; }
        public int UpdateId { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public DateTime TimeStamp { get; set; }
        public string Message { get; set; }
        public string Photo { get; set; }
        public List<string> Likes { get; set; } = new List<string>();
        public List<string> Flags { get; set; } = new List<string>();
        public List<PostComment> Comments { get; set; } = new List<PostComment>();
        public bool IsDeleted { get; set; }
        /// <summary>When the post last changed, for clients that reconnect.</summary>
        public DateTime Updated { get; set; }
    }

    public class PostComment
    {
        public string Id { get; set; }
        public string ConfirmationNumber { get; set; }
        public string UserName { get; set; }
        public string Comment { get; set; }
    }

    /// <summary>The posts of each event's feed.</summary>
    public class FeedState
    {
        public ConcurrentDictionary<int, List<Post>> Posts { get; } = new ConcurrentDictionary<int, List<Post>>();

        public List<Post> Of(int eventId) => Posts.GetOrAdd(eventId, _ => new List<Post>());
    }

    public class SocialHub : Hub
    {
        static readonly JsonSerializerOptions CaseInsensitive = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        readonly FeedState _state;

        public SocialHub(FeedState state)
        {
            _state = state;
        }

        /// <summary>Joins the event's feed and sends the posts changed since the client's last update.</summary>
        public async Task ConnectToFeed(int eventId, string updateTimeStamp)
        {
            await Groups.AddToGroupAsync(Context.ConnectionId, "event:" + eventId);
            var since = JsonSerializer.Deserialize<DateTime>(updateTimeStamp);
            List<Post> changed;
            var posts = _state.Of(eventId);
            lock (posts)
                changed = posts.Where(p => p.Updated > since.ToUniversalTime()).ToList();
            foreach (var post in changed)
                await Clients.Caller.SendAsync("UpdatePost", eventId, JsonSerializer.Serialize(post));
        }

        public Task NewPost(int eventId, string postJson)
        {
            var post = JsonSerializer.Deserialize<Post>(postJson, CaseInsensitive);
            post.Likes = new List<string>();
            post.Flags = new List<string>();
            post.Comments = new List<PostComment>();
            var posts = _state.Of(eventId);
            lock (posts)
                posts.Add(post);
            return Changed(eventId, post);
        }

        public Task DeletePost(int eventId, string postId) => Change(eventId, postId, p => p.IsDeleted = true);

        public Task LikePost(int eventId, string postId, string confirmationNumber) => Change(eventId, postId, p => { if (!p.Likes.Contains(confirmationNumber)) p.Likes.Add(confirmationNumber); });

        public Task UnlikePost(int eventId, string postId, string confirmationNumber) => Change(eventId, postId, p => p.Likes.Remove(confirmationNumber));

        public Task FlagPost(int eventId, string postId, string confirmationNumber) => Change(eventId, postId, p => { if (!p.Flags.Contains(confirmationNumber)) p.Flags.Add(confirmationNumber); });

        public Task UnflagPost(int eventId, string postId, string confirmationNumber) => Change(eventId, postId, p => p.Flags.Remove(confirmationNumber));

        public Task AddComment(int eventId, string postId, string postCommentJson) =>
            Change(eventId, postId, p => p.Comments.Add(JsonSerializer.Deserialize<PostComment>(postCommentJson, CaseInsensitive)));

        public Task RemoveComment(int eventId, string postId, string commentId) => Change(eventId, postId, p => p.Comments.RemoveAll(c => c.Id == commentId));

        Task Change(int eventId, string postId, Action<Post> change)
        {
            Post post;
            var posts = _state.Of(eventId);
            lock (posts)
            {
                post = posts.FirstOrDefault(p => p.Id == postId);
                if (post != null)
                    change(post);
            }
            return post == null ? Task.CompletedTask : Changed(eventId, post);
        }

        /// <summary>Every change gets a new update id and reaches the whole event, the sender included.</summary>
        Task Changed(int eventId, Post post)
        {
            string json;
            lock (_state.Of(eventId))
            {
                post.UpdateId++;
                post.Updated = DateTime.UtcNow;
                json = JsonSerializer.Serialize(post);
            }
            return Clients.Group("event:" + eventId).SendAsync("UpdatePost", eventId, json);
        }
    }
}
