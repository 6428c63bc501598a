namespace LorviTix.View
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    /// <summary>
    /// A page to show a list of categorized exhibitors, filtered by category buttons
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExhibitorsView : EventPageViewBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExhibitorsView"/> class.
        /// </summary>
        public ExhibitorsView() => InitializeComponent();
    }
}
