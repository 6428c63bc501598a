// Stand-in for Xamarin.Forms' Android platform: Forms.Init installs headless platform services on
// the phone stand-in, and LoadApplication starts the app and shows its main page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Headless;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static readonly object Subscriber = new object();

        /// <summary>
        /// Both arguments are ignored in this stub, while Xamarin.Forms keeps the activity as the
        /// context its Android renderers and services use.
        /// </summary>
        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResources>();
            DependencyService.Register<IDeserializer, HeadlessProperties>();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, alert) => Phone.Alert(alert));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, sheet) => Phone.ActionSheet(sheet));
        }
    }

    class HeadlessPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Phone.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here, while Xamarin.Forms on Android reads the theme from the device's
        /// night-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Phone.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => Phone.StartTimer(interval, callback);

        public Ticker CreateTicker() => new HeadlessTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        /// <summary>
        /// targetElementType and useOldSizes are ignored here, so a named size gives the same
        /// number for every element, while the Android sizes of Xamarin.Forms can differ by both.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 14;
                case NamedSize.Large: return 18;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new System.Net.Http.HttpClient();
            return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new HeadlessStorageFile();

        /// <summary>
        /// Only prints the address, where Xamarin.Forms on Android starts an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Driver.Show($"[open] {uri}");

        public void QuitApplication() => Driver.Show("[quit]");

        /// <summary>
        /// Every view measures 0 by 0 in this stub, unlike Xamarin.Forms, which measures the view's
        /// native control against the constraints.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    /// <summary>The app's own store (images loaded from the web are cached there): a folder in the phone's data folder.</summary>
    class HeadlessStorageFile : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(Phone.DataFolder, "store", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>Animation frames run on the main loop, one every 16 ms while any animation runs.</summary>
    class HeadlessTicker : Ticker
    {
        bool _enabled;

        protected override void EnableTimer()
        {
            _enabled = true;
            Phone.StartTimer(TimeSpan.FromMilliseconds(16), () => { if (_enabled) SendSignals(); return _enabled; });
        }

        protected override void DisableTimer() => _enabled = false;
    }

    class HeadlessDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed sizes whatever the rotation, unlike Xamarin.Forms on Android, which reads them
        /// from the display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    class HeadlessSystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary here, so the Device.Styles keys find nothing, while Xamarin.Forms on
        /// Android fills it with its platform text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties are kept as JSON in a file in the phone's data folder.</summary>
    class HeadlessProperties : IDeserializer
    {
        static string FileName => Path.Combine(Phone.DataFolder, "properties.json");

        /// <summary>
        /// Every value comes back as a string, so a saved 3 is read as "3", while the deserializer
        /// of Xamarin.Forms returns each value with its type.
        /// </summary>
        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(FileName))
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FileName)))
                    properties[pair.Key] = pair.Value.ValueKind == JsonValueKind.String ? pair.Value.GetString() : pair.Value.ToString();
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(Phone.DataFolder);
            File.WriteAllText(FileName, JsonSerializer.Serialize(properties));
            return Task.CompletedTask;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// Starts the app at once, while in Xamarin.Forms the start comes when the activity starts.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            application.SendStart();
            Phone.UpdateScreen();
        }
    }
}
