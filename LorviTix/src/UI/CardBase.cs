/*
 * Holds the values a card's XAML reads as bindable properties, each stored and read through
 * SetValue and GetValue. ShowArrow has no property of its own: it is worked out from
 * IndicateNavigation and IsNavigating. Both of those share one change callback that announces
 * ShowArrow as changed, so a binding to the arrow refreshes whichever of the two flags moves.
 */
using Xamarin.Forms;

namespace LorviTix.UI
{
    /// <summary>
    /// What every card shows: a rounded background, a text with its colour and size, an optional
    /// icon, and an arrow or a spinner when tapping it navigates. The card's XAML reads these
    /// through x:Reference, so they ignore the BindingContext.
    /// </summary>
    public class CardBase : Grid
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CardBase), default(string));

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CardBase), Color.Default);

        public static readonly BindableProperty CardColorProperty = BindableProperty.Create(nameof(CardColor), typeof(Color), typeof(CardBase), Color.Default);

        /// <summary>
        /// Cards that set no FontSize get 14.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(CardBase), 14d);

        public static readonly BindableProperty TextAlignmentProperty = BindableProperty.Create(nameof(TextAlignment), typeof(TextAlignment), typeof(CardBase), TextAlignment.Start);

        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(FontIconViewModel), typeof(CardBase), default(FontIconViewModel));

        /// <summary>
        /// This property and IsNavigating both use OnNavigationChanged, because ShowArrow reads
        /// both. Without the callback, a binding to ShowArrow would keep its first value, since
        /// ShowArrow is computed and raises no change of its own.
        /// </summary>
        public static readonly BindableProperty IndicateNavigationProperty = BindableProperty.Create(nameof(IndicateNavigation), typeof(bool), typeof(CardBase), false, propertyChanged: OnNavigationChanged);

        public static readonly BindableProperty IsNavigatingProperty = BindableProperty.Create(nameof(IsNavigating), typeof(bool), typeof(CardBase), false, propertyChanged: OnNavigationChanged);

        public CardBase()
        {
            // Clears the Grid's padding and both spacings, so children in adjacent rows or columns
            // touch unless they set their own margins.
            Padding = 0;
            RowSpacing = 0;
            ColumnSpacing = 0;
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

        public Color CardColor
        {
            get => (Color)GetValue(CardColorProperty);
            set => SetValue(CardColorProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public TextAlignment TextAlignment
        {
            get => (TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        public FontIconViewModel Icon
        {
            get => (FontIconViewModel)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Shows an arrow telling that a tap opens another page.
        /// </summary>
        public bool IndicateNavigation
        {
            get => (bool)GetValue(IndicateNavigationProperty);
            set => SetValue(IndicateNavigationProperty, value);
        }

        /// <summary>
        /// Shows a spinner in place of the arrow while that page opens.
        /// </summary>
        public bool IsNavigating
        {
            get => (bool)GetValue(IsNavigatingProperty);
            set => SetValue(IsNavigatingProperty, value);
        }

        /// <summary>
        /// For example, IndicateNavigation true with IsNavigating false gives true, so the arrow
        /// shows. Once IsNavigating turns true this gives false, and the spinner takes the arrow's
        /// place.
        /// </summary>
        public bool ShowArrow => IndicateNavigation && !IsNavigating;

        /// <summary>
        /// Xamarin.Forms calls this only when the stored value actually changes. It raises
        /// PropertyChanged for ShowArrow on the card itself.
        /// </summary>
        static void OnNavigationChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CardBase)bindable).OnPropertyChanged(nameof(ShowArrow));
        }
    }
}
