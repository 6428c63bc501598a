/*
 * The Android launch activity. It starts Xamarin.Forms, registers the Android versions of the
 * app's services with DependencyService, records the screen width, and loads the shared App.
 * Registration comes before LoadApplication, so the services are already available when the app
 * starts.
 */
using Android.App;
using Android.OS;
using LorviTix;
using Plugin.Toasts;
using Xamarin.Forms;

namespace LorviTixApp.Droid
{
    [Activity(Label = "LorviTix", MainLauncher = true)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);

            DependencyService.Register<ILocalize, Localize>();
            DependencyService.Register<IImageInfo, ImageInfo>();
            DependencyService.Register<IBarcodeScanner, BarcodeScanner>();
            DependencyService.Register<IToastNotificator, ToastNotification>();
            DependencyService.Register<ISaveImageToDevice, SaveImageToDevice>();
            DependencyService.Register<ISaveContactToDevice, SaveContactToDevice>();

            // Pixels divided by density gives the width in device-independent units: 1080 pixels
            // at density 3 gives 360.
            App.ScreenWidth = Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density;
            LoadApplication(new App());
        }
    }
}
