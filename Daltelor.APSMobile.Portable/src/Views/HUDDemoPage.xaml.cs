/*
 * Demonstrates each kind of heads-up indicator offered by the platform IHUDService, one button
 * handler per kind. Each handler resolves the service afresh through DependencyService, so the
 * handlers share no state. The timed demos show an indicator, then block a thread-pool thread with
 * Thread.Sleep and call Dismiss from that thread. This keeps the UI thread free while they wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Enumerations.HUD;
using Daltelor.MCore.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HUDDemoPage : ContentPage
    {
        public HUDDemoPage()
        {
            InitializeComponent();
        }

        private async void Loading_Clicked(System.Object sender, System.EventArgs e)
        {
            var hud = DependencyService.Get<IHUDService>();
            hud.Show(maskType: MaskType.Clear);
            // Task.Run moves the blocking two-second sleep off the UI thread, and awaiting it lets
            // the async void handler return immediately.
            await Task.Run(() =>
            {
                Thread.Sleep(2000);
                hud.Dismiss();
            });
        }

        private async void WithMessage_Clicked(System.Object sender, System.EventArgs e)
        {
            var hud = DependencyService.Get<IHUDService>();
            hud.Show("Your message here", maskType: MaskType.Clear);

            await Task.Run(() =>
            {
                Thread.Sleep(2000);
                hud.Dismiss();
            });
        }

        private async void StepProgress_Clicked(System.Object sender, System.EventArgs e)
        {
            var hud = DependencyService.Get<IHUDService>();
            // The number after the text is the progress value, starting at 0.
            hud.Show("Loading... 0", 0, maskType: MaskType.Clear);
            // The Show calls that follow pass rising values (10, 30, 40, 55, 70, 90, 100). The
            // pauses add up to 5×500 + 800 + 1000 + 500 = 4800 ms before Dismiss.
            await Task.Run(() =>
            {
                Thread.Sleep(500);
                hud.Show("Loading... 10%", 10, maskType: MaskType.Clear);
                Thread.Sleep(500);
                hud.Show("Loading... 30%", 30, maskType: MaskType.Clear);
                Thread.Sleep(500);
                hud.Show("Loading... 40%", 40, maskType: MaskType.Clear);
                Thread.Sleep(500);
                hud.Show("Loading... 55%", 55, maskType: MaskType.Clear);
                Thread.Sleep(500);
                hud.Show("Loading... 70%", 70, maskType: MaskType.Clear);
                Thread.Sleep(800);
                hud.Show("Loading... 90%", 90, maskType: MaskType.Clear);
                Thread.Sleep(1000);
                hud.Show("Loading... 100%", 100, maskType: MaskType.Clear);
                Thread.Sleep(500);
                hud.Dismiss();
            });
        }

        private void Error_Clicked(System.Object sender, System.EventArgs e)
        {
            // This call is not awaited and nothing dismisses it afterwards, so the 1000d argument
            // is the only timing given.
            DependencyService.Get<IHUDService>().ShowErrorWithStatus("Error", 1000d);
        }

        private void Success_Clicked(System.Object sender, System.EventArgs e)
        {
            DependencyService.Get<IHUDService>().ShowSuccessWithStatus("Success", 1000d);
        }

        private async void Image_Clicked(System.Object sender, System.EventArgs e)
        {
            // ShowImage returns an awaitable, so this handler is async and awaits it.
            await DependencyService.Get<IHUDService>().ShowImage(ImageSource.FromFile("icon.png"), "With Image", 1000d);
        }

        private void Toast_Clicked(System.Object sender, System.EventArgs e)
        {
            DependencyService.Get<IHUDService>().ShowToast("Toast", false, 1000d);
        }

        private void Dismiss_Clicked(System.Object sender, System.EventArgs e)
        {
            // Pressing this during a timed demo does not stop that demo's task, which still calls
            // Show and Dismiss when its sleeps end.
            DependencyService.Get<IHUDService>().Dismiss();
        }
    }
}
