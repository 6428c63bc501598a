/*
 * Code-behind for a Grid-derived view whose layout is built from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialCommentView : Grid
    {
        public SocialCommentView()
        {
            InitializeComponent();
        }
    }
}
