/*
 * Turns the device locale's language tag into a .NET culture, falling back to en-US when .NET does
 * not know the tag. It also sets a chosen culture for both formatting and resource lookup on the
 * calling thread.
 */
using System.Globalization;
using System.Threading;
using LorviTix;

namespace LorviTixApp.Droid
{
    /// <summary>
    /// The device's language, as a .NET culture.
    /// </summary>
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            try
            {
                return new CultureInfo(Java.Util.Locale.Default.ToLanguageTag());
            }
            catch (CultureNotFoundException)
            {
                return new CultureInfo("en-US");
            }
        }

        public void SetLocale(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
