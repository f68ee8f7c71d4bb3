/*
 * Code-behind for a card whose list refreshes on pull: if the bound view model is an
 * ItemLedgerCardContentViewModel, the view awaits its Search, then stops the refresh.
 */
using System;
using Daltelor.Standard.Library.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Daltelor.MCore.ViewModels;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.JALDARA.APIModels;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;

namespace Daltelor.APSMobile.Portable.Views.Inventory.ItemDetails.Elements
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemLedgerCardContentView : ContentView
    {

        #region Constructors
        public ItemLedgerCardContentView()
        {
            // Loads the XAML, which creates lstCard and wires the refresh handler.
            InitializeComponent();
        }

        async void lstCard_RefreshRequested(object sender, PullToRefreshRequestedEventArgs e)
        {
            if (BindingContext is ItemLedgerCardContentViewModel viewModel)
                await viewModel.Search();

            // Runs even when the binding context is another type, so the refresh never stays open.
            lstCard.EndRefresh(false);
        }


        #endregion
    }
}
