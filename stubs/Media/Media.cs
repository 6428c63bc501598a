// Replacement for Plugin.Media (not served): the photo picked from the gallery or taken with the
// camera is the image file that the driver names; none named means the user cancelled.
using System.IO;
using System.Threading.Tasks;
using Headless;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight
    }

    public enum CameraDevice
    {
        Rear,
        Front
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int? MaxWidthHeight { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public bool RotateImage { get; set; } = true;

        public bool SaveMetaData { get; set; } = true;
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public bool SaveToAlbum { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public int? MaxWidthHeight { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public CameraDevice DefaultCamera { get; set; }

        public bool RotateImage { get; set; } = true;

        public bool? AllowCropping { get; set; }

        public bool SaveMetaData { get; set; } = true;
    }

    public class MediaFile : System.IDisposable
    {
        readonly byte[] _image;

        public MediaFile(string path)
        {
            Path = path;
            _image = File.ReadAllBytes(path);
        }

        public string Path { get; }

        public Stream GetStreamWithImageRotatedForExternalStorage() => new MemoryStream(_image, false);

        /// <summary>The image was read into memory when the file was picked: no handle is left open.</summary>
        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new DeviceMedia();
    }

    class DeviceMedia : IMedia
    {
        /// <summary>
        /// Always true here, where Plugin.Media checks what the device offers.
        /// </summary>
        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        /// <summary>
        /// The options are ignored, so the file comes back unscaled and uncompressed, where
        /// Plugin.Media resizes it by PhotoSize and compresses it with CompressionQuality.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(Next("picked"));

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Next($"taken with the {options.DefaultCamera} camera"));

        static MediaFile Next(string how)
        {
            if (!Driver.Photos.TryDequeue(out var path))
            {
                Driver.Show($"[photo] none {how}: cancelled");
                return null;
            }
            Driver.Show($"[photo] {path} {how}");
            return new MediaFile(path);
        }
    }
}
