/*
 * Code-behind for a XAML page derived from EventPageViewBase, whose constructor only loads the
 * page's compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using LorviTix.UI;
using ImageCircle.Forms.Plugin.Abstractions;
namespace LorviTix.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegistrantDetailView : EventPageViewBase
	{
		// ========================================================
		// CONSTRUCTORS
		// ========================================================

		public RegistrantDetailView()

		{
			// Builds the controls declared in XAML; named elements stay null until this runs, so
			// any added constructor logic must come after it.
			InitializeComponent();
		}
	}
}
