/*
 * Exercises the agenda, session catalog, registration, ratings, calendar, locations, document
 * links and personal schedule through AppHarness after LogInAndConfirm. Each test navigates from
 * the menu with app.Open, waits for the list view model to fill, selects an item, and works on the
 * detail view model that WaitFor returns. Effects are checked three ways: view model properties
 * read through app.Run, lines the harness records as shown, and server data read or changed in
 * app.Store under its lock. The registration test edits that server data between steps to force
 * the waitlist and full states.
 */
using System.Linq;
using Headless;
using LorviTix.Api;
using LorviTix.ViewModel;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Xunit;

namespace LorviTix.Tests
{
    /// <summary>
    /// The agenda, the sessions and the registration, ratings, the calendar, locations,
    /// links, the personal schedule and its entries.
    /// </summary>
    public class ScheduleTests
    {
        /// <summary>
        /// Waits for all three sessions before selecting by title, since First on a partly loaded
        /// list would throw.
        /// </summary>
        static SessionDetailViewModel OpenSession(AppHarness app, string name)
        {
            var sessions = app.Open<SessionsViewModel>("Sessions");
            Assert.True(Phone.WaitUntil(() => sessions.FullList.Count == 3));
            app.Run(() => sessions.ItemSelectedCommand.Execute(sessions.FullList.First(p => p.Title == name)));
            return app.WaitFor<SessionDetailViewModel>();
        }

        /// <summary>
        /// Waits for the three agenda items of the user's registration type to load before
        /// selecting one by title.
        /// </summary>
        static AgendaDetailViewModel OpenAgendaItem(AppHarness app, string title)
        {
            var agenda = app.Open<AgendaViewModel>("Agenda");
            Assert.True(Phone.WaitUntil(() => agenda.FullList.Count == 3));
            app.Run(() => agenda.ItemSelectedCommand.Execute(agenda.FullList.First(p => p.Title == title)));
            return app.WaitFor<AgendaDetailViewModel>();
        }

        [Fact]
        public void TheAgendaIsGroupedByDayWithTheItemsOfTheUsersRegistrationType()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var agenda = app.Open<AgendaViewModel>("Agenda");
            // The three items fall on two days, so two groups are expected, labelled by weekday in
            // the order given, and an item of another registration type never reaches FullList.
            Assert.True(Phone.WaitUntil(() => agenda.FilteredGroupedList.Count == 2));
            Assert.Equal(new[] { "Tuesday", "Thursday" }, app.Run(() => agenda.FilteredGroupedList.Select(g => g.GroupLabel).ToArray()));
            Assert.DoesNotContain(app.Run(() => agenda.FullList.Select(p => p.Title).ToList()), t => t == "VIP Dinner");
        }

