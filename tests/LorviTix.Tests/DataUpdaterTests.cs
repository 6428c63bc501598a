/*
 * These tests call the IModelDataUpdater resolved from FreshIOC directly, without going through
 * pages, to check what each kind of load puts into the event model. Demo24 builds a bare
 * EventModel for event 5 that holds only API settings, so a test starts from nothing but
 * credentials and a server address. The pre-login load fills the settings, login and menu; the
 * full load after login fills every page; and an incremental load merges only the records the
 * server has touched. Every test creates its AppHarness first and waits for the event-select page
 * or logs in before it uses Updater.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using FreshMvvm;
using LorviTix.Api;
using LorviTix.Data;
using LorviTix.Model;
using LorviTix.ViewModel;
using Xunit;

namespace LorviTix.Tests
{
    public class DataUpdaterTests
    {
        /// <summary>
        /// The updater is resolved again on every access, so it always comes from the container of
        /// the harness that is currently running.
        /// </summary>
        static IModelDataUpdater Updater => FreshIOC.Container.Resolve<IModelDataUpdater>();

        /// <summary>
        /// The optional password and server address let the failure test swap in a wrong key or an
        /// unreachable host. A null server falls back to the app's configured default address.
        /// </summary>
        static EventModel Demo24(string password = "event5-key", string serverUrl = null) => new EventModel
        {
            EventId = 5,
            ApiSettings = new ApiSettingsModel { Username = "event5", Password = password, ServerUrl = serverUrl ?? App.AppConfig.DefaultServerUrl }
        };

        [Fact]
        public void ThePreLoginLoadGivesTheEventItsSettingsLoginAndMenu()
        {
            using var app = new AppHarness();
            app.WaitFor<EventSelectViewModel>();
            var model = Demo24();
            // With all three flags set and the right key, the load reports success.
            Assert.True(Updater.UpdateModelData(model, true, true, true).Result);
            Assert.Equal("Demo Conference 2026", model.Settings.EventName);
            Assert.Equal(new DateTime(2030, 12, 31), model.Settings.DenyAccessOn);
            Assert.Equal("America/New_York", model.Settings.TimeZone.Id);
            Assert.Equal(LoginConfiguration.ConfirmationNumber, model.Login.LoginConfiguration);
            Assert.True(model.Login.ShowAdminLogin);
            // The pre-login load fills settings and login but leaves the model marked incomplete.
            Assert.False(model.IsDataUpdateComplete);
            app.Run(() => FreshIOC.Container.Resolve<IEventManager>().InitializeEventData(model));
            // InitializeEventData builds the menu from the downloaded items. It opens with the
            // profile and announcement pages and ends with about, refresh and logout.
            Assert.Equal(new[] { "My Profile", "Announcements", "Social Feed", "Agenda" }, model.Pages.Take(4).Select(p => p.PageName.DefaultValue));
            Assert.Equal(new[] { EventPage.AboutUs, EventPage.RefreshEventData, EventPage.Logout }, model.Pages.TakeLast(3).Select(p => p.PageType));
        }

        [Fact]
        public void TheFullLoadAfterLoginFillsEveryPage()
        {
            using var app = new AppHarness();
            app.LogIn();
            var model = app.Run(() => EventViewModel.Current.GetModel() as EventModel);
            // After login every page's data must be complete, not just the event's own data.
            Assert.True(model.Pages.All(p => p.IsDataUpdateComplete));
            Assert.Equal("Engineer", model.UserProfile.Title);
            Assert.Equal(new[] { 301, 302, 304 }, model.Agenda.Items.Select(p => p.Id));
            Assert.Equal(3, model.Sessions.Schedules.Count);
            Assert.Equal(2, model.MySchedule.Travel.Count);
            Assert.Equal("10 Harbor Street, Boston, MA", model.MySchedule.Housing[0].Location);
            Assert.Single(model.MySchedule.Activities);
            // HID00001 has ShowInAttendeeList turned off, so it is left out and five attendees
            // remain.
            Assert.DoesNotContain(model.Attendees.Items, p => p.ConfirmationNumber == "HID00001");
            Assert.Equal(5, model.Attendees.Items.Count);
            Assert.Equal("Acme Robotics", model.Exhibitors.Items.Single().CompanyName);
            Assert.Equal("Globex Corporation", model.Sponsors.Items.Single().CompanyName);
            Assert.Equal(2, model.Speakers.Items.Count);
            Assert.Equal(new[] { 1, 3 }, model.ConferenceFeed.Items.Select(p => p.Id));
            Assert.Equal(2, model.Faq.Items.Count);
            Assert.Equal(2, model.Photos.Items.Count);
            Assert.True(model.Maps.Items[0].IsImage);
            Assert.Equal(6, model.Chat.Users.Count);
        }

        [Fact]
        public void AnIncrementalLoadMergesOnlyWhatChanged()
        {
            using var app = new AppHarness();
            app.LogIn();
            var model = app.Run(() => EventViewModel.Current.GetModel() as EventModel);
            lock (app.Store.Lock)
            {
                // Grace's record is changed and touched. The exhibitor's title is changed without
                // Touch, so an incremental load must not bring that change in.
                var ev = app.Store.Event(5);
                var grace = EventServer.Store.Profile(ev, "DEF67890");
                grace["Title"] = "Admiral";
                EventServer.Store.Touch(grace);
                EventServer.Store.Profile(ev, "EXH00001")["Title"] = "Head of Sales";
            }
            // A phone whose culture writes dates with dots sends the time in the same form.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The finally block puts the culture back so that later code on this thread formats
            // dates as before.
            try
            {
                // Only the attendees page is reloaded here, and the load still succeeds while the
                // phone's culture writes dates with dots.
                Assert.True(Updater.UpdateModelData(model.Attendees, false).Result);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal("Admiral", model.Attendees.Items.Single(p => p.ConfirmationNumber == "DEF67890").Title);
            // The untouched exhibitor keeps its old title, and the count stays at five, so nothing
            // was added or duplicated by the merge.
            Assert.Equal("Sales", model.Attendees.Items.Single(p => p.ConfirmationNumber == "EXH00001").Title);
            Assert.Equal(5, model.Attendees.Items.Count);
        }

        [Fact]
        public void ARefusedOrUnreachableServerGivesFalseOrThrowsAsAsked()
        {
            using var app = new AppHarness();
            app.WaitFor<EventSelectViewModel>();
            // A wrong key makes the server refuse the request, which gives false rather than an
            // exception.
            Assert.False(Updater.UpdateModelData(Demo24("wrong"), true, true, true).Result);
            var unreachable = Demo24(serverUrl: "http://127.0.0.1:1/general/");
            // The same unreachable server gives false when the second flag is off and throws
            // HttpRequestException when it is on. That flag therefore decides whether network
            // failures are thrown.
            Assert.False(Updater.UpdateModelData(unreachable, true, false, true).Result);
            Assert.ThrowsAny<HttpRequestException>(() => Updater.UpdateModelData(unreachable, true, true, true).GetAwaiter().GetResult());
        }
    }
}
