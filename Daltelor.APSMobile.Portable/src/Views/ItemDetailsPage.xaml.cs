/*
 * Code-behind for an item details page. After the XAML builds the view, it links the page's view
 * model with the view model of each embedded content view. It also creates the filter pages and
 * gives their view models the search filters of the list each one filters. When the page
 * reappears, only the info section reloads. A round main button animates two popups in or out over
 * a smoke screen, and tapping them runs the view model's add-to-cart and add-to-POB commands.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.APSMobile.Portable.Views.Inventory.ItemDetails.Elements;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetailsPage : ContentPage
    {
        public ItemDetailsPage()
        {
            InitializeComponent();

            // This must run after InitializeComponent, because the XAML sets BindingContext and
            // the named content views. If the context is not an ItemDetailsPageViewModel, no
            // section is linked at all.
            if (BindingContext is ItemDetailsPageViewModel vm)
            {
                // The filter pages are created first so their view models already exist when the
                // sections below read vm.SalesHistoryFilterPage and the other pages to pass in
                // filters.
                vm.SalesHistoryFilterPage = new ItemSalesHistoryFilterPage();
                vm.SalesBackOrderFilterPage = new ItemSalesBackOrderFilterPage();
                vm.PurchaseHistoryFilterPage = new ItemPurchaseHistoryFilterPage();
                vm.PurchaseBackOrderFilterPage = new ItemPurchaseBackOrderFilterPage();
                vm.LedgerCardFilterPage = new ItemLedgerCardFilterPage();

                if (cvInfo.BindingContext is ItemDetailsInfoContentViewModel infoVM)
                {
                    vm.InfoVM = infoVM;
                }

                if (cvPriceQty.BindingContext is ItemDetailsPriceQtyContentViewModel priceQtyVM)
                {
                    vm.PriceQtyVM = priceQtyVM;
                }

                if (cvSales.BindingContext is ItemSalesContentViewModel salesVM)
                {
                    vm.ItemSalesVM = salesVM;
                    salesVM.ParentVM = vm;
                    // The history and back-order child view models get the page view model as
                    // their ParentVM, not salesVM.
                    salesVM.HistoryVM.ParentVM = vm;
                    salesVM.BackOrderVM.ParentVM = vm;

                    if (vm.SalesHistoryFilterPage.BindingContext is ItemSalesHistoryFilterPageViewModel salesHistoryFilterVM)
                    {
                        // The filter page starts from the history list's SearchFilters and reports
                        // to the history view model as its ParentVM.
                        salesHistoryFilterVM.AppliedSearchFilters = salesVM.HistoryVM.SearchFilters;
                        salesHistoryFilterVM.ParentVM = salesVM.HistoryVM;
                    }

                    if (vm.SalesBackOrderFilterPage.BindingContext is ItemSalesBackOrderFilterPageViewModel salesBackOrderFilterVM)
                    {
                        salesBackOrderFilterVM.AppliedSearchFilters = salesVM.BackOrderVM.SearchFilters;
                        salesBackOrderFilterVM.ParentVM = salesVM.BackOrderVM;
                    }
                }

                if (cvPurchase.BindingContext is ItemPurchaseContentViewModel purchaseVM)
                {
                    vm.ItemPurchaseVM = purchaseVM;
                    purchaseVM.ParentVM = vm;
                    purchaseVM.HistoryVM.ParentVM = vm;
                    purchaseVM.BackOrderVM.ParentVM = vm;

                    if (vm.PurchaseHistoryFilterPage.BindingContext is ItemPurchaseHistoryFilterPageViewModel purchaseHistoryFilterVM)
                    {
                        purchaseHistoryFilterVM.AppliedSearchFilters = purchaseVM.HistoryVM.SearchFilters;
                        purchaseHistoryFilterVM.ParentVM = purchaseVM.HistoryVM;
                    }

                    if (vm.PurchaseBackOrderFilterPage.BindingContext is ItemPurchaseBackOrderFilterPageViewModel purchaseBackOrderFilterVM)
                    {
                        purchaseBackOrderFilterVM.AppliedSearchFilters = purchaseVM.BackOrderVM.SearchFilters;
                        purchaseBackOrderFilterVM.ParentVM = purchaseVM.BackOrderVM;
                    }
                }

                // The ledger card has no history or back-order split, so it is paired with a
                // single filter page.
                if (cvLedgerCard.BindingContext is ItemLedgerCardContentViewModel ledgerCardVM)
                {
                    vm.LedgerCardVM = ledgerCardVM;
                    ledgerCardVM.ParentVM = vm;

                    if (vm.LedgerCardFilterPage.BindingContext is ItemLedgerCardFilterPageViewModel ledgerCardFilterVM)
                    {
                        ledgerCardFilterVM.AppliedSearchFilters = ledgerCardVM.SearchFilters;
                        ledgerCardFilterVM.ParentVM = ledgerCardVM;
                    }
                }

                // The related, BOM and extra sections are only registered on the page view model
                // and get no ParentVM back-reference.
                if (cvRelated.BindingContext is ItemDetailsRelatedContentViewModel relatedVM)
                {
                    vm.RelatedVM = relatedVM;
                }

                if (cvBOM.BindingContext is ItemDetailsBOMContentViewModel bomVM)
                {
                    vm.BomVM = bomVM;
                }

                if (cvExtra.BindingContext is ItemDetailsExtraContentViewModel extraVM)
                {
                    vm.ExtraVM = extraVM;
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext is ItemDetailsPageViewModel vm)
            {
                // The first appearance only marks the page as loaded. Every later appearance
                // reloads just the info section through InfoVM.LoadData.
                if (vm.IsLoaded)
                {
                    vm.InfoVM.LoadData();
                    return;
                }

                vm.IsLoaded = true;
            }
        }

        private void Menu_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (BindingContext is ItemDetailsPageViewModel vm)
            {
                vm.OnMenuScrolled(sender, e);
            }
        }

        private void Item_Tapped(object sender, EventArgs e)
        {
            // Scrolls TopMenu sideways to x = 90 with animation. The returned task is not awaited.
            TopMenu.ScrollToAsync(90, 0, true);
        }

        private void RadButton_Clicked(object sender, EventArgs e)
        {
            if (BindingContext is ItemDetailsPageViewModel vm)
            {
                // A PopupOpacity of exactly 0 means the popups are treated as hidden, so the click
                // shows them. Any other value hides them.
                bool isToShow = vm.PopupOpacity == 0;
                SetInitialPosition(isToShow);
                Translation(isToShow);
            }
        }

        public void SetInitialPosition(bool isToShow)
        {
            if (isToShow)
            {
                int buttonSize = 50;
                // This right-aligns the popup with a 50-unit button centred in MainButton. For
                // example, with X = 300, Width = 70 and popup width 120: (70 − 50) / 2 = 10, 70 −
                // 10 = 60, and 300 − 120 + 60 = 240. The popup's right edge is then at 360, the
                // right edge of the centred button.
                double popup1X = MainButton.X - Popup_1.Width + (MainButton.Width - (MainButton.Width - buttonSize) / 2);
                double popup2X = MainButton.X - Popup_2.Width + (MainButton.Width - (MainButton.Width - buttonSize) / 2);

                // The popups are placed 60 and 120 units above the button.
                // AbsoluteLayoutFlags.None makes these values absolute units, not proportions.
                AbsoluteLayout.SetLayoutBounds(Popup_1, new Rectangle(popup1X, MainButton.Y - 60, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                AbsoluteLayout.SetLayoutFlags(Popup_1, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(Popup_2, new Rectangle(popup2X, MainButton.Y - 120, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                AbsoluteLayout.SetLayoutFlags(Popup_2, AbsoluteLayoutFlags.None);

                // These offsets equal the distances above, so both popups start drawn at the
                // button's Y. Translation then slides them up to their final places.
                Popup_1.TranslationY = 60;
                Popup_2.TranslationY = 120;

                if (BindingContext is ItemDetailsPageViewModel vm)
                {
                    // The recognizer is added only when none exists, so repeated clicks do not
                    // stack extra handlers.
                    if (Popup_1.GestureRecognizers.Count <= 0)
                    {
                        Popup_1.GestureRecognizers.Add(new TapGestureRecognizer { Command = vm.AddToCartCommand, CommandParameter = vm.Item });
                    }

                    if (Popup_2.GestureRecognizers.Count <= 0)
                    {
                        Popup_2.GestureRecognizers.Add(new TapGestureRecognizer { Command = vm.AddToPOBCommand, CommandParameter = vm.Item });
                    }
                }
            }
        }

        /// <summary>
        /// All animations start at once, run for 250 ms and are not awaited, so this returns before
        /// they finish.
        /// </summary>
        public void Translation(bool isToShow)
        {
            if (isToShow)
            {
                // With the offsets set in SetInitialPosition, Popup_1 moves from 60 to 0 and
                // Popup_2 from 120 to 0.
                Popup_1.TranslateTo(0, Popup_1.TranslationY - 60, 250, Easing.SinOut);
                Popup_2.TranslateTo(0, Popup_2.TranslationY - 120, 250, Easing.SinOut);
                Popup_1.FadeTo(Popup_1.Opacity + 1, 250, Easing.BounceIn);
                Popup_2.FadeTo(Popup_2.Opacity + 1, 250, Easing.BounceIn);
                SmokeScreen.FadeTo(SmokeScreen.Opacity + 0.7, 250);
                // Resetting Rotation before RotateTo makes the icon always turn the same half-turn
                // from 0 to 180, wherever an earlier animation stopped.
                MainButton_Text.Rotation = 0;
                MainButton_Text.RotateTo(MainButton_Text.Rotation + 180, 250, Easing.SinInOut);
                return;
            }

            // The hide path reverses the show path. The popups slide back down by 60 and 120, fade
            // down by a full unit, the smoke screen drops by 0.7, and the icon turns from 180 back
            // to 0.
            Popup_1.TranslateTo(0, Popup_1.TranslationY + 60, 250, Easing.SinOut);
            Popup_2.TranslateTo(0, Popup_2.TranslationY + 120, 250, Easing.SinOut);
            Popup_1.FadeTo(Popup_1.Opacity - 1, 250, Easing.BounceOut);
            Popup_2.FadeTo(Popup_2.Opacity - 1, 250, Easing.BounceOut);
            SmokeScreen.FadeTo(SmokeScreen.Opacity - 0.7, 250);
            MainButton_Text.Rotation = 180;
            MainButton_Text.RotateTo(MainButton_Text.Rotation - 180, 250, Easing.SinInOut);
        }
    }
}
