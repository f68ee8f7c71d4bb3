/*
 * Xamarin.Forms view that passes its list's load-on-demand event to the bound view model's
 * LoadMoreData.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using System;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class ItemPurchaseBackOrderContentView : ContentView
    {
        public ItemPurchaseBackOrderContentView ()
        {
			InitializeComponent ();
		}

        private async void listItemPurchaseBackOrder_LoadOnDemand(object sender, EventArgs e)
        {
            var vm = this.BindingContext as ItemPurchaseBackOrderContentViewModel;
            // If BindingContext is unset or another type, the event is ignored and nothing loads.
            if (vm != null)
            {
                await vm.LoadMoreData();
            }
        }
    }
}
