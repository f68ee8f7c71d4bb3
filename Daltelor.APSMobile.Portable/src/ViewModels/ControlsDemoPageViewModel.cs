/*
 * Empty page view model whose behaviour comes entirely from PageViewModelBase; its constructor
 * adds nothing.
 */
using Daltelor.MCore.ViewModels;
using Daltelor.MCore.Helpers;
using MonkeyCache.FileStore;
using Daltelor.JALDARA.APIModels.OutputModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ControlsDemoPageViewModel : PageViewModelBase
    {
        public ControlsDemoPageViewModel()
        {

        }

    }
}
