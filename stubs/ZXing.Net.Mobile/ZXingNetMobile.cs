// Replacement for ZXing.Net.Mobile and its Forms view (not served): the barcode view encodes its value
// for real with the served ZXing.Net, and the camera scanner returns the code that the driver scans.
using System;
using System.IO;
using System.Threading.Tasks;
using Headless;
using Xamarin.Forms;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Net.Mobile.Forms
{
    /// <summary>
    /// Bitmap has no counterpart in the library view: it holds the encoded image as BMP bytes so
    /// tests can decode what was drawn. Redraw runs on any of the three properties changing, and
    /// while BarcodeValue is null or empty it leaves the last image in place.
    /// </summary>
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE, propertyChanged: Redraw);

        public static readonly BindableProperty BarcodeOptionsProperty = BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null, propertyChanged: Redraw);

        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null, propertyChanged: Redraw);

        public BarcodeFormat BarcodeFormat
        {
            get => (BarcodeFormat)GetValue(BarcodeFormatProperty);
            set => SetValue(BarcodeFormatProperty, value);
        }

        public EncodingOptions BarcodeOptions
        {
            get => (EncodingOptions)GetValue(BarcodeOptionsProperty);
            set => SetValue(BarcodeOptionsProperty, value);
        }

        public string BarcodeValue
        {
            get => (string)GetValue(BarcodeValueProperty);
            set => SetValue(BarcodeValueProperty, value);
        }

        /// <summary>The encoded image, as a bitmap file.</summary>
        public byte[] Bitmap { get; private set; }

        static void Redraw(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ZXingBarcodeImageView)bindable;
            if (string.IsNullOrEmpty(view.BarcodeValue))
                return;
            var writer = new BarcodeWriterPixelData { Format = view.BarcodeFormat, Options = view.BarcodeOptions ?? new EncodingOptions { Width = 260, Height = 260 } };
            var bitmap = ToBitmap(writer.Write(view.BarcodeValue));
            view.Bitmap = bitmap;
            view.Source = ImageSource.FromStream(() => new MemoryStream(bitmap));
        }

        /// <summary>A 32-bit bottom-up BMP file of the BGRA pixels.</summary>
        static byte[] ToBitmap(PixelData pixels)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            var size = pixels.Width * pixels.Height * 4;
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(54 + size);
            writer.Write(0);
            writer.Write(54);
            writer.Write(40);
            writer.Write(pixels.Width);
            writer.Write(pixels.Height);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write(0);
            writer.Write(size);
            writer.Write(2835);
            writer.Write(2835);
            writer.Write(0);
            writer.Write(0);
            for (var row = pixels.Height - 1; row >= 0; row--)
                writer.Write(pixels.Pixels, row * pixels.Width * 4, pixels.Width * 4);
            return stream.ToArray();
        }
    }
}

namespace ZXing.Mobile
{
    /// <summary>
    /// Scan reports every code as QR_CODE with no raw bytes or result points, whatever text was
    /// queued, while the library reports what the camera actually read; an empty Driver.Scans queue
    /// stands for the user cancelling.
    /// </summary>
    public class MobileBarcodeScanner
    {
        public string TopText { get; set; }

        public string BottomText { get; set; }

        /// <summary>The code the camera reads is the next one the driver scans; none means the user cancelled.</summary>
        public Task<Result> Scan()
        {
            Driver.Show($"[camera] scanning: {TopText} {BottomText}".TrimEnd());
            if (!Driver.Scans.TryDequeue(out var code))
            {
                Driver.Show("[camera] cancelled");
                return Task.FromResult<Result>(null);
            }
            Driver.Show($"[camera] read {code}");
            return Task.FromResult(new Result(code, null, null, BarcodeFormat.QR_CODE));
        }
    }
}
