using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    /// <summary>
    /// A page to show a list of categorized sponsors, filtered by category buttons
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SponsorsView : EventPageViewBase
    {
        public SponsorsView() => InitializeComponent();
    }
}
