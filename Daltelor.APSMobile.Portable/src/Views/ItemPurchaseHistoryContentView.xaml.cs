/*
 * Code-behind for a compiled XAML content view whose one handler asks the bound view model to load
 * more data.
 */
using System;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.Standard.Library;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemPurchaseHistoryContentView : ContentView
    {
        public ItemPurchaseHistoryContentView()
        {
            InitializeComponent();
        }
      
        /// <summary>
        /// Declared async void to match the event handler signature, so the code raising the event
        /// cannot await the load.
        /// </summary>
        private async void lstItemSalesHistory_LoadOnDemand(object sender, EventArgs e)
        {
            // If the binding context is null or of another type, the event is ignored and nothing
            // loads.
            if (BindingContext is ItemPurchaseHistoryContentViewModel viewModel)
            {
                await viewModel.LoadMoreData();
            }
        }
    }
}
