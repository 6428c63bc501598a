/*
 * Code-behind for a XAML page, compiled at build time, whose controls are built in its
 * constructor.
 */
namespace LorviTix.View
{
   using Xamarin.Forms.Xaml;

   
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class AgendaDetailView : EventPageViewBase
   {
      public AgendaDetailView()
      {
         // Generated from the XAML markup, this creates the page's declared elements.
         InitializeComponent ();
      }
   }   
}
