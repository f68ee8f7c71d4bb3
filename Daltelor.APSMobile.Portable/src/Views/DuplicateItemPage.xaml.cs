/*
 * Popup page that shows a suggested-price list, asks its view model to load the list each time it
 * appears, and closes itself on cancel.
 */
using System;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Daltelor.APSMobile.Portable.ViewModels;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DuplicateItemPage : PopupPage
    {
        public DuplicateItemPage()
        {
            InitializeComponent();

            // Rows are built in code by CreateSuggestedPriceCell rather than from XAML.
            lstSuggestedPrice.ItemTemplate = new DataTemplate(CreateSuggestedPriceCell);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // With any other binding context, no price list is requested.
            if (BindingContext is DuplicateItemPageViewModel viewModel)
            {
                viewModel.GetSuggestedPriceList();
            }
        }

        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            // Closes the top popup with animation; the task is not awaited.
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
