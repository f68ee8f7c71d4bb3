/*
 * Maps the busy overlay and its timed messages onto the phone's text screen. Show sets a busy
 * line, Dismiss clears it by passing null, and every other call becomes a toast. While
 * Phone.Current is null, each call does nothing.
 */
using System.Threading.Tasks;
using Daltelor.MCore.Enumerations.HUD;
using Daltelor.MCore.Interfaces;
using PhoneHost;
using Xamarin.Forms;

namespace Start
{
    /// <summary>
    /// The busy overlay shows as a line of its own on the phone's screen; timed messages show as
    /// toasts.
    /// </summary>
    public class HUDService : IHUDService
    {
        public void Show(string status = null, double progress = -1, MaskType maskType = MaskType.Black, object cancelCallback = null)
        {
            var text = status ?? "Loading";
            // Example: status "Saving" with progress 40 gives "Saving (40%)". The default of -1
            // leaves the percentage off, and a null status reads "Loading".
            if (progress >= 0)
                text += $" ({progress}%)";
            Phone.Current?.SetBusy(text);
        }

        public void Dismiss() => Phone.Current?.SetBusy(null);

        public void ShowToast(string status, bool centered, double timeoutMs) => Phone.Current?.Toast(status);

        public void ShowSuccessWithStatus(string status, double timeoutMs) => Phone.Current?.Toast(status);

        public void ShowErrorWithStatus(string status, double timeoutMs) => Phone.Current?.Toast(status);

        public Task ShowImage(ImageSource image, string status, double timeoutMs)
        {
            Phone.Current?.Toast(status);
            return Task.CompletedTask;
        }
    }
}
