/*
 * XAML page built on EventPageViewBase; its constructor only builds the elements from its compiled
 * markup.
 */
using LorviTix.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpeakersView : EventPageViewBase
    {
        public SpeakersView()
        {
            InitializeComponent();
        }
    }
}
