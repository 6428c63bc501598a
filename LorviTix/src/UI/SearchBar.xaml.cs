/*
 * Code-behind for a XAML-compiled StackLayout whose constructor only loads its markup-defined
 * content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;




namespace LorviTix.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchBar : StackLayout
    {
        public SearchBar()
        {
            InitializeComponent();
        }
    }
}
