/*
 * Drives the people directories through AppHarness after LogInAndConfirm. Each test opens a
 * directory from the menu, waits until its FullList holds the expected count, selects an entry
 * through ItemSelectedCommand, and checks the detail view model that WaitFor returns. Contact
 * commands are checked by the lines the harness records as shown, such as launcher and alert
 * entries. The avatar test builds ChatUserViewModel instances directly and checks which page
 * becomes current.
 */
using System.Linq;
using Headless;
using LorviTix.Model;
using LorviTix.ViewModel;
using Xunit;

namespace LorviTix.Tests
{
    /// <summary>
    /// The attendee, exhibitor, speaker and sponsor directories, contacting someone, and a
    /// person's page from an avatar.
    /// </summary>
    public class PeopleTests
    {
        /// <summary>
        /// Shared by two tests, it waits for all five attendees before picking one by full name,
        /// because First would throw on a partly loaded list.
        /// </summary>
        static AttendeeDetailViewModel OpenAttendee(AppHarness app, string name)
        {
            var attendees = app.Open<AttendeesViewModel>("Attendees");
            Assert.True(Phone.WaitUntil(() => attendees.FullList.Count == 5));
            app.Run(() => attendees.ItemSelectedCommand.Execute(attendees.FullList.First(p => p.FullName == name)));
            return app.WaitFor<AttendeeDetailViewModel>();
        }

        [Fact]
        public void AnAttendeesPhotoComesFromTheServerAndChangesSize()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var ada = OpenAttendee(app, "Ada Lovelace");
            // The photo loads asynchronously, so HasImage is awaited before the size is read; the
            // toggle then switches the size from 200 to 350.
            Assert.True(Phone.WaitUntil(() => ada.HasImage));
            Assert.Equal(200, app.Run(() => ada.ImageSize));
            app.Run(() => ada.ToggleImageSizeCommand.Execute(null));
            Assert.Equal(350, app.Run(() => ada.ImageSize));
        }

        [Fact]
        public void AnExhibitorShowsItsBoothAndItsWebSiteOpens()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var exhibitors = app.Open<ExhibitorsViewModel>("Exhibitors");
            Assert.True(Phone.WaitUntil(() => exhibitors.FullList.Count == 1));
            app.Run(() => exhibitors.ItemSelectedCommand.Execute(exhibitors.FullList[0]));
            var acme = app.WaitFor<ExhibitorDetailViewModel>();
            Assert.Equal("101", app.Run(() => acme.BoothNumber));
            Assert.True(app.Run(() => acme.IsZipCodeEnabled && acme.HasImage && acme.IsChatEnabled));
            app.Run(() => acme.SendToWebsiteCommand.Execute(null));
            // The web site is checked by the launcher line the command records rather than by any
            // page being opened.
            app.WaitShown("[launcher] https://www.acme.example");
        }

        [Fact]
        public void ASpeakerShowsTheirSessionsAndIsRated()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var speakers = app.Open<SpeakersViewModel>("Speakers");
            Assert.True(Phone.WaitUntil(() => speakers.FullList.Count == 2));
            app.Run(() => speakers.ItemSelectedCommand.Execute(speakers.FullList.First(p => p.LastName == "Turing")));
            var alan = app.WaitFor<SpeakerDetailViewModel>();
            Assert.Equal("Robotics Workshop", app.Run(() => alan.Sessions.Single().Title));
            // The speaker has one session but two agenda items, and the detail view model keeps
            // these as separate lists.
            Assert.Equal(2, app.Run(() => alan.Agenda.Count));
            app.Run(() =>
            {
                alan.ItemRating = 5;
                alan.SendRatingCommand.Execute(null);
            });
            app.WaitShown("[alert] Rating Success");
            // The server store is read under Store.Lock, and the saved rating must carry the
            // Speaker item type and item ID 1.
            lock (app.Store.Lock)
                Assert.Contains(app.Store.Shared("Ratings").OfType<System.Text.Json.Nodes.JsonObject>(), r => (string)r["ItemType"] == "Speaker" && (string)r["ItemID"] == "1");
            app.Run(() => alan.Sessions.Single().ViewSessionCommand.Execute(null));
            app.WaitFor<SessionDetailViewModel>();
        }

        [Fact]
        public void ASponsorIsReachedByEMail()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var sponsors = app.Open<SponsorsViewModel>("Sponsors");
            Assert.True(Phone.WaitUntil(() => sponsors.FullList.Count == 1));
            app.Run(() => sponsors.ItemSelectedCommand.Execute(sponsors.FullList[0]));
            var globex = app.WaitFor<SponsorDetailViewModel>();
            Assert.Equal("Platinum", app.Run(() => globex.SponsorshipLevel));
            app.Run(() => globex.SendEmailCommand.Execute(null));
            app.WaitShown("[launcher] mailto:info@globex.example");
        }

        [Fact]
        public void SomeoneIsReachedByMailTextAndLinkedInAndAMissingLinkedInIsSaidSo()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var ada = OpenAttendee(app, "Ada Lovelace");
            app.Run(() => ada.SendEmailCommand.Execute(null));
            app.WaitShown("[launcher] mailto:ada@demo.example");
            app.Run(() => ada.SendTextMessageCommand.Execute(null));
            app.WaitShown("[launcher] sms:+15550111");
            app.Run(() => ada.NavigateToLinkedInCommand.Execute(null));
            app.WaitShown("[launcher] https://www.linkedin.com/in/ada-lovelace");
            // Popping the detail page returns to the attendee list already loaded, which is reused
            // rather than opened again from the menu.
            app.Run(() => Phone.CurrentPage.Navigation.PopAsync());
            var attendees = app.WaitFor<AttendeesViewModel>();
            app.Run(() => attendees.ItemSelectedCommand.Execute(attendees.FullList.First(p => p.FullName == "Grace Hopper")));
            var grace = app.WaitFor<AttendeeDetailViewModel>();
            app.Run(() => grace.NavigateToLinkedInCommand.Execute(null));
            // The second attendee has no LinkedIn address, so the command shows an alert instead
            // of launching anything.
            app.WaitShown("[alert] No Url");
        }

        [Fact]
        public void AnAvatarOpensItsPersonsPageAndOneOfNoDirectoryDoesNothing()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            app.Run(() => new ChatUserViewModel(new ChatUserModel { ConfirmationNumber = "SPK00001" }).NavigateToProfileCommand.Execute(null));
            // Alan is both an attendee and a speaker; the attendee directory comes first.
            var speaker = app.WaitFor<AttendeeDetailViewModel>();
            Assert.Equal("Alan Turing", app.Run(() => speaker.FullName));
            // This confirmation number belongs to no directory, so the command must leave the
            // navigation stack as it is.
            app.Run(() => new ChatUserViewModel(new ChatUserModel { ConfirmationNumber = "HID00001", FirstName = "Hidden" }).NavigateToProfileCommand.Execute(null));
            Phone.WaitIdle();
            // WaitIdle lets any navigation the command might start finish before the current page
            // is compared with the earlier one.
            Assert.Same(speaker, app.Run(() => Phone.CurrentPage.BindingContext));
        }
    }
}
