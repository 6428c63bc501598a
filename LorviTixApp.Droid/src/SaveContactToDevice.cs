/*
 * Adapts the shared contact saver to the app's interface, using the application context.
 */
namespace LorviTixApp.Droid
{
    class SaveContactToDevice : LorviTix.Droid.SaveContactToDevice, LorviTix.ISaveContactToDevice
    {
        public SaveContactToDevice() : base(Android.App.Application.Context)
        {
        }
    }
}
