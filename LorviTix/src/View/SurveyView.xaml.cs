/*
 * Code-behind for the survey page; the constructor only loads its compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyView : EventPageViewBase
    {
        public SurveyView()
        {
            InitializeComponent();
        }
    }
}