        [Fact]
        public void AnAgendaItemShowsItsSpeakersWhosePageOpens()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var keynote = OpenAgendaItem(app, "Opening Keynote");
            Assert.Equal("Main Hall", app.Run(() => keynote.Location));
            // Single fails unless the keynote has exactly one speaker.
            var speaker = app.Run(() => keynote.Speakers.Single());
            app.Run(() => speaker.ViewSpeakerCommand.Execute(null));
            var page = app.WaitFor<SpeakerDetailViewModel>();
            Assert.Equal("Alan Turing", app.Run(() => page.FullName));
            // The speaker page lists both agenda items the speaker appears in, in this order.
            Assert.Equal(new[] { "Opening Keynote", "Closing Panel" }, app.Run(() => page.Agenda.Select(p => p.Title).ToArray()));
        }

        [Fact]
        public void TheSessionCatalogListsEverySchedule()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var detail = OpenSession(app, "Robotics Workshop");
            Assert.Equal("Workshop", app.Run(() => detail.Category));
            Assert.Equal(SessionRegistrationStatus.Open, app.Run(() => detail.RegistrationStatus));
            // Both documents are listed even though only the first has an address; the second is
            // opened in the links test.
            Assert.Equal(new[] { "Workshop slides", "Parts list" }, app.Run(() => detail.Documents.Select(p => p.Title).ToArray()));
            Assert.Equal("Alan Turing", app.Run(() => detail.Speakers.Single().FullName));
        }

        [Fact]
        public void RegisteringTakesASeatThenTheWaitlistAndAFullSessionIsRefused()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var workshop = OpenSession(app, "Robotics Workshop");
            app.Run(() => workshop.UpdateRegistrationCommand.Execute(null));
            app.WaitShown("[alert] Session Registration Success");
            Assert.Equal(SessionRegistrationStatus.Confirmed, app.Run(() => workshop.RegistrationStatus));
            // The second UpdateRegistrationCommand, run on the confirmed session, gives the seat
            // back and returns the status to Open.
            app.Run(() => workshop.UpdateRegistrationCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => workshop.RegistrationStatus == SessionRegistrationStatus.Open));
            // A confirmed registration by another person for schedule 201 is added straight into
            // event 5's server data to fill the workshop's seat, so that a refresh reports
            // WaitlistOpen.
            lock (app.Store.Lock)
                EventServer.Store.List(app.Store.Event(5), "Registrations").Add(new System.Text.Json.Nodes.JsonObject { ["ConfirmationNumber"] = "EXH00001", ["ScheduleID"] = 201, ["Status"] = "Confirmed" });
            app.Run(() => Phone.CurrentPage.Navigation.PopAsync());
            var sessions = app.WaitFor<SessionsViewModel>();
            // The list is refreshed and awaited until IsRefreshing clears and it reports
            // WaitlistOpen, and only then is the session reopened from it.
            app.Run(() => sessions.RefreshCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => !sessions.IsRefreshing && sessions.FullList.First(p => p.Title == "Robotics Workshop").RegistrationStatus == SessionRegistrationStatus.WaitlistOpen));
            app.Run(() => sessions.ItemSelectedCommand.Execute(sessions.FullList.First(p => p.Title == "Robotics Workshop")));
            workshop = app.WaitFor<SessionDetailViewModel>();
            app.Run(() => workshop.UpdateRegistrationCommand.Execute(null));
            // The user is the only person waitlisted, hence position 1 of 1.
            app.WaitShown("You are on the waitlist at position 1 of 1");
            Assert.Equal(SessionRegistrationStatus.WaitlistConfirmed, app.Run(() => workshop.RegistrationStatus));
            // Leaving the waitlist returns the status to WaitlistOpen rather than Open, because
            // the seat is still taken.
            app.Run(() => workshop.UpdateRegistrationCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => workshop.RegistrationStatus == SessionRegistrationStatus.WaitlistOpen));
            // With a second person now on the waitlist, the next attempt reports the workshop as
            // full.
            lock (app.Store.Lock)
                EventServer.Store.List(app.Store.Event(5), "Registrations").Add(new System.Text.Json.Nodes.JsonObject { ["ConfirmationNumber"] = "SPN00001", ["ScheduleID"] = 201, ["Status"] = "Waitlisted" });
            app.Run(() => workshop.UpdateRegistrationCommand.Execute(null));
            app.WaitShown("Robotics Workshop is full");
        }

        [Fact]
        public void ASessionThatHasEndedCannotBeRegisteredFor()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var tour = OpenSession(app, "Archive Tour");
            app.Run(() => tour.UpdateRegistrationCommand.Execute(null));
            app.WaitShown("[alert] Session Registration Expired");
            // The ended session shows the expiry alert and keeps its Open status, so the command
            // changes nothing.
            Assert.Equal(SessionRegistrationStatus.Open, app.Run(() => tour.RegistrationStatus));
        }

        [Fact]
        public void AnAgendaItemIsRatedAndARatingWithoutStarsIsAskedFor()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var keynote = OpenAgendaItem(app, "Opening Keynote");
            // Sending with no stars set shows the No Rating alert.
            app.Run(() => keynote.SendRatingCommand.Execute(null));
            app.WaitShown("[alert] No Rating");
            app.Run(() =>
            {
                keynote.ItemRating = 4;
                keynote.SendRatingCommand.Execute(null);
            });
            app.WaitShown("[alert] Rating Success");
            // The stored rating is found by the agenda item's ID, 302, together with the four
            // stars given.
            lock (app.Store.Lock)
                Assert.Contains(app.Store.Shared("Ratings").OfType<System.Text.Json.Nodes.JsonObject>(), r => (string)r["ItemID"] == "302" && (float)r["Rating"] == 4);
        }

        [Fact]
        public void AnItemGoesIntoThePhoneCalendarUnlessThePermissionIsRefused()
        {
            using var app = new AppHarness();
            // Another account shares a calendar of the app's name that the app cannot edit.
            foreach (var calendar in CrossCalendars.Current.GetCalendarsAsync().Result)
                CrossCalendars.Current.DeleteCalendarAsync(calendar).Wait();
            // The loop above clears every calendar so the counts below start from a known state,
            // and a calendar with the app's name is then added and made read-only.
            var shared = new Calendar { Name = "LorviTix" };
            CrossCalendars.Current.AddOrUpdateCalendarAsync(shared).Wait();
            shared.CanEditEvents = false;
            app.LogInAndConfirm();
            var keynote = OpenAgendaItem(app, "Opening Keynote");
            app.Run(() => keynote.AddToCalendarCommand.Execute(null));
            app.WaitShown("[calendar] LorviTix: Opening Keynote");
            app.WaitShown("[alert] Calendar Add Item Success");
            // A second add keeps the first in the app's own calendar.
            app.Run(() => keynote.AddToCalendarCommand.Execute(null));
            // The alert lines are counted, because WaitShown would already be satisfied by the
            // line from the first add.
            Assert.True(Phone.WaitUntil(() => app.Shown.Count(l => l.StartsWith("[alert] Calendar Add Item Success")) == 2));
            var calendars = CrossCalendars.Current.GetCalendarsAsync().Result;
            // Two calendars remain, the read-only one and the app's editable one, and the editable
            // one holds both added events.
            Assert.Equal(2, calendars.Count);
            Assert.Equal(2, calendars.Single(c => c.CanEditEvents).Events.Count);
            // DeniedPermissions is shared, so it is changed under its own lock; refusing calendar
            // write makes the third add end in the No Permission alert.
            lock (Driver.DeniedPermissions)
                Driver.DeniedPermissions.Add("CalendarWrite");
            app.Run(() => keynote.AddToCalendarCommand.Execute(null));
            app.WaitShown("[alert] Calendar No Permission");
        }

        [Fact]
        public void TheLocationShowsItsMapAddressWebSiteAndPhone()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var keynote = OpenAgendaItem(app, "Opening Keynote");
            app.Run(() => keynote.ShowLocationCommand.Execute(null));
            var location = app.WaitFor<LocationViewModel>();
            Assert.Equal("Main Hall", app.Run(() => location.Name));
            app.Run(() => location.LaunchMapAddressCommand.Execute(null));
            // Map, web site and phone each record their own line: a geo query with the address,
            // the URL through the launcher, and the number through the dialer.
            app.WaitShown("[launcher] geo:0,0?q=1 Conference Way");
            app.Run(() => location.LaunchUrlCommand.Execute(null));
            app.WaitShown("[launcher] https://www.demo.example/main-hall");
            app.Run(() => location.LaunchPhoneCommand.Execute(null));
            app.WaitShown("[dialer] +15550130");
            app.Run(() => location.LaunchMapImageCommand.Execute(null));
            var map = app.WaitFor<ImageViewModel>();
            // The map image opens in an ImageViewModel whose source must be set.
            Assert.NotNull(app.Run(() => map.ImageSource));
        }

        [Fact]
        public void SessionLinksAndDocumentsOpenAndADocumentWithoutAddressIsSaidSo()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var workshop = OpenSession(app, "Robotics Workshop");
            app.Run(() => workshop.SendToSessionWebsiteCommand.Execute(null));
            app.WaitShown("[launcher] https://www.demo.example/workshop");
            app.Run(() => workshop.Documents[0].NavigateToDocumentCommand.Execute(null));
            app.WaitShown("[launcher] https://www.demo.example/slides.pdf");
            app.Run(() => workshop.Documents[1].NavigateToDocumentCommand.Execute(null));
            // The second document has no address, so its command shows No Url instead of
            // launching.
            app.WaitShown("[alert] No Url");
            var sponsor = app.Run(() => workshop.Sponsors.Single());
            // The sponsor's logo height must be positive before its web site is opened.
            Assert.True(app.Run(() => sponsor.ImageHeight) > 0);
            app.Run(() => sponsor.NavigateToWebsiteCommand.Execute(null));
            app.WaitShown("[launcher] https://www.globex.example");
        }

        [Fact]
        public void MyScheduleAndMySessionsShowWhatTheUserHas()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var workshop = OpenSession(app, "Robotics Workshop");
            app.Run(() => workshop.UpdateRegistrationCommand.Execute(null));
            app.WaitShown("[alert] Session Registration Success");
            var mySessions = app.Open<MySessionsViewModel>("My Sessions");
            // Registering first gives My Sessions exactly one entry.
            Assert.True(Phone.WaitUntil(() => mySessions.FullList.Count == 1));
            var schedule = app.Open<MyScheduleViewModel>("My Schedule");
            Assert.True(Phone.WaitUntil(() => schedule.FullList.Count > 0));
            // The distinct schedule types are sorted by enum value, so the expected array follows
            // that order, and every kind of entry must appear.
            var types = app.Run(() => schedule.FullList.Select(p => p.ScheduleType).Distinct().OrderBy(t => t).ToArray());
            Assert.Equal(new[] { ScheduleType.Travel, ScheduleType.Housing, ScheduleType.Agenda, ScheduleType.Activity, ScheduleType.Session }, types);
        }

        [Fact]
        public void AFlightAHotelStayAndAnActivityOpenFromMySchedule()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var schedule = app.Open<MyScheduleViewModel>("My Schedule");
            Assert.True(Phone.WaitUntil(() => schedule.FullList.Count > 0));
            // Entry picks the first schedule entry of a given type, and each detail page is popped
            // afterwards so the next selection starts from the schedule.
            MyScheduleDetailViewModel Entry(ScheduleType type) => app.Run(() => schedule.FullList.First(p => p.ScheduleType == type));

            app.Run(() => schedule.ItemSelectedCommand.Execute(Entry(ScheduleType.Travel)));
            var flight = app.WaitFor<TravelDetailViewModel>();
            Assert.Equal("DL 123", app.Run(() => flight.Legs.Single().FlightNumber));
            Assert.Equal("LAX to BOS", app.Run(() => flight.Legs.Single().FlightPath));
            app.Run(() => Phone.CurrentPage.Navigation.PopAsync());

            app.Run(() => schedule.ItemSelectedCommand.Execute(Entry(ScheduleType.Housing)));
            var hotel = app.WaitFor<HousingDetailViewModel>();
            // The hotel's address and phone go through the launcher and the dialer, in the same
            // way as the location page's.
            app.Run(() => hotel.LaunchMapCommand.Execute(null));
            app.WaitShown("[launcher] geo:0,0?q=10 Harbor Street");
            app.Run(() => hotel.CallPhoneNumberCommand.Execute(null));
            app.WaitShown("[dialer] +15550140");
            app.Run(() => Phone.CurrentPage.Navigation.PopAsync());

            app.Run(() => schedule.ItemSelectedCommand.Execute(Entry(ScheduleType.Activity)));
            var cruise = app.WaitFor<ActivityDetailViewModel>();
            // The activity entry opens its own detail view model, which carries the activity's
            // location.
            Assert.Equal("Pier 4", app.Run(() => cruise.Location));
        }
    }
}
