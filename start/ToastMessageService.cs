using Daltelor.MCore.Interfaces;
using PhoneHost;

namespace Start
{
    /// <summary>
    /// Toasts show as a line of their own on the phone's screen.
    /// </summary>
    public class ToastMessageService : IToastMessageService
    {
        public void LongAlert(string message) => Phone.Current?.Toast(message);

        public void ShortAlert(string message) => Phone.Current?.Toast(message);
    }
}
