using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;

namespace LorviTix.Droid
{
    /// <summary>
    /// Saves an image into a folder of the device and tells the media scanner about it, so the
    /// gallery lists it.
    /// </summary>
    public abstract class SaveImageToDevice
    {
        private readonly Context _context;
        private readonly string _folder;

        protected SaveImageToDevice(Context context, string folder)
        {
            _context = context;
            _folder = folder;
        }

        protected abstract Intent GetMediaScanIntent(string newFilepath);

        public async Task SaveImageAsync(string fileName, string imageUrl)
        {
            using (var client = new HttpClient())
                await SaveImageAsync(fileName, await client.GetByteArrayAsync(imageUrl));
        }

        public async Task SaveImageAsync(string fileName, byte[] imageData)
        {
            Directory.CreateDirectory(_folder);
            var path = Path.Combine(_folder, Path.GetFileName(fileName));
            await File.WriteAllBytesAsync(path, imageData);
            _context.SendBroadcast(GetMediaScanIntent(path));
        }
    }
}
