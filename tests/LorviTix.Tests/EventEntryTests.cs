/*
 * These tests follow the path from entering an event code to the logged-in menu and back out
 * again, each in a fresh AppHarness. The harness's LogIn, FindEvent and LogInAndConfirm helpers
 * stand in for the earlier steps. After login the profile page comes first, and the home
 * announcements page opens only once the profile is updated; that is why several tests run
 * UpdateProfileCommand before they touch the menu. Alerts, push tags and launched addresses are
 * asserted through the text lines the harness records. The last tests work on the app-settings
 * page and on properties.json in the harness's data folder, one of them reopening the folder as a
 * restart would.
 */
using System;
using System.IO;
using System.Linq;
using Headless;
using LorviTix.Model;
using LorviTix.ViewModel;
using Xamarin.Forms;
using Xunit;

namespace LorviTix.Tests
{
    /// <summary>
    /// Finding the event, logging in, the data download, the menu, refreshing,
    /// logging out and the app settings.
    /// </summary>
    public class EventEntryTests
    {
        /// <summary>
        /// Each event code asks for a different pair of login values, and every pair must lead to
        /// the same attendee. DEMO24 passes the confirmation number in lower case with no second
        /// value, so its login does not depend on case.
        /// </summary>
        [Theory]
        [InlineData("DEMO24", "abc12345", null)]
        [InlineData("EMAIL24", "LGN00006", "ada@demo.example")]
        [InlineData("LNAME24", "LGN00007", "lovelace")]
        [InlineData("EMPID24", "E-1001", "Lovelace")]
        [InlineData("USER24", "ada", "lovelace-pass")]
        public void AttendeesLogInWithTheValuesTheirEventAsksFor(string code, string credential1, string credential2)
        {
            using var app = new AppHarness();
            app.LogIn(code, credential1, credential2);
            var profile = app.WaitFor<MyProfileViewModel>();
            Assert.Equal("Lovelace", app.Run(() => profile.LastName));
            // Logging in registers push tags that include the attendee's registration type.
            app.WaitShown("RegistrationType=General");
        }

        [Fact]
        public void ABlankEventCodeIsAskedFor()
        {
            using var app = new AppHarness();
            var select = app.WaitFor<EventSelectViewModel>();
            // The command runs only once startup has finished and languages are loaded, so the
            // alert comes from the empty code and not from a busy page.
            Assert.True(Phone.WaitUntil(() => !select.IsBusy && select.Localizer.IsAppLanguagesLoaded));
            app.Run(() => select.EventSelectCommand.Execute(null));
            app.WaitShown("[alert] No Event Code");
        }

        [Fact]
        public void AnEmptyConfirmationNumberIsAskedFor()
        {
            using var app = new AppHarness();
            var login = app.FindEvent("DEMO24");
            app.Run(() => login.LoginCommand.Execute(null));
            app.WaitShown("[alert] Event Login No Credentials");
            // The refused login leaves the login page on top.
            Assert.IsType<EventLoginViewModel>(app.Run(() => Phone.CurrentPage.BindingContext));
        }

        [Fact]
        public void AForgottenLoginIsSentToAKnownAddressAndABlankOneIsAskedFor()
        {
            using var app = new AppHarness();
            var login = app.FindEvent("DEMO24");
            app.Run(() => login.ForgotLoginCommand.Execute(null));
            var forgot = app.WaitFor<EventForgotLoginViewModel>();
            // A recovery request with no email is answered with an alert. A known address is
            // answered with success and a return to event selection.
            app.Run(() => forgot.RecoverCredentialsCommand.Execute(null));
            app.WaitShown("[alert] Recover Login No Email");
            app.Run(() =>
            {
                forgot.EmailAddress = "ada@demo.example";
                forgot.RecoverCredentialsCommand.Execute(null);
            });
            app.WaitShown("[alert] Recover Login Success");
            app.WaitFor<EventSelectViewModel>();
        }

