/*
 * A XAML page built on EventPageViewBase; its constructor only loads the page's markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPageView : EventPageViewBase
    {
        public CustomPageView()
        {
            // Builds the controls declared in the paired XAML file.
            InitializeComponent();
        }               
    }
}
