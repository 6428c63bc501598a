/*
 * Exposes image, fallback-icon and sizing properties to its XAML. IsImageLoaded drives the
 * computed ShowNoImageIcon, and SquareImage sets the image frame's width directly instead of
 * through a binding.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    /// <summary>
    /// A card with an image before its text, or an icon while there is no image. The image is
    /// square when SquareImage is set, else as wide as it needs.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageCard : CardBase
    {
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ImageCard), default(ImageSource));

        /// <summary>
        /// ShowNoImageIcon is a plain computed property with no bindable property of its own, so
        /// this callback raises its change to keep bindings on it current.
        /// </summary>
        public static readonly BindableProperty IsImageLoadedProperty = BindableProperty.Create(nameof(IsImageLoaded), typeof(bool), typeof(ImageCard), false,
            propertyChanged: (bindable, oldValue, newValue) => ((ImageCard)bindable).OnPropertyChanged(nameof(ShowNoImageIcon)));

        public static readonly BindableProperty NoImageIconProperty = BindableProperty.Create(nameof(NoImageIcon), typeof(FontIconViewModel), typeof(ImageCard), default(FontIconViewModel));

        /// <summary>
        /// Setting true pins the frame's width to 60. False sets -1, which in Xamarin.Forms drops
        /// the width request so the frame takes the width its image needs.
        /// </summary>
        public static readonly BindableProperty SquareImageProperty = BindableProperty.Create(nameof(SquareImage), typeof(bool), typeof(ImageCard), true,
            propertyChanged: (bindable, oldValue, newValue) => ((ImageCard)bindable).imageFrame.WidthRequest = (bool)newValue ? 60 : -1);

        public ImageCard()
        {
            InitializeComponent();
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public bool IsImageLoaded
        {
            get => (bool)GetValue(IsImageLoadedProperty);
            set => SetValue(IsImageLoadedProperty, value);
        }

        public FontIconViewModel NoImageIcon
        {
            get => (FontIconViewModel)GetValue(NoImageIconProperty);
            set => SetValue(NoImageIconProperty, value);
        }

        public bool SquareImage
        {
            get => (bool)GetValue(SquareImageProperty);
            set => SetValue(SquareImageProperty, value);
        }

        /// <summary>
        /// True until IsImageLoaded is set. Setting ImageSource alone does not change it, so a card
        /// with a source still shows the icon until the load is marked done.
        /// </summary>
        public bool ShowNoImageIcon => !IsImageLoaded;
    }
}
