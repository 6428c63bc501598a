/*
 * UI tests that check that page templates show the page name in upper case and that the value
 * converters format dates, times and texts. Descendants walks the logical tree of the current page
 * so that every Label text can be collected and searched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LorviTix.UI;
using LorviTix.ViewModel;
using Xamarin.Forms;
using Xunit;

namespace LorviTix.Tests
{
    public class UiTests
    {
        /// <summary>
        /// Depth-first: each child is followed by its own descendants, and the starting element
        /// itself is never included.
        /// </summary>
        static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));

        [Fact]
        public void EventAndDetailPagesShowTheirPageNameInTheirTemplate()
        {
            using var app = new AppHarness();
            app.LogIn();
            // The menu command gets the event page item named "Agenda", just as a tap on that menu
            // entry would.
            app.Run(() => EventMenuViewModel.Current.ItemSelectedCommand.Execute(EventViewModel.Current.EventPages.First(p => p.PageName == "Agenda")));
            var agenda = app.WaitFor<AgendaViewModel>();
            // The template shows the page name in upper case, so "Agenda" must appear as the label
            // "AGENDA".
            Assert.Contains(app.Run(() => Descendants(Headless.Phone.CurrentPage).OfType<Label>().Select(l => l.Text).ToList()), t => t == "AGENDA");
            app.Run(() => agenda.ItemSelectedCommand.Execute(agenda.FullList.First()));
            var detail = app.WaitFor<AgendaDetailViewModel>();
            Assert.Contains(app.Run(() => Descendants(Headless.Phone.CurrentPage).OfType<Label>().Select(l => l.Text).ToList()), t => t == detail.PageName.ToUpper());
        }

        [Fact]
        public void ConvertersShowDatesInTheAppLanguageAndDecorateTexts()
        {
            using var app = new AppHarness();
            // The converters are called only once the start page is up, so the app language is
            // already in place.
            app.WaitFor<EventSelectViewModel>();
            var thursday = new DateTime(2026, 12, 17, 14, 5, 0);
            Assert.Equal("Thursday", DayLanguageDisplayConverter.ConvertString(thursday));
            Assert.Equal("December 17", DateLanguageDisplayConverter.ConvertString(thursday));
            // Some culture data puts a narrow no-break space (U+202F) before AM/PM, so it becomes
            // a plain space before comparing.
            Assert.Equal("2:05 PM", TimeDisplayConverter.ConvertString(thursday).Replace('\u202f', ' '));
            // The second argument is a length in minutes: 14:05 plus 90 gives 15:35, so the range
            // reads 2:05 PM–3:35 PM.
            Assert.Equal("2:05 PM–3:35 PM", TimeSpanDisplayConverter.ConvertString(thursday, 90).Replace('\u202f', ' '));
            // The numeric date comes out month/day/year even though the invariant culture is
            // passed in.
            Assert.Equal("12/17/2026", new DateNumericDisplayConverter().Convert(thursday, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("(Full)", ParenthesisStringConverter.ConvertString("Full"));
            // A blank input is returned as it is, without parentheses.
            Assert.Equal(" ", ParenthesisStringConverter.ConvertString(" "));
            Assert.Equal("Name:", new ColonStringConverter().Convert("Name", typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal("AGENDA", new UpperStringConverter().Convert("Agenda", typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal(false, new InvertedBooleanConverter().Convert(true, typeof(bool), null, CultureInfo.InvariantCulture));
        }
    }
}
