/*
 * Adds a bindable sub-text to the card base: the text itself, whether it shows, and its font size.
 * The defaults are null, hidden and 12. Each CLR property reads and writes through GetValue and
 * SetValue, so XAML values, bindings and code all share one bindable store and raise change
 * notices.
 */
using Xamarin.Forms;

namespace LorviTix.UI
{
    /// <summary>
    /// A card with a second, smaller text under its text.
    /// </summary>
    public class StackCardBase : CardBase
    {
        public static readonly BindableProperty SubTextProperty = BindableProperty.Create(nameof(SubText), typeof(string), typeof(StackCardBase), default(string));

        public static readonly BindableProperty ShowSubTextProperty = BindableProperty.Create(nameof(ShowSubText), typeof(bool), typeof(StackCardBase), false);

        public static readonly BindableProperty SubTextSizeProperty = BindableProperty.Create(nameof(SubTextSize), typeof(double), typeof(StackCardBase), 12d);

        public string SubText
        {
            get => (string)GetValue(SubTextProperty);
            set => SetValue(SubTextProperty, value);
        }

        public bool ShowSubText
        {
            get => (bool)GetValue(ShowSubTextProperty);
            set => SetValue(ShowSubTextProperty, value);
        }

        public double SubTextSize
        {
            get => (double)GetValue(SubTextSizeProperty);
            set => SetValue(SubTextSizeProperty, value);
        }
    }
}
