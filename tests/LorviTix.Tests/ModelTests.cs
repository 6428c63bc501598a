/*
 * Checks event selection and a stored event through AppHarness. A code outside its access window
 * leaves the user on the selection page with an alert. An event logged into and reopened from the
 * same data folder restores its menu pages without writing the password to disk.
 */
using System.IO;
using System.Linq;
using LorviTix.ViewModel;
using Xunit;

namespace LorviTix.Tests
{
    public class ModelTests
    {
        [Theory]
        [InlineData("NOTYET", "Event Not Yet Open")]
        [InlineData("CLOSED", "Event Select Closed")]
        public void AnEventOutsideItsAccessWindowIsNotOpened(string code, string alert)
        {
            using var app = new AppHarness();
            var select = app.WaitFor<EventSelectViewModel>();
            // The code is entered only after the view model stops being busy and the app languages
            // are loaded, so the command does not run before the page is ready.
            Assert.True(Headless.Phone.WaitUntil(() => !select.IsBusy && select.Localizer.IsAppLanguagesLoaded));
            app.Run(() =>
            {
                select.EventCode = code;
                select.EventSelectCommand.Execute(null);
            });
            app.WaitShown($"[alert] {alert}");
            // The binding context is still the selection view model, which shows that no
            // navigation happened after the alert.
            Assert.IsType<EventSelectViewModel>(app.Run(() => Headless.Phone.CurrentPage.BindingContext));
        }

        [Fact]
        public void AStoredEventKeepsItsPagesAndNoPassword()
        {
            string dataFolder;
            string[] pages;
            using (var app = new AppHarness())
            {
                var menu = app.LogIn("USER24", "ada", "lovelace-pass");
                pages = app.Run(() => menu.MenuItems.Select(p => p.PageName).ToArray());
                dataFolder = app.DataFolder;
            }
            Assert.DoesNotContain("lovelace-pass", File.ReadAllText(Path.Combine(dataFolder, "properties.json")));
            // A second harness on the same data folder starts at the profile page, and its menu is
            // rebuilt from the stored event rather than from a new login.
            using (var again = new AppHarness(dataFolder))
            {
                again.WaitFor<MyProfileViewModel>();
                Assert.Equal(pages, again.Run(() => EventMenuViewModel.Current.MenuItems.Select(p => p.PageName).ToArray()));
            }
        }
    }
}
