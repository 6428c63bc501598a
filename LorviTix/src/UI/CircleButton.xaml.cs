/*
 * Bindable properties feed a XAML layout. When a content property changes, OnContentChanged
 * re-raises the three computed Show flags and reshapes the circle. The XAML can therefore bind
 * visibility to those flags instead of repeating the preference logic.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    /// <summary>
    /// A round button showing, in this order of preference, an image (for an image button that has
    /// one), a text or an icon. A selected button shows its colours swapped.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircleButton : Grid
    {
        /// <summary>
        /// Properties created with OnContentChanged affect which content shows or how the circle is
        /// drawn. TextColor, ButtonColor and Command have no callback because none of the computed
        /// values here depends on them.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CircleButton), default(string), propertyChanged: OnContentChanged);

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CircleButton), Color.Default);

        public static readonly BindableProperty ButtonColorProperty = BindableProperty.Create(nameof(ButtonColor), typeof(Color), typeof(CircleButton), Color.Default);

        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(FontIconViewModel), typeof(CircleButton), default(FontIconViewModel), propertyChanged: OnContentChanged);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CircleButton), default(ICommand));

        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(CircleButton), false, propertyChanged: OnContentChanged);

        /// <summary>
        /// Defaults to 40. UpdateCircle sets the corner radius to half of it, here 20, which rounds
        /// a square of that side into a circle.
        /// </summary>
        public static readonly BindableProperty ButtonSizeProperty = BindableProperty.Create(nameof(ButtonSize), typeof(double), typeof(CircleButton), 40d, propertyChanged: OnContentChanged);

        public static readonly BindableProperty IsImageButtonProperty = BindableProperty.Create(nameof(IsImageButton), typeof(bool), typeof(CircleButton), false, propertyChanged: OnContentChanged);

        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(CircleButton), default(ImageSource), propertyChanged: OnContentChanged);

        public CircleButton()
        {
            InitializeComponent();
            // Bindable defaults never fire a propertyChanged callback, so this call applies the
            // initial 20 radius and the unselected opacity. It runs after InitializeComponent
            // because circle is only set by then.
            UpdateCircle();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color ButtonColor
        {
            get => (Color)GetValue(ButtonColorProperty);
            set => SetValue(ButtonColorProperty, value);
        }

        public FontIconViewModel Icon
        {
            get => (FontIconViewModel)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public double ButtonSize
        {
            get => (double)GetValue(ButtonSizeProperty);
            set => SetValue(ButtonSizeProperty, value);
        }

        public bool IsImageButton
        {
            get => (bool)GetValue(IsImageButtonProperty);
            set => SetValue(IsImageButtonProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// An image needs both IsImageButton and a source, so an image button without a source
        /// falls back to text or an icon.
        /// </summary>
        public bool ShowImage => IsImageButton && ImageSource != null;

        /// <summary>
        /// Whitespace-only text counts as no text.
        /// </summary>
        public bool ShowText => !ShowImage && !string.IsNullOrWhiteSpace(Text);

        /// <summary>
        /// At most one of the three flags is true. For example, Text "  " with an Icon set and no
        /// image shows the icon, and with no content at all nothing shows.
        /// </summary>
        public bool ShowIcon => !ShowImage && !ShowText && Icon != null;

        /// <summary>
        /// One callback serves every content property, and it raises all three flags because one
        /// change can flip more than one of them, as a new image source does to ShowImage and
        /// ShowText.
        /// </summary>
        static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (CircleButton)bindable;
            button.OnPropertyChanged(nameof(ShowImage));
            button.OnPropertyChanged(nameof(ShowText));
            button.OnPropertyChanged(nameof(ShowIcon));
            button.UpdateCircle();
        }

        void UpdateCircle()
        {
            // circle is null until InitializeComponent has run. Returning early keeps a callback
            // that fires before then from failing, and the constructor's own call covers the shape
            // afterwards.
            if (circle == null)
                return;
            circle.CornerRadius = ButtonSize / 2;
            // An unselected button is drawn at 60% opacity and a selected one at full opacity.
            circle.Opacity = IsSelected ? 1 : 0.6;
        }
    }
}
