/*
 * Code-behind for a XAML page built on EventPageViewBase, compiled at build time.
 */
using LorviTix.UI;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ActivityDetailView : EventPageViewBase
  {
    public ActivityDetailView()
    {
      // Builds the markup's controls; named elements stay null until this runs.
      InitializeComponent();
    }
  }
}
