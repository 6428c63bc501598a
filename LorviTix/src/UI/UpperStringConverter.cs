/*
 * Upper-cases a bound string using the localizer's current culture, or the binding's culture when
 * there is none. Non-strings give null. Bindings must be one-way, because ConvertBack throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorviTix.UI
{
    /// <summary>
    /// Shows a text in capitals.
    /// </summary>
    public class UpperStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string)?.ToUpper(Localizer.Instance?.CurrentCulture ?? culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
