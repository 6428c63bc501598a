/*
 * Code-behind for a Xamarin.Forms view whose XAML markup is compiled at build time.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventForgotLoginView
    {
        /// <summary>
        /// InitializeComponent builds the XAML-defined layout when the view is constructed.
        /// </summary>
        public EventForgotLoginView() { InitializeComponent(); }
    }
}
