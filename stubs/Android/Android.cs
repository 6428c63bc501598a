// Stand-in for the Android API (Mono.Android) that the app's Android part calls: plain objects that
// print what the app asks of the device.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public class Context
    {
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

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public override string ToString() => $"{Action} {Data}";
    }
}

namespace Android.App
{
    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; } = new Application();
    }

    public class Activity : Android.Content.Context
    {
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
