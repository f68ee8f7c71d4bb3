/*
 * View model for the home page, adding nothing to its base.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class HomePageViewModel : PageViewModelBase
    {
    }
}
