/*
 * Tests of the content pages each run against a fresh AppHarness. Some tests first edit the
 * harness's server data under Store.Lock before logging in, so the app downloads the event already
 * changed. Checks go both ways: view-model properties and controls on the current page on one
 * side, and the server's copy of Ada's profile, read through AdaOnTheServer under the same lock,
 * on the other. Web views get no real browser, since Load raises the navigating and navigated
 * events by hand. Outside actions such as launching addresses, dialling and alerts are asserted
 * through the lines that WaitShown looks for.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Headless;
using LorviTix.ViewModel;
using Xamarin.Forms;
using Xunit;

namespace LorviTix.Tests
{
    /// <summary>
    /// My profile and photo, web pages and the survey, announcements, the FAQ, maps,
    /// the hotline, marking myself safe, and the about page.
    /// </summary>
    public class ContentTests
    {
        /// <summary>
        /// Reads Ada's profile record from the server store. Every caller wraps the call in
        /// Store.Lock, the same lock the tests take when they edit server data.
        /// </summary>
        static JsonObject AdaOnTheServer(AppHarness app) => app.Store.ProfileAnyEvent("ABC12345", out _);

        [Fact]
        public void MyProfileIsUpdatedOnTheServerAndShownAgain()
        {
            using var app = new AppHarness();
            // Phone numbers are not shown in this event; my LinkedIn address still is.
            lock (app.Store.Lock)
                ((JsonObject)app.Store.Event(5)["MenuItems"].AsArray().Single(m => (int)m["ID"] == 517)["Details"].AsArray().Single(d => (string)d["Description"] == "MobilePhone"))["IsActive"] = false;
            // The menu change is made before login so that the downloaded menu already carries it.
            app.LogInAndConfirm();
            var profile = app.Open<MyProfileViewModel>("My Profile");
            app.Run(() =>
            {
                // The preferred first name and the hidden-from-list flag are changed together and
                // sent in a single update.
                profile.PreferredFirstName = "Addie";
                profile.IsShowInAttendeeList = false;
                profile.UpdateProfileCommand.Execute(null);
            });
            app.WaitShown("My profile update success.");
            lock (app.Store.Lock)
                Assert.Equal(("Addie", false), ((string)AdaOnTheServer(app)["PreferredFirstName"], (bool)AdaOnTheServer(app)["ShowInAttendeeList"]));
            // The display name puts the preferred first name in parentheses between the first name
            // and the last name.
            Assert.Equal("Ada (Addie) Lovelace", app.Run(() => profile.DisplayName));
            // The profile link label is found by its text. Single fails if it appears twice or not
            // at all, and it must stay visible even with phone numbers switched off.
            var linkedIn = app.Run(() => ((ContentPage)Phone.CurrentPage).Descendants().OfType<Label>().Single(l => l.Text == "www.linkedin.com/in/ada-lovelace"));
            Assert.True(app.Run(() => linkedIn.IsVisible));
            // Tapping the label hands the full address, with its scheme added, to the launcher.
            app.Tap(linkedIn);
            app.WaitShown("[launcher] https://www.linkedin.com/in/ada-lovelace");
        }

        [Fact]
        public void MyNewPhotoIsSentWithTheProfileAndACancelledPickOrRefusedCameraChangesNothing()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var profile = app.Open<MyProfileViewModel>("My Profile");
            // No photo is queued in Driver.Photos yet, so this first choose-existing pick plays
            // the cancelled case named in the test.
            app.Answer("Photo Choose Existing");
            app.Run(() => profile.AddPhotoCommand.Execute(null));
            // Driver.DeniedPermissions is shared with the app's permission checks, so the test
            // changes it under its own lock.
            lock (Driver.DeniedPermissions)
                Driver.DeniedPermissions.Add("Camera");
            app.Answer("Photo Take New");
            app.Run(() => profile.AddPhotoCommand.Execute(null));
            app.WaitShown("[alert] Camera No Permission");
            // Neither the cancelled pick nor the refused camera loaded an image.
            Assert.False(app.Run(() => profile.NewImageLoaded));

            // Four known bytes make the upload easy to check: the server's Image field must hold
            // exactly their Base64 form.
            var photo = Path.Combine(Path.GetTempPath(), "lorvitix-profile.png");
            File.WriteAllBytes(photo, new byte[] { 1, 2, 3, 4 });
            Driver.Photos.Enqueue(photo);
            app.Answer("Photo Choose Existing");
            app.Run(() => profile.AddPhotoCommand.Execute(null));
            // The queued file is returned by the next pick, and NewImageLoaded turns true once the
            // image has been read.
            Assert.True(Phone.WaitUntil(() => profile.NewImageLoaded));
            app.Run(() => profile.UpdateProfileCommand.Execute(null));
            app.WaitShown("My profile update success.");
            lock (app.Store.Lock)
                Assert.Equal("AQIDBA==", (string)AdaOnTheServer(app)["Image"]);
        }

        /// <summary>The phone's browser engine loading an address in the page's web view.</summary>
        static bool Load(AppHarness app, string url, WebNavigationResult result = WebNavigationResult.Success) => app.Run(() =>
        {
            // The first visible web view on the current page is used. If a Navigating handler sets
            // Cancel, Navigated is never raised, just as a browser would drop the load, and the
            // return value reports whether the page loaded inside the app.
            var web = ((ContentPage)Phone.CurrentPage).Descendants().OfType<WebView>().First(w => w.IsVisible);
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            web.SendNavigating(navigating);
            if (!navigating.Cancel)
                web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, result));
            return !navigating.Cancel;
        });

        [Fact]
        public void AWebPageLoadsInsideAndItsLinksOpenOutsideOrShowAnError()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var venue = app.Open<CustomPageViewModel>("Venue");
            Assert.Equal("https://www.demo.example/venue", app.Run(() => venue.PageUrl));
            Assert.True(Load(app, "https://www.demo.example/venue"));
            // After a successful load the page shows neither an error nor a loading indicator.
            Assert.False(app.Run(() => venue.IsHttpError || venue.IsHtmlContentLoading));
            // A mailto link is cancelled in the web view and passed to the launcher instead.
            Assert.False(Load(app, "mailto:info@demo.example"));
            app.WaitShown("[launcher] mailto:info@demo.example");

            var survey = app.Open<SurveyViewModel>("Survey");
            Assert.Equal("https://survey.demo.example/demo24", app.Run(() => survey.PageUrl));
            // A failed navigation must switch the survey page into its error state.
            Load(app, "https://survey.demo.example/demo24", WebNavigationResult.Failure);
            Assert.True(app.Run(() => survey.IsHttpError));
        }

        [Fact]
        public void APageWithABlankAddressSaysSo()
        {
            using var app = new AppHarness();
            lock (app.Store.Lock)
                ((JsonObject)app.Store.Event(5)["MenuItems"].AsArray().Single(m => (int)m["ID"] == 522)["Details"][0])["Value"] = "";
            // The blank value is stored before login, so the survey page is built from it.
            app.LogInAndConfirm();
            var survey = app.Open<SurveyViewModel>("Survey");
            // An empty address is replaced by about:blank and flagged both as invalid and as an
            // error.
            Assert.Equal("about:blank", app.Run(() => survey.PageUrl));
            Assert.True(app.Run(() => survey.IsInvalidUrl && survey.IsHttpError));
        }

        [Fact]
        public void AnnouncementsShowTheCurrentOnesForMyTypeAndAreRefreshedEveryTwoMinutes()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var feed = app.WaitFor<ConferenceFeedViewModel>();
            // Only one announcement matches this user before the server data changes.
            Assert.True(Phone.WaitUntil(() => feed.FeedList.Count == 1));
            lock (app.Store.Lock)
            {
                // The new post is a copy of an existing one with a fresh ID and title, opened to
                // every registration type. Touch marks it as changed so that an incremental load
                // picks it up.
                var post = (JsonObject)app.Store.Event(5)["Feed"][1].DeepClone();
                post["ID"] = 4;
                post["Title"] = "Lunch";
                post["RegistrationTypes"] = "All";
                app.Store.Event(5)["Feed"].AsArray().Add(post);
                EventServer.Store.Touch(post);
            }
            // Moving the phone's clock forward 120 seconds must start the periodic refresh with no
            // user action.
            Phone.Advance(TimeSpan.FromSeconds(120));
            Assert.True(Phone.WaitUntil(() => feed.FeedList.Count == 2));
        }

        [Fact]
        public void TheFaqAnswersATappedQuestion()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            app.Open<FaqViewModel>("FAQ");
            var list = app.Find<StackLayout>("faqList");
            // The FAQ is read through the faqList layout, and the test waits for both question
            // cards to be added.
            Assert.True(Phone.WaitUntil(() => list.Children.Count == 2));
            var card = app.Run(() => (LorviTix.UI.FaqCard)list.Children[0]);
            Assert.Equal("Where do I pick up my badge?", app.Run(() => ((FaqItemViewModel)card.BindingContext).Question));
            var answer = app.Run(() => (VisualElement)card.FindByName("answerCard"));
            // The answer stays hidden until the closed question part of the card is tapped.
            Assert.False(app.Run(() => answer.IsVisible));
            app.Tap(app.Run(() => (Xamarin.Forms.View)card.FindByName("questionCardClosed")));
            Assert.True(app.Run(() => answer.IsVisible));
        }

        [Fact]
        public void AMapOpensAsAnImageToZoomOrAsAWebPage()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var maps = app.Open<MapsViewModel>("Maps");
            // Two maps are loaded: the first opens as an image and the second opens as a web page.
            Assert.True(Phone.WaitUntil(() => maps.Maps.Count == 2));
            app.Run(() => maps.ItemSelectedCommand.Execute(maps.Maps[0]));
            var plan = app.WaitFor<MapDetailViewModel>();
            // The first map's image source reports the picture's address, so the detail page loads
            // it as an image from that address.
            Assert.Equal("Uri: https://maps.demo.example/floor-plan.png", app.Run(() => plan.MapImage.ToString()));
            // The back key returns to the map list before the second map is chosen.
            app.Run(() => Application.Current.MainPage.SendBackButtonPressed());
            app.WaitFor<MapsViewModel>();
            app.Run(() => maps.ItemSelectedCommand.Execute(maps.Maps[1]));
            var area = app.WaitFor<MapDetailViewModel>();
            Assert.Equal("https://maps.demo.example/neighbourhood", app.Run(() => area.PageUrl));
        }

        [Fact]
        public void TheHotlineIsCalledTextedAndMailedAndIAmMarkedSafe()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var hotline = app.Open<HotlineViewModel>("Hotline");
            Assert.Equal("In an emergency call 911, then tell us you are safe.", app.Run(() => hotline.CustomMessage));
            // Each hotline command hands off to an outside app: the dialer for a call, and the
            // launcher for the text and the email. The text starts with an empty body.
            app.Run(() => hotline.CallEmergencyNumberCommand.Execute(null));
            app.WaitShown("[dialer] +15550101");
            app.Run(() => hotline.SendEmergencyTextMessageCommand.Execute(null));
            app.WaitShown("[launcher] sms:+15550100?body=");
            app.Run(() => hotline.SendEmergencyEmailCommand.Execute(null));
            app.WaitShown("[launcher] mailto:hotline@demo.example?subject=Hotline");
            // Setting mark-as-safe on its own, with no save step, must reach the server profile.
            // The nullable cast treats a missing field as not yet safe.
            app.Run(() => hotline.IsMarkAsSafe = true);
            Assert.True(Phone.WaitUntil(() =>
            {
                lock (app.Store.Lock)
                    return (bool?)AdaOnTheServer(app)["MarkAsSafe"] == true;
            }));
        }

        [Fact]
        public void TheAboutPageShowsTheSplashImageAndTheVersionAndOpensTheMakersSite()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var about = app.Open<AboutAppViewModel>("About");
            string splash;
            // The expected splash image is the Base64 string of the server's SplashScreen menu
            // item, read under the store lock.
            lock (app.Store.Lock)
                splash = (string)EventServer.Store.Records(app.Store.Event(5), "MenuItems").Single(m => (string)m["ClassName"] == "SplashScreen")["Images"][0]["Base64String"];
            // The stream sources are collected on the app's thread. Each stream is then read in
            // full and encoded back to Base64 so it can be compared with the server's string.
            var shown = app.Run(() => ((ContentPage)Phone.CurrentPage).Descendants().OfType<Image>().Select(i => i.Source).OfType<StreamImageSource>().ToList()).Select(source =>
            {
                using var bytes = new MemoryStream();
                source.Stream(CancellationToken.None).Result.CopyTo(bytes);
                return Convert.ToBase64String(bytes.ToArray());
            });
            Assert.Contains(splash, shown);
            Assert.Contains("3.32", app.Run(() => about.LorviTixVersion));
            // The first IconCard with a gesture recognizer is the link to the maker's site. Only
            // the http prefix of the launched address is checked.
            app.Tap(app.Run(() => ((ContentPage)Phone.CurrentPage).Descendants().OfType<LorviTix.UI.IconCard>().First(c => c.GestureRecognizers.Any())));
            app.WaitShown("[launcher] http");
        }
    }
}
