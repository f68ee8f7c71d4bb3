/*
 * Code-behind that passes the sales history list's load-on-demand event to the view model so it
 * fetches more rows.
 */
using System;
using Xamarin.Forms;
using Daltelor.APSMobile.Portable.ViewModels;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class ItemSalesHistoryContentView : ContentView
    {
        public ItemSalesHistoryContentView()
        {
            InitializeComponent();
        }

        private async void lstItemSalesHistory_LoadOnDemand(object sender, EventArgs e)
        {
            // Does nothing when the binding context is null or any other type.
            if(BindingContext is ItemSalesHistoryContentViewModel BindingContextAlias)
            {
                await BindingContextAlias.LoadMoreData();
            }
        }
    }
}
