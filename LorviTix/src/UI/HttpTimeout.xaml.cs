/*
 * Grid view whose content is defined by its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HttpTimeout : Grid
    {
        public HttpTimeout()
        {
            // Builds the XAML-defined children, which don't exist before this call.
            InitializeComponent();
        }
    }
}
