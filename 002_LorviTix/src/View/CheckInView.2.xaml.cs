using LorviTix.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CheckInView : EventPageViewBase
	{
	}
}