        [Fact]
        public void TheOrganizerLogsInAndAWrongPasswordIsRefused()
        {
            using var app = new AppHarness();
            var login = app.FindEvent("DEMO24");
            app.Run(() => login.AdminLoginCommand.Execute(null));
            var admin = app.WaitFor<EventAdminLoginViewModel>();
            app.Run(() =>
            {
                admin.Username = "organizer";
                admin.Password = "wrong";
                admin.LoginCommand.Execute(null);
            });
            // A wrong organizer password is refused with the same failure alert that attendees
            // get.
            app.WaitShown("[alert] Event Login Fail");
            app.Run(() =>
            {
                admin.Password = "org-pass";
                admin.LoginCommand.Execute(null);
            });
            app.WaitFor<ConferenceFeedViewModel>();
            // The organizer's model is flagged as admin and gains the Check-In page. Its push tags
            // carry only the event, because there is no attendee behind them.
            Assert.True(app.Run(() => (EventViewModel.Current.GetModel() as EventModel).IsAdmin));
            Assert.Contains(app.Run(() => EventViewModel.Current.EventPages.Select(p => p.PageName).ToList()), p => p == "Check-In");
            app.WaitShown("[push tags] EventID=5");
        }

        [Fact]
        public void AfterConfirmingTheProfileTheHomePageOpensAndLeavingClearsThePushTags()
        {
            using var app = new AppHarness();
            app.LogIn();
            Assert.True(app.Run(() => EventViewModel.Current.EventPages.All(p => p.GetModel().IsDataUpdateComplete)));
            var profile = app.WaitFor<MyProfileViewModel>();
            app.Run(() => profile.UpdateProfileCommand.Execute(null));
            app.WaitFor<ConferenceFeedViewModel>();
            // Once the profile is confirmed, the push tags hold the confirmation number, the event
            // and the registration type.
            app.WaitShown("[push tags] ConfirmationNumber=ABC12345, EventID=5, RegistrationType=General");
            // The last menu page is logout. Choosing it returns to event selection, and the last
            // recorded tag line is empty after its prefix.
            app.Run(() => EventMenuViewModel.Current.ItemSelectedCommand.Execute(EventViewModel.Current.EventPages.Last()));
            app.WaitFor<EventSelectViewModel>();
            Assert.Equal("[push tags] ", app.Shown.Last(l => l.StartsWith("[push tags]")));
        }

        [Fact]
        public void EveryMenuPageOpensFromTheListMenu()
        {
            using var app = new AppHarness();
            app.LogIn();
            var profile = app.WaitFor<MyProfileViewModel>();
            app.Run(() => profile.UpdateProfileCommand.Execute(null));
            app.WaitFor<ConferenceFeedViewModel>();
            // Logout and refresh are left out because they do not open a page of their own. The 20
            // pages that remain must all open.
            var pages = app.Run(() => EventViewModel.Current.EventPages.Where(p => p.PageType != Api.EventPage.Logout && p.PageType != Api.EventPage.RefreshEventData).ToList());
            Assert.Equal(20, pages.Count);
            foreach (var page in pages)
            {
                // The page shown before each choice is captured fresh, so every iteration proves
                // that a new page replaced the previous one.
                var before = app.Run(() => Phone.CurrentPage.BindingContext);
                app.Run(() => EventMenuViewModel.Current.ItemSelectedCommand.Execute(page));
                Assert.True(Phone.WaitUntil(() => Phone.CurrentPage?.BindingContext != before), $"{page.PageName} not opened");
                // The about page is named after the event.
                var shown = app.Run(() => (PageViewModelBase)Phone.CurrentPage.BindingContext);
                // Every page is titled with its menu name, except the about page.
                Assert.Equal(page.PageType == Api.EventPage.AboutUs ? "Demo Conference 2026" : page.PageName, app.Run(() => shown.PageName));
            }
        }

