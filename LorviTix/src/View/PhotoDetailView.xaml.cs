/*
 * Grid view whose layout comes from XAML compiled at build time.
 */
namespace LorviTix.View
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoDetailView : Grid
    {
        /// <summary>
        /// InitializeComponent builds the XAML-declared children into this grid.
        /// </summary>
        public PhotoDetailView() => this.InitializeComponent();
    }
}
