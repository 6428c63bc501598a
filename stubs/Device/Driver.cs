// Stand-in for the person who holds the phone: every device stand-in prints here what it shows, and
// takes from here the input that person gives (a button answered, a photo picked, a code scanned).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace Headless
{
    public static class Driver
    {
        /// <summary>What the phone shows is printed here.</summary>
        public static TextWriter Out { get; set; } = Console.Out;

        /// <summary>Everything shown so far, line by line.</summary>
        public static List<string> Shown { get; } = new List<string>();

        /// <summary>Button texts for the next alerts and action sheets; none left means cancel.</summary>
        public static ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();

        /// <summary>Image files for the next photos picked or taken; none left means the user cancelled.</summary>
        public static ConcurrentQueue<string> Photos { get; } = new ConcurrentQueue<string>();

        /// <summary>Codes the camera reads at the next scans; none left means the user cancelled.</summary>
        public static ConcurrentQueue<string> Scans { get; } = new ConcurrentQueue<string>();

        /// <summary>Permissions (Camera, StorageWrite, CalendarWrite, ...) the user refuses; all others are granted.</summary>
        public static HashSet<string> DeniedPermissions { get; } = new HashSet<string>();

        /// <summary>Set to click the next notification shown.</summary>
        public static bool ClickNextNotification { get; set; }

        public static void Show(string line)
        {
            lock (Shown)
                Shown.Add(line);
            Out?.WriteLine(line);
        }

    }
}
