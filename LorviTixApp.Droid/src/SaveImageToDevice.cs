/*
 * Binds the shared image saver to the public Pictures folder and supplies the intent that asks the
 * media scanner to index a saved file.
 */
using Android.Content;
using Android.OS;
using Java.IO;
using System;

namespace LorviTixApp.Droid
{
    class SaveImageToDevice : LorviTix.Droid.SaveImageToDevice, LorviTix.ISaveImageToDevice
    {
        public SaveImageToDevice() : base(Android.App.Application.Context, Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures)
                .ToString())
        {
        }

        protected override Intent GetMediaScanIntent(string newFilepath)
        {
            var mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);

            // A file URI built from the new path points the scanner at that single file.
            mediaScanIntent.SetData(Android.Net.Uri.FromFile(new File(newFilepath)));

            return mediaScanIntent;
        }
    }
}
