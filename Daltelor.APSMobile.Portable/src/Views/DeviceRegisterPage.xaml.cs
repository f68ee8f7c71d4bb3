/*
 * Xamarin.Forms page whose code-behind asks its view model to load data the first time the page
 * appears.
 */
using Daltelor.APSMobile.Portable.Models;
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Daltelor.MCore.Interfaces;
using Daltelor.Core.APIModels;
using Daltelor.MCore.ViewModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Services;
using Daltelor.MCore.Controls;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DeviceRegisterPage : ContentPage
    {

        public DeviceRegisterPage()        
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // If the binding context is not a DeviceRegisterPageViewModel, the cast gives null and
            // nothing loads.
            var pageViewModel = BindingContext as DeviceRegisterPageViewModel;
            if (pageViewModel != null)
            {
                if (!pageViewModel.IsLoaded)
                {
                    // The flag is set before LoadData, so later appearances skip loading, even if
                    // this load fails.
                    pageViewModel.IsLoaded = true;
                    pageViewModel.LoadData();
                }
            }
            
        }
    }
}
