/*
 * Code-behind for an event page whose content comes from its compiled XAML markup.
 */
using LorviTix.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageView : EventPageViewBase
    {
        public ImageView()
        {
            // Builds the XAML-defined controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
