// Replacement for Microsoft.AppCenter (not served): analytics events are printed, never thrown.
using System.Collections.Generic;
using Headless;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) => Driver.Show($"[analytics] {name}");
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>The app only imports this namespace; nothing of it is called.</summary>
    public static class Crashes
    {
    }
}
