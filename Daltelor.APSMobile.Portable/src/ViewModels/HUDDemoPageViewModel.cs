/*
 * Page view model with no members of its own, so everything its page binds to comes from
 * PageViewModelBase.
 */
using Daltelor.MCore.ViewModels;
using Daltelor.MCore.Helpers;
using MonkeyCache.FileStore;
using Daltelor.JALDARA.APIModels.InputModels;
using Xamarin.Forms;
using Daltelor.MCore.Helpers.Enumerations;
using Daltelor.JALDARA.APIModels.OutputModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class HUDDemoPageViewModel : PageViewModelBase
    {
        public HUDDemoPageViewModel()
        {

        }

    }
}
