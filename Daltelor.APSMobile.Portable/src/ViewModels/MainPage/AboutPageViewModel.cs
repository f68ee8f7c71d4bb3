/*
 * Supports the About page: it shows the app version from Xamarin.Essentials VersionTracking and
 * offers a command that dials a fixed number through PhoneHelper. The command is created in the
 * constructor.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.MCore.ViewModels;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels.MainPage
{
    public class AboutPageViewModel : PageViewModelBase
    {
        public ICommand CallGalrelioCommand { get; private set; }
        public string VersionNumber
        {
            // The version is read from VersionTracking on every get, not cached.
            get { return VersionTracking.CurrentVersion; }
        }

        public AboutPageViewModel()
        {
            InitCommands();
        }

        private void InitCommands()
        {
            CallGalrelioCommand = new Command(OnCallGalrelioCommand);
        }

        private void OnCallGalrelioCommand()
        {
            PhoneHelper.DialNumber("+60120000000");
        }

    }
}
