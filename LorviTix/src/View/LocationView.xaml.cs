/*
 * Declares a page built from compiled XAML, with shared behaviour inherited from
 * EventPageViewBase.
 */
namespace LorviTix.View {
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationView : EventPageViewBase
    {
        /// <summary>
        /// InitializeComponent builds the elements declared in the paired XAML markup.
        /// </summary>
        public LocationView() { InitializeComponent(); }
    }
}
