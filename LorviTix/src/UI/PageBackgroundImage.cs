using Xamarin.Forms;

namespace LorviTix.UI
{
    /// <summary>
    /// The page's background image, filling the AbsoluteLayout it is put in. It shows the view
    /// model's BackgroundImage while ShowBackgroundImage is set, or always for a view model
    /// without that flag.
    /// </summary>
    public class PageBackgroundImage : Image
    {
        public PageBackgroundImage()
        {
            Aspect = Aspect.AspectFill;
            AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0, 0, 1, 1));
            this.SetBinding(SourceProperty, "BackgroundImage");
            this.SetBinding(IsVisibleProperty, "ShowBackgroundImage");
        }
    }
}
