using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    /// <summary>
    /// A card for an entry of a schedule: its icon, time, title and details.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleCard : CardBase
    {
        public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(string), typeof(ScheduleCard), default(string));

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(ScheduleCard), default(string));

        public static readonly BindableProperty DetailsProperty = BindableProperty.Create(nameof(Details), typeof(string), typeof(ScheduleCard), default(string));

        /// <summary>
        /// Whether the entry's registration may be changed from the card; the cards of the app
        /// leave that to the entry's own page.
        /// </summary>
        public static readonly BindableProperty AllowRegistrationChangeProperty = BindableProperty.Create(nameof(AllowRegistrationChange), typeof(bool), typeof(ScheduleCard), false);

        public ScheduleCard()
        {
            InitializeComponent();
        }

        public string Time
        {
            get => (string)GetValue(TimeProperty);
            set => SetValue(TimeProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Details
        {
            get => (string)GetValue(DetailsProperty);
            set => SetValue(DetailsProperty, value);
        }

        public bool AllowRegistrationChange
        {
            get => (bool)GetValue(AllowRegistrationChangeProperty);
            set => SetValue(AllowRegistrationChangeProperty, value);
        }
    }
}
