// Stand-in for Rg.Plugins.Popup (PopupNavigation): keeps the stack of open popups; the phone stand-in
// (stubs/PhoneHost) watches StackChanged to show them and send Appearing/Disappearing; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        // Raised after each push or pop.
        event EventHandler StackChanged;

        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static Contracts.IPopupNavigation Instance { get; } = new PopupStackNavigation();

        class PopupStackNavigation : Contracts.IPopupNavigation
        {
            readonly List<PopupPage> _stack = new List<PopupPage>();

            public event EventHandler StackChanged;

            public IReadOnlyList<PopupPage> PopupStack => _stack.AsReadOnly();

            public Task PushAsync(PopupPage page, bool animate = true) => OnMainThread(() =>
            {
                if (_stack.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                // Parent is the app, so the popup's StaticResource/DynamicResource lookups reach App's resources.
                page.Parent = Application.Current;
                _stack.Add(page);
                StackChanged?.Invoke(this, EventArgs.Empty);
                page.SendAppearingAnimationEnd();
            });

            public Task PopAsync(bool animate = true) => OnMainThread(() =>
            {
                if (_stack.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                _stack.RemoveAt(_stack.Count - 1);
                StackChanged?.Invoke(this, EventArgs.Empty);
            });

            public Task PopAllAsync(bool animate = true) => OnMainThread(() =>
            {
                if (_stack.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                _stack.Clear();
                StackChanged?.Invoke(this, EventArgs.Empty);
            });

            // Popups change on the main thread: at once when called there, else queued to it.
            static Task OnMainThread(Action change)
            {
                if (Device.IsInvokeRequired)
                    return Device.InvokeOnMainThreadAsync(change);
                change();
                return Task.CompletedTask;
            }
        }
    }
}
