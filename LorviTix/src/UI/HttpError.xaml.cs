/*
 * Grid view whose content and layout come from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HttpError : Grid
	{
		public HttpError ()
		{
			// Builds the XAML-declared children into this grid.
			InitializeComponent ();
		}
	}
}
