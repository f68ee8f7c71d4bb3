/*
 * Code-behind for a cash sales details page. The constructor links the page's view model with the
 * view models of its general and items content views, in both directions. When the page appears,
 * the view model is marked loaded and the general tab is selected. The hardware back button asks
 * for confirmation before leaving while a sale is being added or edited.
 */
using Daltelor.APSMobile.Portable.ViewModels;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Daltelor.APSMobile.Portable.Enumerations;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CashSalesDetailsPage : ContentPage
    {
        public CashSalesDetailsPage()
        {
            InitializeComponent();

            // The binding context is read only after InitializeComponent, which may assign it from
            // the XAML; if the cast yields null, no child view models are linked.
            var vm = BindingContext as CashSalesDetailsPageViewModel;

            if (vm != null)
            {
                var generalVM = cvGeneral.BindingContext as CashSalesDetailsGeneralContentViewModel;
                if (generalVM != null)
                {
                    vm.GeneralVM = generalVM;
                    generalVM.ParentVM = vm;
                }

                var itemsVM = cvItems.BindingContext as CashSalesDetailsItemsContentViewModel;
                if (itemsVM != null)
                {
                    vm.ItemsVM = itemsVM;
                    itemsVM.ParentVM = vm;
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var vm = BindingContext as CashSalesDetailsPageViewModel;

            if (vm != null)
            {
                vm.IsLoaded = true;
                vm.SelectedTab = tabGeneral;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true cancels the default back navigation. The alert and the pop run later
            // on the main thread because this override cannot await.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var vm = BindingContext as CashSalesDetailsPageViewModel;

                if (vm != null)
                {
                    if (vm.PageStatus == TrxStatus.Add || vm.PageStatus == TrxStatus.Edit)
                    {
                        var navigate = await DisplayAlert("Leave this cash sales", "Your cash sales will not be saved if you leave now.", "Confirm", "Cancel");

                        if (navigate)
                            await Navigation.PopAsync();
                    }
                    else
                        await Navigation.PopAsync();
                }
                else
                    await Navigation.PopAsync();
            });

            return true;
        }
    }
}
