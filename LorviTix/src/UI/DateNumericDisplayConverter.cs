using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorviTix.UI
{
    /// <summary>
    /// The date in numbers, as the app's language writes it.
    /// </summary>
    public class DateNumericDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime dateTime ? ConvertString(dateTime) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// For example "3/7/2024" in English.
        /// </summary>
        public static string ConvertString(DateTime dateTime)
        {
            return dateTime.ToString("d", Localizer.Instance?.CurrentCulture ?? CultureInfo.CurrentCulture);
        }
    }
}
