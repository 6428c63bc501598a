/*
 * Culture contract: read the current CultureInfo or set a new one.
 */
using System.Globalization;

namespace LorviTix
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
