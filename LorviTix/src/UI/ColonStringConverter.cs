using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorviTix.UI
{
    /// <summary>
    /// Shows a text as a label, followed by a colon.
    /// </summary>
    public class ColonStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value as string) ? value : $"{value}:";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
