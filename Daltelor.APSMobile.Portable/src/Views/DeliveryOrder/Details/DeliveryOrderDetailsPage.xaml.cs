/*
 * Code-behind for the delivery order details page. After XAML loads, it links the page view model
 * to the view models of the general and items content views in both directions. It selects the
 * general tab on first appearance, and asks for confirmation on back while an order is being added
 * or edited.
 */
using System;
namespace Daltelor.APSMobile.Portable.Views.DeliveryOrder.Details
{
	using Daltelor.APSMobile.Portable.Enumerations;
	using Daltelor.APSMobile.Portable.ViewModels;
	using Telerik.XamarinForms.Primitives;
	
	using Xamarin.Forms;

    public partial class DeliveryOrderDetailsPage : ContentPage
    {
        public DeliveryOrderDetailsPage()
        {
            InitializeComponent();

            // Linking happens only if InitializeComponent set a page view model; otherwise the
            // child view models stay unlinked.
            if (BindingContext is DeliveryOrderDetailsPageViewModel vm)
            {
                if (cvGeneral.BindingContext is DeliveryOrderDetailsGeneralContentViewModel viewmodel)
                {
                    vm.GeneralVM = viewmodel;
                    viewmodel.ParentVM = vm;
                }

                if (cvItems.BindingContext is DeliveryOrderDetailsItemsContentViewModel viewmodel1)
                {
                    vm.ItemsVM = viewmodel1;
                    viewmodel1.ParentVM = vm;
                }
            }
        }

		protected override void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext is DeliveryOrderDetailsPageViewModel vm)
            {
                 // IsLoaded stops the tab from being reset each time the page reappears.
                 if (!vm.IsLoaded)
                {
                    vm.IsLoaded = true;

                    vm.SelectedTab = tabGeneral;

                }
            }

            
        }

		protected override bool OnBackButtonPressed()
		{
			
			Device.BeginInvokeOnMainThread(async () =>
			{
				if (this.BindingContext is DeliveryOrderDetailsPageViewModel vm)
                {
                    if(vm.PageStatus == TrxStatus.Add || vm.PageStatus == TrxStatus.Edit)
                    {
                        var answer = await DisplayAlert("Leave this order", "Your order will not be saved if you leave now.", "Confirm", "Cancel");

                        if(answer == true)
                        {
                            await Navigation.PopAsync();
                        }

                        // Returning here skips the pop below, so Cancel keeps the page open.
                        return;
                    }
                }

                await Navigation.PopAsync();

			});

			// Returning true always stops the default back navigation, so the dispatched lambda
			// does any pop itself.
			return true;
		}
	}
}
