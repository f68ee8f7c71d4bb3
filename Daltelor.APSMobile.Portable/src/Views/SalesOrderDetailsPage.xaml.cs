/*
 * Links the page's view model with the view models of its general and items content views, selects
 * the general tab the first time the page appears, and asks for confirmation before the back
 * button discards an order being added or edited. The links are made after InitializeComponent,
 * because that is when the XAML-created binding contexts exist.
 */
using System;

using Xamarin.Forms;
using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.APSLicense.APIModels;

using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SalesOrderDetailsPage : ContentPage
    {
        #region Constructors
        public SalesOrderDetailsPage()
        {
            InitializeComponent();

            SalesOrderDetailsPageViewModel viewModel = BindingContext as SalesOrderDetailsPageViewModel;

            if(viewModel != null)
            {
                // The link goes both ways so each child can reach the parent. It is skipped when a
                // content view's binding context is not the expected type.
                if (cvGeneral.BindingContext is SalesOrderDetailsGeneralContentViewModel general)
                {
                    viewModel.GeneralVM = general;
                    general.ParentVM = viewModel;
                }
                if (cvItems.BindingContext is SalesOrderDetailsItemsContentViewModel items)
                {
                    viewModel.ItemsVM = items;
                    items.ParentVM = viewModel;
                }
            }            
        }
        #endregion

        #region Overridden Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // IsLoaded stays set on the view model, so coming back to this page later does not
            // reset the chosen tab.
            if (this.BindingContext is SalesOrderDetailsPageViewModel viewModel && !viewModel.IsLoaded)
            {
                viewModel.IsLoaded = true;
                viewModel.SelectedTab = tabGeneral;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // DisplayAlert is awaited, but this override must return at once, so the prompt and
            // the pop run later on the main thread.
            Device.BeginInvokeOnMainThread(async () => {
                if (this.BindingContext is SalesOrderDetailsPageViewModel viewModel)
                {
                    if (viewModel.PageStatus == Enumerations.TrxStatus.Add || viewModel.PageStatus == Enumerations.TrxStatus.Edit)
                    {
                        bool confirmLeave = await DisplayAlert("Leave this order", "Your order will not be saved if you leave now.", "Confirm", "Cancel");

                        if (confirmLeave)
                            await Navigation.PopAsync();
                    }
                    else
                        await Navigation.PopAsync();
                }
                else
                    await Navigation.PopAsync();
            });
            // Returning true cancels the default back navigation. The page leaves only through the
            // PopAsync calls above, so Cancel keeps it open.
            return true;
        }
        #endregion
    }
}
