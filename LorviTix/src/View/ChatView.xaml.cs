using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    /// <summary>
    /// A page to show the user's conversations, filtered by category buttons, and to start one.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatView : EventPageViewBase
    {
        public ChatView() => InitializeComponent();
    }
}
