// Stand-in for the Android API (Mono.Android) that the app's Android part calls: plain objects that
// print what the app asks of the device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Content
{
    public class Context
    {
        /// <summary>
        /// In this stub a broadcast is only printed and reaches no receiver, unlike Android, which
        /// delivers it to the receivers registered for it.
        /// </summary>
        public void SendBroadcast(Intent intent) => Headless.Driver.Show($"[broadcast] {intent}");

        /// <summary>
        /// In this stub the intent is only printed. Android would start an activity that handles
        /// it, or throw ActivityNotFoundException when none does.
        /// </summary>
        public void StartActivity(Intent intent) => Headless.Driver.Show($"[activity] {intent}");
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class Intent
    {
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; private set; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public SortedDictionary<string, string> Extras { get; } = new SortedDictionary<string, string>();

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }

        public override string ToString() => $"{Action} {Data}{Type} {string.Join(", ", Extras.Select(p => $"{p.Key}={p.Value}"))}".TrimEnd();
    }
}

namespace Android.App
{
    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; } = new Application();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        /// <summary>The phone's screen: 1080 by 1920 pixels at three pixels per unit.</summary>
        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        internal void Create(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Environment
    {
        public static string DirectoryPictures => "Pictures";

        /// <summary>The phone's shared storage is a folder under the stand-in's data folder.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(System.IO.Path.Combine(Headless.Phone.DataFolder, "storage", type));
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string _uri;

        Uri(string uri)
        {
            _uri = uri;
        }

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file);

        public override string ToString() => _uri;
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Java.IO
{
    public class File
    {
        readonly string _path;

        public File(string path)
        {
            _path = path;
        }

        public override string ToString() => _path;
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { WidthPixels = 1080, Density = 3 };
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }

        public float Density { get; set; }
    }
}

namespace Android.Provider
{
    public static class ContactsContract
    {
        public static class Intents
        {
            public static class Insert
            {
                public const string Action = "android.intent.action.INSERT";
                public const string Name = "name";
                public const string JobTitle = "job_title";
                public const string Company = "company";
                public const string Email = "email";
                public const string Phone = "phone";
                public const string Notes = "notes";
            }
        }

        public static class RawContacts
        {
            public const string ContentType = "vnd.android.cursor.dir/raw_contact";
        }
    }
}

namespace Android.Graphics
{
    /// <summary>Reads an image's size from its header (PNG, JPEG, GIF or BMP), as bounds-only decoding does.</summary>
    public static class BitmapFactory
    {
        public class Options
        {
            public bool InJustDecodeBounds { get; set; }

            public int OutWidth { get; set; }

            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options options)
        {
            var image = new ReadOnlySpan<byte>(data, offset, length);
            int width = -1, height = -1;
            if (image.Length > 24 && image[0] == 0x89 && image[1] == (byte)'P')
            {
                width = BigEndian(image, 16, 4);
                height = BigEndian(image, 20, 4);
            }
            else if (image.Length > 10 && image[0] == (byte)'G' && image[1] == (byte)'I')
            {
                width = image[6] | image[7] << 8;
                height = image[8] | image[9] << 8;
            }
            else if (image.Length > 26 && image[0] == (byte)'B' && image[1] == (byte)'M')
            {
                width = BitConverter.ToInt32(image.Slice(18, 4));
                height = Math.Abs(BitConverter.ToInt32(image.Slice(22, 4)));
            }
            else if (image.Length > 4 && image[0] == 0xFF && image[1] == 0xD8)
            {
                for (var i = 2; i + 9 < image.Length; i += 2 + BigEndian(image, i + 2, 2))
                {
                    var marker = image[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = BigEndian(image, i + 5, 2);
                        width = BigEndian(image, i + 7, 2);
                        break;
                    }
                }
            }
            options.OutWidth = width;
            options.OutHeight = height;
            // This stub always returns null and ignores InJustDecodeBounds. Android returns null
            // only for bounds-only decoding or a failed decode, and otherwise returns the decoded
            // bitmap.
            return null;
        }

        static int BigEndian(ReadOnlySpan<byte> data, int offset, int count)
        {
            var value = 0;
            for (var i = 0; i < count; i++)
                value = value << 8 | data[offset + i];
            return value;
        }
    }

    public class Bitmap
    {
    }
}

namespace Java.Util
{
    public class Locale
    {
        readonly string _tag;

        Locale(string tag)
        {
            _tag = tag;
        }

        /// <summary>The phone's language: the host's, or US English when it has none.</summary>
        public static Locale Default => new Locale(string.IsNullOrEmpty(System.Globalization.CultureInfo.CurrentCulture.Name) ? "en-US" : System.Globalization.CultureInfo.CurrentCulture.Name);

        public string ToLanguageTag() => _tag;
    }
}
