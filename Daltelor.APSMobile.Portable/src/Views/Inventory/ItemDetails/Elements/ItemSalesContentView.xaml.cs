/*
 * Loads the item sales view and, when its binding context is an ItemSalesContentViewModel, gives
 * that view model references to its history and back-order child view models.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.APSMobile.Portable.Views.Inventory.ItemDetails.Elements;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views.Inventory.ItemDetails.Elements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemSalesContentView : ContentView
    {
        public ItemSalesContentView()
        {
            // Must run first, because it assigns cvHistory and cvBackOrder, which the checks below
            // read.
            InitializeComponent();

            // With a null or differently typed context nothing is linked, and each child is linked
            // only if its own context matches.
            if (BindingContext is ItemSalesContentViewModel vm)
            {
                if (cvHistory.BindingContext is ItemSalesHistoryContentViewModel vmSalesHist)
                {
                    vm.HistoryVM = vmSalesHist;
                }

                if (cvBackOrder.BindingContext is ItemSalesBackOrderContentViewModel vmBackOrder)
                {
                    vm.BackOrderVM = vmBackOrder;
                }
            }
        }
    }
}
