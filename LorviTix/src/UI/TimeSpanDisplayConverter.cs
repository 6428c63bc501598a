/*
 * Formats a start time plus a duration in minutes as display text for Xamarin.Forms bindings.
 * Convert reads both values from an IDateTimeSpanViewModel, and ConvertString formats each end of
 * the range with TimeDisplayConverter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace LorviTix.UI {
	public class TimeSpanDisplayConverter : IValueConverter {

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			try {
				IDateTimeSpanViewModel model = value as IDateTimeSpanViewModel;
				if (model == null) return string.Empty;
				return ConvertString(model.DateTime, model.Duration);
			} catch (Exception) {
				// unexpected exception...
			}
			return string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotImplementedException();
		}

		public static string ConvertString(DateTime dateTime, int duration) {
			string startTime = TimeDisplayConverter.ConvertString(dateTime);
			if (duration <= 0) {
				return startTime ?? "";
			}

			// The duration is in minutes, so a 9:00 start with a duration of 90 passes 10:30 as
			// the end time, and the two times are joined by an en dash.
			string endTime = TimeDisplayConverter.ConvertString(dateTime + new TimeSpan(0, duration, 0));
			return startTime + "–" + endTime;
		}
	}
}
