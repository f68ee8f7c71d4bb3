using System.Threading.Tasks;
using Daltelor.MCore.Enumerations.HUD;
using Xamarin.Forms;

namespace Daltelor.MCore.Interfaces
{
    /// <summary>
    /// The busy overlay and its status messages; each platform registers its own.
    /// </summary>
    public interface IHUDService
    {
        void Show(string status = null, double progress = -1, MaskType maskType = MaskType.Black, object cancelCallback = null);
        void Dismiss();
        void ShowToast(string status, bool centered, double timeoutMs);
        void ShowSuccessWithStatus(string status, double timeoutMs);
        void ShowErrorWithStatus(string status, double timeoutMs);
        Task ShowImage(ImageSource image, string status, double timeoutMs);
    }
}
