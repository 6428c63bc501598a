/*
 * Checks the social feed and the photo gallery through AppHarness, combining view model commands
 * with the harness's recorded output, its queued photo picks and the server hubs. Photos come from
 * temporary files of a given byte count placed on Driver.Photos. Before each command that prompts,
 * app.Answer names the choice that prompt is to get. Other users act through a second hub
 * connection, and server state is read through app.Feed and app.Store. Posts and likes come back
 * asynchronously, so the tests wait with Phone.WaitUntil rather than reading at once.
 */
using System;
using System.IO;
using System.Linq;
using Headless;
using LorviTix.ViewModel;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Stormlion.PhotoBrowser;
using Xamarin.Forms;
using Xunit;

namespace LorviTix.Tests
{
    /// <summary>
    /// The live social feed, its posts, likes, comments and flags, and the photo
    /// gallery with its viewer.
    /// </summary>
    public class SocialTests
    {
        /// <summary>
        /// The event ID used for every hub call and for reading the server feed.
        /// </summary>
        const int DemoEventId = 5;

        /// <summary>
        /// Only the file's size matters, as it is compared with the hub's size limit and with the
        /// stored photo's length; the byte count is part of the file name, so different sizes never
        /// share a file.
        /// </summary>
        static string ImageFile(int bytes)
        {
            var path = Path.Combine(Path.GetTempPath(), $"lorvitix-photo-{bytes}.png");
            File.WriteAllBytes(path, new byte[bytes]);
            return path;
        }

        /// <summary>A label bound to a property of the post, as the feed's post template binds it.</summary>
        static Label Bound(AppHarness app, SocialPostViewModel post, string property) => app.Run(() =>
        {
            var label = new Label { BindingContext = post };
            label.SetBinding(Label.TextProperty, property);
            return label;
        });

        /// <summary>
        /// Counts the posts first, since the feed may already hold some, and then waits for exactly
        /// one more.
        /// </summary>
        static SocialFeedViewModel PublishPost(AppHarness app, string message)
        {
            var feed = app.Open<SocialFeedViewModel>("Social Feed");
            var count = app.Run(() => feed.Posts.Count);
            app.Run(() =>
            {
                feed.NewPostMessage = message;
                feed.SubmitPostCommand.Execute(null);
            });
            Assert.True(Phone.WaitUntil(() => feed.Posts.Count == count + 1), "the post did not arrive");
            return feed;
        }

