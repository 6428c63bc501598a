using System.Threading.Tasks;
using LorviTix;
using ZXing.Mobile;

namespace LorviTixApp.Droid
{
    /// <summary>
    /// Reads a code with the camera; null when the user cancels.
    /// </summary>
    public class BarcodeScanner : IBarcodeScanner
    {
        public async Task<string> ScanAsync(string topText, string bottomText)
        {
            var scanner = new MobileBarcodeScanner { TopText = topText, BottomText = bottomText };
            var result = await scanner.Scan();
            return result?.Text;
        }
    }
}
