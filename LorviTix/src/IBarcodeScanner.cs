/*
 * Async scan contract that takes two text arguments and yields a string.
 */
using System.Threading.Tasks;

namespace LorviTix
{
    public interface IBarcodeScanner
    {
        Task<string> ScanAsync(string topText, string bottomText);
    }
}
