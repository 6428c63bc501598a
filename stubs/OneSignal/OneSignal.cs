// Replacement for Com.OneSignal (not served): the push service keeps the tags this device is
// segmented by, and prints them on every change.
using System.Collections.Generic;
using System.Linq;
using Headless;

namespace Com.OneSignal
{
    /// <summary>
    /// Sent tags overwrite same keys in one key-sorted in-memory map, and the whole map prints
    /// after each call; unlike OneSignal, nothing reaches a server.
    /// </summary>
    public interface IOneSignal
    {
        void SendTags(IDictionary<string, string> tags);
        void DeleteTags(IList<string> keys);
    }

    public static class OneSignal
    {
        public static IOneSignal Current { get; } = new PushService();
    }

    class PushService : IOneSignal
    {
        readonly SortedDictionary<string, string> _tags = new SortedDictionary<string, string>();

        public void SendTags(IDictionary<string, string> tags)
        {
            lock (_tags)
            {
                foreach (var tag in tags)
                    _tags[tag.Key] = tag.Value;
                Print();
            }
        }

        public void DeleteTags(IList<string> keys)
        {
            lock (_tags)
            {
                foreach (var key in keys)
                    _tags.Remove(key);
                Print();
            }
        }

        void Print() => Driver.Show($"[push tags] {string.Join(", ", _tags.Select(t => $"{t.Key}={t.Value}"))}");
    }
}
