/*
 * Popup page that loads its filter view model's data once, on first appearance.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemPurchaseHistoryFilterPage : PopupPage
    {
        public ItemPurchaseHistoryFilterPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Загружает и обновляет данные.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Skips loading when the binding context is not the filter view model or has already
            // loaded, so reopening the popup keeps existing data.
            if (!(this.BindingContext is ItemPurchaseHistoryFilterPageViewModel viewModel) || viewModel.IsLoaded) return;
            // Set before LoadData, so another appearance during loading starts no second load.
            viewModel.IsLoaded = true;
            viewModel.LoadData();
        }
    }
}
