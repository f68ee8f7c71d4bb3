/*
 * Popup page that closes itself when Cancel is clicked and, each time it appears, asks its bound
 * view model to load its item list.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Controls;
using Telerik.XamarinForms.Primitives;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetworkApprovalRequestPage : PopupPage
    {
        public NetworkApprovalRequestPage()
        {
            InitializeComponent();
        }

        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            // Pops the topmost popup with animation; the task isn't awaited, so the handler
            // returns before the close finishes.
            PopupNavigation.Instance.PopAsync(true); 
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Any other binding context, or none, is skipped without error.
            var ccp = BindingContext as NetworkApprovalRequestPageViewModel;
            if (ccp!=null)
            {
                // Runs on every appearance, so showing the popup again reloads the list.
                ccp.LoadItemList();
            }
        }
    }
}
