using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorviTix.UI
{
    /// <summary>
    /// The day and month, named in the app's language.
    /// </summary>
    public class DateLanguageDisplayConverter : IValueConverter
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
        /// For example "March 7" in English.
        /// </summary>
        public static string ConvertString(DateTime dateTime)
        {
            return dateTime.ToString("M", Localizer.Instance?.CurrentCulture ?? CultureInfo.CurrentCulture);
        }
    }
}
