/*
 * Grid-based view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatMessageView : Grid
    {
        public ChatMessageView()
        {
            // Creates the children declared in the XAML.
            InitializeComponent();
        }
    }
}