        [Fact]
        public void APostWithAPickedPhotoReachesTheFeedAndTheHistory()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var feed = app.Open<SocialFeedViewModel>("Social Feed");
            Assert.True(app.Run(() => feed.CanPost));
            // The queued file is what the picker returns, and the answer chooses an existing photo
            // at the prompt that AddPhotoCommand shows.
            Driver.Photos.Enqueue(ImageFile(1000));
            app.Answer("Photo Choose Existing");
            app.Run(() => feed.AddPhotoCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => feed.IsPhotoPost));
            // The send button is found as the frame whose tap gesture runs SubmitPostCommand, so
            // its visibility can be checked before and after sending.
            var send = app.Run(() => ((ContentPage)Phone.CurrentPage).Descendants().OfType<Frame>().Single(f => f.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.Command == feed.SubmitPostCommand)));
            app.Run(() => feed.NewPostMessage = "Hello from the hall");
            Assert.True(app.Run(() => send.IsVisible));
            app.Run(() => feed.SubmitPostCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => feed.Posts.Count == 1));
            var post = app.Run(() => feed.Posts[0]);
            // Once the post arrives the draft is cleared, and no photo or text remains on the feed
            // view model.
            Assert.True(app.Run(() => post.IsPhotoPost && post.Message == "Hello from the hall" && !feed.IsPhotoPost && !feed.HasPostText));
            // The send button goes with the text it sent.
            Assert.False(app.Run(() => send.IsVisible));
            // The history is the string the feed keeps in Application.Current.Properties under the
            // event's history file name.
            var history = app.Run(() => Application.Current.Properties[((LorviTix.Model.EventModel)EventViewModel.Current.GetModel()).SocialFeed.HistoryFileName] as string);
            Assert.Contains("Hello from the hall", history);

            // A later update of the post that comes without its photo keeps the photo it has.
            var update = app.Feed.Of(DemoEventId)[0];
            // Raising UpdateId lets the wait below tell when the update has been applied to the
            // post on the phone.
            update.UpdateId++;
            update.Photo = null;
            app.SocialHub.Clients.All.SendAsync("UpdatePost", DemoEventId, System.Text.Json.JsonSerializer.Serialize(update)).Wait();
            Assert.True(Phone.WaitUntil(() => post.UpdateId == update.UpdateId));
            // The photo is read back from its stream, and a length of 1000 bytes shows that the
            // originally picked file survived the update.
            using var photo = app.Run(() => ((StreamImageSource)post.Photo).Stream(System.Threading.CancellationToken.None)).Result;
            Assert.Equal(1000, photo.Length);
        }

        [Fact]
        public void APostNeedsTextAndAPhotoSmallEnoughForTheHub()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var feed = app.Open<SocialFeedViewModel>("Social Feed");
            Driver.Photos.Enqueue(ImageFile(80000));
            app.Answer("Photo Choose Existing");
            app.Run(() => feed.AddPhotoCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => feed.IsPhotoPost));
            // A photo without text sends nothing, and no size alert appears either.
            app.Run(() => feed.SubmitPostCommand.Execute(null));
            Phone.WaitIdle();
            Assert.DoesNotContain(app.Shown, l => l.StartsWith("[alert] Social Feed Image Size"));
            app.Run(() =>
            {
                feed.NewPostMessage = "Too big";
                feed.SubmitPostCommand.Execute(null);
            });
            app.WaitShown("[alert] Social Feed Image Size");
            // The 80000-byte photo is refused with the size alert, and the draft text and photo
            // both stay on the feed.
            Assert.Empty(app.Run(() => feed.Posts));
            Assert.True(app.Run(() => feed.HasPostText && feed.IsPhotoPost));
        }

        [Fact]
        public void APostIsLikedCommentedAndFlaggedAndItsCommentDeleted()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var feed = PublishPost(app, "Coffee is ready");
            var post = app.Run(() => feed.Posts[0]);
            app.Run(() => post.LikeTappedCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => post.LikedPost && post.LikeCount == "1"));
            // The first like sets LikedPost and a count of 1; a second tap undoes it, and a count
            // of zero is shown as an empty string.
            app.Run(() => post.LikeTappedCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => !post.LikedPost && post.LikeCount == ""));

            app.Run(() => post.CommentTappedCommand.Execute(null));
            Assert.True(app.Run(() => post.ShowComments));
            // AddCommentCommand runs once with no text before the real comment, and only the
            // comment with text must be added.
            app.Run(() => post.AddCommentCommand.Execute(null));
            app.Run(() =>
            {
                post.CommentText = "Thanks!";
                post.AddCommentCommand.Execute(null);
            });
            Assert.True(Phone.WaitUntil(() => post.Comments.Count == 1 && post.CommentCount == "1" && post.CommentText == ""));
            app.Run(() => post.Comments[0].DeleteCommentCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => post.Comments.Count == 0));

            // Denying the flag confirmation still shows the Flag alert; only the confirmed second
            // tap sets FlaggedPost and adds one flag on the server.
            app.Answer("Deny");
            app.Run(() => post.FlagTappedCommand.Execute(null));
            app.WaitShown("[alert] Social Feed Flag");
            app.Answer("Confirm");
            app.Run(() => post.FlagTappedCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => post.FlaggedPost));
            Assert.Single(app.Feed.Of(DemoEventId)[0].Flags);
        }

        [Fact]
        public void MyPostIsDeletedOnlyOnceConfirmed()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var feed = PublishPost(app, "Wrong room, sorry");
            var post = app.Run(() => feed.Posts[0]);
            Assert.True(app.Run(() => post.CanDelete));
            app.Answer("Deny");
            app.Run(() => post.DeleteTappedCommand.Execute(null));
            app.WaitShown("[alert] Social Feed Delete Post");
            // The hub takes one client's calls in order: the like arrives after any delete.
            app.Run(() => post.LikeTappedCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => post.LikeCount == "1"));
            // One post still in the feed shows that the denied delete removed nothing.
            Assert.Single(app.Run(() => feed.Posts));
            app.Answer("Confirm");
            app.Run(() => post.DeleteTappedCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => feed.Posts.Count == 0));
        }

        [Fact]
        public void AnotherUsersPostArrivesLiveAndTheirLikeOfMinePopsUp()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var feed = PublishPost(app, "Who is up for lunch?");
            // The feed is back when the app connects again straight after disconnecting.
            app.Run(() =>
            {
                // Disconnect and connect run in a single Run call, so the reconnect follows
                // straight on.
                EventViewModel.Current.DisconnectFromSignalR();
                EventViewModel.Current.ConnectToSignalR();
            });
            var other = app.ConnectOtherUser("socialHub");
            // The other user's post lands at index 0, ahead of the user's own post.
            other.InvokeAsync("NewPost", DemoEventId, "{\"id\":\"other-1\",\"userId\":\"DEF67890\",\"userName\":\"Grace Hopper\",\"timeStamp\":\"" + DateTime.UtcNow.ToString("o") + "\",\"message\":\"Me!\"}").Wait();
            Assert.True(Phone.WaitUntil(() => feed.Posts.Count == 2 && feed.Posts[0].Message == "Me!"));
            var mine = app.Run(() => feed.Posts[1]);
            // Reading LikeCount through a binding checks that its change is notified and not only
            // stored.
            var likes = Bound(app, mine, nameof(mine.LikeCount));
            other.InvokeAsync("LikePost", DemoEventId, mine.Id, "DEF67890").Wait();
            // Another user's like raises the count but leaves LikedPost false for this user, and
            // it raises a notification.
            Assert.True(Phone.WaitUntil(() => likes.Text == "1" && !mine.LikedPost));
            app.WaitShown("[notification] Social Feed: Social feed post liked");
        }

        [Fact]
        public void TheOrganizerSeesFlagCountsCannotPostOrLikeAndDeletesAnyPost()
        {
            using var app = new AppHarness();
            // The post and its first flag are made before the organizer logs in, so they reach the
            // app with the loaded feed.
            var other = app.ConnectOtherUser("socialHub");
            var postId = Guid.NewGuid().ToString();
            other.InvokeAsync("NewPost", DemoEventId, "{\"id\":\"" + postId + "\",\"userId\":\"DEF67890\",\"userName\":\"Grace Hopper\",\"timeStamp\":\"" + DateTime.UtcNow.ToString("o") + "\",\"message\":\"Buy my stuff\"}").Wait();
            other.InvokeAsync("FlagPost", DemoEventId, postId, "DEF67890").Wait();
            app.LogInAsOrganizer();
            var feed = app.Open<SocialFeedViewModel>("Social Feed");
            Assert.True(Phone.WaitUntil(() => feed.Posts.Count == 1));
            var post = app.Run(() => feed.Posts[0]);
            Assert.False(app.Run(() => feed.CanPost));
            var flags = Bound(app, post, nameof(post.FlagCount));
            Assert.Equal("1", app.Run(() => flags.Text));
            // A flag from a second user must reach the open page live and raise the bound count to
            // 2.
            other.InvokeAsync("FlagPost", DemoEventId, postId, "SPK00001").Wait();
            Assert.True(Phone.WaitUntil(() => flags.Text == "2"));
            // The organizer's like tap must leave the server's likes empty, which is checked after
            // the delete.
            app.Run(() => post.LikeTappedCommand.Execute(null));
            app.Answer("Confirm");
            app.Run(() => post.DeleteTappedCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => feed.Posts.Count == 0));
            Assert.Empty(app.Feed.Of(DemoEventId)[0].Likes);
        }

        /// <summary>
        /// Waits until both the grid's Photos and the PhotoBrowser's list hold the two photos, so
        /// tile taps and viewer positions line up.
        /// </summary>
        static PhotosViewModel OpenGallery(AppHarness app)
        {
            var gallery = app.Open<PhotosViewModel>("Photos");
            Assert.True(Phone.WaitUntil(() => gallery.Photos.Count == 2 && gallery.PhotoBrowser.Photos?.Count == 2));
            return gallery;
        }

        /// <summary>Taps a photo's tile in the gallery's grid, as PhotosView builds it.</summary>
        static void TapTile(AppHarness app, int index) => app.Tap(app.Run(() => app.Find<Grid>("photoGrid").Children[index]));

        [Fact]
        public void TheViewerOpensAtTheTappedPhoto()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var gallery = OpenGallery(app);
            TapTile(app, 0);
            // The viewer reports the position it opened at, counted from 1, over the number of
            // photos.
            app.WaitShown("[photo viewer] 1/2");
            TapTile(app, 1);
            app.WaitShown("[photo viewer] 2/2");
        }

        [Fact]
        public void APhotoIsUploadedLikedSavedAndDeleted()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var gallery = OpenGallery(app);
            app.Answer("Cancel");
            app.Run(() => gallery.AddPhotoCommand.Execute(null));
            app.Answer("Photo Choose Existing");
            app.Run(() => gallery.AddPhotoCommand.Execute(null));
            Phone.WaitIdle();
            // A cancelled prompt and a choice made with no photo queued both leave the gallery at
            // two photos.
            Assert.Equal(2, app.Run(() => gallery.Photos.Count));

            Driver.Photos.Enqueue(ImageFile(2000));
            app.Answer("Photo Choose Existing");
            app.Run(() => gallery.AddPhotoCommand.Execute(null));
            // The upload must reach both lists before the new third tile can be tapped.
            Assert.True(Phone.WaitUntil(() => gallery.Photos.Count == 3 && gallery.PhotoBrowser.Photos.Count == 3));

            TapTile(app, 2);
            app.WaitShown("[photo viewer] 3/3");
            app.Answer("Photo Like");
            // Each press of the action button on the open viewer takes the answer set just before
            // it: like, then save, then delete.
            app.Run(() => PhotoBrowser.Open.PressActionButton());
            Assert.True(Phone.WaitUntil(() => gallery.Photos[2].LikedPhoto));
            // The like is checked on the server as an image action for image 3 with Like set to 1,
            // and the store is read under its lock inside the wait.
            Assert.True(Phone.WaitUntil(() =>
            {
                lock (app.Store.Lock)
                    return app.Store.Shared("ImageActions").OfType<System.Text.Json.Nodes.JsonObject>().Any(a => (int)a["ImageID"] == 3 && (int)a["Like"] == 1);
            }));

            app.Answer("Photo Save");
            app.Run(() => PhotoBrowser.Open.PressActionButton());
            app.WaitShown("[alert] Photo Save Success");
            // A saved photo also produces a media-scanner broadcast line.
            app.WaitShown("[broadcast] android.intent.action.MEDIA_SCANNER_SCAN_FILE");

            app.Answer("Photo Delete");
            app.Run(() => PhotoBrowser.Open.PressActionButton());
            // Deleting closes the viewer and takes the gallery back to two photos.
            app.WaitShown("[photo viewer] closed");
            Assert.True(Phone.WaitUntil(() => gallery.Photos.Count == 2));
        }
    }
}