        [Fact]
        public void ATiledMenuOpensAPageOnceForADoubleTap()
        {
            using var app = new AppHarness();
            // EMAIL24 shows its menu as tiles, so the profile update leads to the tiled menu
            // instead of the announcements page.
            app.LogIn("EMAIL24", "LGN00006", "ada@demo.example");
            var profile = app.WaitFor<MyProfileViewModel>();
            app.Run(() => profile.UpdateProfileCommand.Execute(null));
            var tiles = app.WaitFor<EventMenuTiledViewModel>();
            var faq = app.Run(() => tiles.MenuItems.First(p => p.PageName == "FAQ"));
            // Both selections run back to back in a single app.Run, as a quick double tap would.
            app.Run(() =>
            {
                tiles.ItemSelectedCommand.Execute(faq);
                tiles.ItemSelectedCommand.Execute(faq);
            });
            app.WaitFor<FaqViewModel>();
            Phone.WaitIdle();
            // The stack holds the tiled menu and one FAQ page. A second FAQ page would make the
            // count three.
            Assert.Equal(2, app.Run(() => Phone.CurrentPage.Navigation.NavigationStack.Count));
        }

        [Fact]
        public void TheEventIsRefreshedOnlyAfterTheMinimumTime()
        {
            using var app = new AppHarness();
            app.LogIn();
            var menu = EventMenuViewModel.Current;
            var model = app.Run(() => EventViewModel.Current.GetModel() as EventModel);
            // Right after login the menu leaves out the refresh item.
            app.Run(() => menu.OnMenuVisible());
            Assert.DoesNotContain(app.Run(() => menu.MenuItems.Select(p => p.PageType).ToList()), p => p == Api.EventPage.RefreshEventData);
            lock (app.Store.Lock)
                EventServer.Store.Profile(app.Store.Event(5), "ABC12345")["Title"] = "Countess";
            app.Run(() =>
            {
                // Moving LastDataUpdate sixteen minutes back satisfies the minimum wait.
                // OnMenuVisible is called again so the menu is rebuilt with the refresh item in
                // it.
                model.LastDataUpdate = DateTime.UtcNow.AddMinutes(-16);
                menu.OnMenuVisible();
                menu.ItemSelectedCommand.Execute(menu.MenuItems.Single(p => p.PageType == Api.EventPage.RefreshEventData));
            });
            app.WaitFor<EventDataUpdateViewModel>();
            // The full reload ends on the profile page, so the wait is longer than usual. The
            // server's new title must then be in the model.
            app.WaitFor<MyProfileViewModel>(30);
            Assert.Equal("Countess", model.UserProfile.Title);
        }

        [Fact]
        public void AClosedAccessWindowEndsTheEventAtTheNextMenuChoice()
        {
            using var app = new AppHarness();
            app.LogIn();
            app.Run(() =>
            {
                (EventViewModel.Current.GetModel() as EventModel).Settings.DenyAccessOn = DateTime.Now.AddYears(-1);
                // Any menu choice checks DenyAccessOn again. A date a year in the past sends the
                // user back to event selection.
                EventMenuViewModel.Current.ItemSelectedCommand.Execute(EventViewModel.Current.EventPages.First());
            });
            app.WaitFor<EventSelectViewModel>();
        }

        [Fact]
        public void PullingToRefreshBringsTheListUpToDate()
        {
            using var app = new AppHarness();
            app.LogIn();
            var attendees = app.Open<AttendeesViewModel>("Attendees");
            Assert.True(Phone.WaitUntil(() => attendees.FullList.Count == 5));
            lock (app.Store.Lock)
            {
                // Showing the hidden attendee and touching the record makes it part of the next
                // refresh, which raises the count from five to six.
                var hidden = EventServer.Store.Profile(app.Store.Event(5), "HID00001");
                hidden["ShowInAttendeeList"] = true;
                EventServer.Store.Touch(hidden);
            }
            app.Run(() => attendees.RefreshCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => attendees.FullList.Count == 6));
        }

        [Fact]
        public void SearchAndCategoriesFilterTheList()
        {
            using var app = new AppHarness();
            app.LogIn();
            var attendees = app.Open<AttendeesViewModel>("Attendees");
            Assert.True(Phone.WaitUntil(() => attendees.FullList.Count == 5));
            // Search ignores case, and clearing it brings back the full list.
            app.Run(() => attendees.SearchFilter = "grace");
            Assert.True(Phone.WaitUntil(() => attendees.FilteredList.Select(p => p.FullName).SequenceEqual(new[] { "Grace Hopper" })));
            app.Run(() => attendees.SearchFilter = "");
            Assert.True(Phone.WaitUntil(() => attendees.FilteredList.Count == 5));
            // The K-O letter group holds only Lovelace. A search that matches no one afterwards
            // empties the list.
            app.Run(() => attendees.CategorizedList.Single(c => c.Label == "K-O").SelectedCommand.Execute(null));
            Assert.Equal(new[] { "Ada Lovelace" }, app.Run(() => attendees.FilteredList.Select(p => p.FullName).ToArray()));
            app.Run(() => attendees.SearchFilter = "nobody");
            Assert.True(Phone.WaitUntil(() => attendees.FilteredList.Count == 0));
        }

