/*
 * Code-behind for a Xamarin.Forms view whose list, on a load-on-demand event, asks the bound view
 * model to load more rows.
 */
using System;
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class ItemSalesBackOrderContentView : ContentView
    {
        public ItemSalesBackOrderContentView()
        {
            InitializeComponent();
        }

        async void listItemSalesBackOrder_LoadOnDemand(object sender, EventArgs e)
        {
            // The cast gives null if the binding context is unset or another type, so the event is
            // ignored.
            var viewModel = BindingContext as ItemSalesBackOrderContentViewModel;

            if (viewModel != null)
            {
                await viewModel.LoadMoreData();
            }
        }
    }
}
