using LorviTix.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SpeakerDetailView : EventPageViewBase
	{
		/// <summary>
		/// Each read builds a new template, so cards get fresh bindings and tap recognizers.
		/// </summary>
		public DataTemplate SessionItemTemplate =>
			new DataTemplate(() => CreateScheduleCard("Icon.Sessions", "ViewSessionCommand"));

		public DataTemplate AgendaItemTemplate =>
			new DataTemplate(() => CreateScheduleCard("Icon.Agenda", "ViewAgendaCommand"));

		private IValueConverter TimeSpanDisplayConverter
		{
			get
			{
				// Page resources take precedence over application resources; the application
				// indexer throws if the key is missing from both.
				if (Resources != null && Resources.TryGetValue("TimeSpanDisplayConverter", out var value))
					return (IValueConverter)value;
				return (IValueConverter)Application.Current.Resources["TimeSpanDisplayConverter"];
			}
		}

		private ScheduleCard CreateScheduleCard(string iconPath, string commandPath)
		{
			var card = new ScheduleCard();
			card.SetValue(Layout.PaddingProperty, new Thickness(5));
			// Path "." passes the whole item to the converter, so it can read whichever time
			// fields it needs.
			card.SetBinding(ScheduleCard.TimeProperty, new Binding(".", converter: TimeSpanDisplayConverter));
			card.SetBinding(ScheduleCard.TitleProperty, new Binding("Title"));
			card.SetBinding(ScheduleCard.DetailsProperty, new Binding("Location"));
			card.SetBinding(ScheduleCard.IconProperty, new Binding(iconPath));
			card.SetBinding(ScheduleCard.TextColorProperty, new Binding("Color.ContentBack"));
			card.SetBinding(ScheduleCard.CardColorProperty, new Binding("Color.ContentText"));
			card.SetValue(ScheduleCard.AllowRegistrationChangeProperty, false);
			card.SetValue(ScheduleCard.IndicateNavigationProperty, true);

			var tap = new TapGestureRecognizer();
			// The command path resolves against each item's binding context, not the page's view
			// model.
			tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath));
			card.GestureRecognizers.Add(tap);

			return card;
		}
	}
}