        [Fact]
        public void TheServerIsChosenOnTheSettingsPageAndTheChosenOneCannotBeTurnedOff()
        {
            using var app = new AppHarness();
            var select = app.WaitFor<EventSelectViewModel>();
            Assert.True(Phone.WaitUntil(() => !select.IsBusy && select.Localizer.IsAppLanguagesLoaded));
            // Production is the server the app is set to: opening the settings page keeps it.
            app.Run(() => select.AppSettingsCommand.Execute(null));
            app.WaitFor<AppSettingsViewModel>();
            app.Run(() => Application.Current.MainPage.SendBackButtonPressed());
            app.FindEvent("DEMO24");
            app.Run(() => Application.Current.MainPage.SendBackButtonPressed());
            app.WaitFor<EventSelectViewModel>();
            app.Run(() => select.AppSettingsCommand.Execute(null));
            var settings = app.WaitFor<AppSettingsViewModel>();
            // Switching to staging clears the language cache. Switching staging off is ignored,
            // because the chosen server can only be changed by choosing the other one.
            app.Run(() => settings.IsStagingServer = true);
            app.WaitShown("[alert] Language Cache Cleared");
            app.Run(() => settings.IsStagingServer = false);
            Assert.True(app.Run(() => settings.IsStagingServer));
            Phone.WaitIdle();
            // After the app is idle, the staging server's host is saved in properties.json.
            Assert.Contains("api.events-qa.example", File.ReadAllText(Path.Combine(app.DataFolder, "properties.json")));
            // Production is chosen again, and the event code still resolves against it.
            app.Run(() => settings.IsProductionServer = true);
            app.Run(() => Application.Current.MainPage.SendBackButtonPressed());
            app.FindEvent("DEMO24");
        }

        [Fact]
        public void LanguagesAreValidatedAndClearedForGood()
        {
            // The data folder is kept outside the first harness so that a second harness can open
            // the same files afterwards.
            string dataFolder;
            using (var app = new AppHarness())
            {
                dataFolder = app.DataFolder;
                var select = app.WaitFor<EventSelectViewModel>();
                Assert.True(Phone.WaitUntil(() => select.Localizer.IsAppLanguagesLoaded && !select.IsBusy));
                app.Run(() => select.AppSettingsCommand.Execute(null));
                var settings = app.WaitFor<AppSettingsViewModel>();
                app.Run(() => settings.ValidateLanguagesCommand.Execute(null));
                // The hub addresses are blank on purpose, so the check finds them missing.
                app.WaitShown("[alert] App Language Error(s)");
                // The error alert names ConfigChatServerUrl among the missing values.
                Assert.Contains("ConfigChatServerUrl", app.Shown.Single(l => l.StartsWith("[alert] App Language Error(s)")));
                // The check is over once it has been shown.
                Assert.True(Phone.WaitUntil(() => !settings.IsBusy && !Localizer.Instance.PerformingValidation));
                app.Run(() => settings.ClearLanguagesCommand.Execute(null));
                app.WaitShown("[alert] Language Cache Cleared");
                Phone.WaitIdle();
            }
            // Once the first harness is disposed, the saved properties no longer hold the cleared
            // label text.
            Assert.DoesNotContain("Find Event", File.ReadAllText(Path.Combine(dataFolder, "properties.json")));
            // A second harness on the same folder starts the way a restart would, and the label
            // must come back from a fresh language load.
            using (var again = new AppHarness(dataFolder))
            {
                var select = again.WaitFor<EventSelectViewModel>();
                Assert.True(Phone.WaitUntil(() => select.ButtonLabelEventSelect == "Find Event"));
            }
        }
    }
}
