/*
 * A subclass with no XAML of its own that binds IconColor and IconBackgroundColor onto the
 * inherited icon label and background, then makes that background visible.
 */
using Xamarin.Forms;

namespace LorviTix.UI
{
    /// <summary>
    /// An icon card whose icon has its own colour on a round background, as brand icons do.
    /// </summary>
    public class IconColorCard : IconCard
    {
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(IconColorCard), Color.Default);

        public static readonly BindableProperty IconBackgroundColorProperty = BindableProperty.Create(nameof(IconBackgroundColor), typeof(Color), typeof(IconColorCard), Color.Default);

        public IconColorCard()
        {
            // The base constructor has already run InitializeComponent, so IconLabel and
            // IconBackground exist here. The source is the card itself, not the BindingContext, so
            // these bindings follow the card's own properties even when the card is bound to an
            // item.
            IconLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(IconColor), source: this));
            IconBackground.SetBinding(BackgroundColorProperty, new Binding(nameof(IconBackgroundColor), source: this));
            // Shown for every IconColorCard, whatever the base layout sets.
            IconBackground.IsVisible = true;
        }

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        public Color IconBackgroundColor
        {
            get => (Color)GetValue(IconBackgroundColorProperty);
            set => SetValue(IconBackgroundColorProperty, value);
        }
    }
}
