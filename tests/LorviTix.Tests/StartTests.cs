/*
 * Start-up tests that launch the app through AppHarness, wait for a given view model to become the
 * shown page, and read its values through app.Run; one test reopens the data folder of an earlier
 * run to check that a stored event is resumed.
 */
using System.Linq;
using LorviTix.ViewModel;
using Xunit;

namespace LorviTix.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheEventCodePageWithTheLanguagesOfTheServer()
        {
            using var app = new AppHarness();
            var page = app.WaitFor<EventSelectViewModel>();
            // Labels are read only after the Localizer reports the app languages as loaded, so the
            // texts it serves are the ones compared.
            Assert.True(Headless.Phone.WaitUntil(() => page.Localizer.IsAppLanguagesLoaded));
            Assert.Equal("Find Event", app.Run(() => page.ButtonLabelEventSelect));
            Assert.Equal("Please enter the event code", app.Run(() => page.ScreenMessageEventSelect));
        }
    
        [Fact]
        public void StartedAgainWithAStoredEventTheAppResumesIt()
        {
            string dataFolder;
            using (var app = new AppHarness())
            {
                app.LogIn();
                // The folder outlives the first harness so the second one starts on the same
                // stored data.
                dataFolder = app.DataFolder;
            }
            using (var again = new AppHarness(dataFolder))
            {
                // The resumed app passes through the data update page before it settles on the
                // profile page.
                var update = again.WaitFor<EventDataUpdateViewModel>();
                Assert.Equal(5, again.Run(() => update.Event.EventId));
                again.WaitFor<MyProfileViewModel>();
            }
        }

        [Fact]
        public void LeavingTheEventTwiceInARowEndsOnTheEventCodePage()
        {
            using var app = new AppHarness();
            app.LogIn();
            app.Run(() =>
            {
                // Both exits run inside one Run call, back to back, with nothing awaited between
                // them.
                App.ExitEvent();
                App.ExitEvent();
            });
            app.WaitFor<EventSelectViewModel>();
            // Waiting for idle lets any pending navigation finish before the shown page is
            // checked.
            Headless.Phone.WaitIdle();
            Assert.IsType<EventSelectViewModel>(app.Run(() => Headless.Phone.CurrentPage.BindingContext));
        }
    }
}
