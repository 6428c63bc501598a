using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorviTix.UI
{
    /// <summary>
    /// The time of day, as the app's language writes it.
    /// </summary>
    public class TimeDisplayConverter : IValueConverter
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
        /// For example "2:05 PM" in English.
        /// </summary>
        public static string ConvertString(DateTime dateTime)
        {
            return dateTime.ToString("t", Localizer.Instance?.CurrentCulture ?? CultureInfo.CurrentCulture);
        }
    }
}
