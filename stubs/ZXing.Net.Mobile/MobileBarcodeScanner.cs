// Stand-in written for this project for ZXing.Net.Mobile (MobileBarcodeScanner): there is no camera to scan with, so a scan ends with no result, as when the user cancels; not the vendor's code.
using System.Threading.Tasks;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public Task<Result> Scan()
        {
            return Task.FromResult<Result>(null);
        }
    }
}
