using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorviTix.UI
{
    /// <summary>
    /// Shows a text in parentheses.
    /// </summary>
    public class ParenthesisStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertString(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// For example "Full" gives "(Full)"; a blank text stays as it is.
        /// </summary>
        public static string ConvertString(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? text : $"({text})";
        }
    }
}
