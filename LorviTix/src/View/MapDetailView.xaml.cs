/*
 * Page derived from EventPageViewBase that adds no logic beyond loading its compiled XAML.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapDetailView : EventPageViewBase
    {
        #region Constructors

        public MapDetailView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }

        #endregion
    }
}
