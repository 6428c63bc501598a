using System;
using Android.Graphics;
using LorviTix;

namespace LorviTixApp.Droid
{
    /// <summary>
    /// An image's width and height, read without decoding its pixels.
    /// </summary>
    public class ImageInfo : IImageInfo
    {
        public Tuple<int, int> GetImageWidthAndHeight(byte[] image)
        {
            var options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeByteArray(image, 0, image.Length, options);
            return new Tuple<int, int>(options.OutWidth, options.OutHeight);
        }
    }
}
