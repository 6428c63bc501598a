/*
 * Saves an image under a file name, given either by a URL or as raw bytes.
 */
namespace LorviTix
{
    public interface ISaveImageToDevice
    {
        System.Threading.Tasks.Task SaveImageAsync(string fileName, string imageUrl);
        System.Threading.Tasks.Task SaveImageAsync(string fileName, byte[] imageData);
    }
}
