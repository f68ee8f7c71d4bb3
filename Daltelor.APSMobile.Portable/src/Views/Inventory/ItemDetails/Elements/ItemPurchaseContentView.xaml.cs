/*
 * Builds the item purchase view and, when its binding context is an ItemPurchaseContentViewModel,
 * gives that view model the view models of the history and back-order child views.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views.Inventory.ItemDetails.Elements
{
    public partial class ItemPurchaseContentView : ContentView
    {
        public ItemPurchaseContentView()
        {
            InitializeComponent();

            // Runs right after InitializeComponent, so only a binding context set by the XAML is
            // seen; one assigned later skips this linking.
            var vm = BindingContext as ItemPurchaseContentViewModel;
            if (vm != null)
            {
                var history = cvHistory.BindingContext as ItemPurchaseHistoryContentViewModel;
                // Each child is linked on its own; if one has no matching view model, that
                // property keeps its previous value.
                if (history != null)
                {
                    vm.HistoryVM = history;
                }

                var backOrder = cvBackOrder.BindingContext as ItemPurchaseBackOrderContentViewModel;
                if (backOrder != null)
                {
                    vm.BackOrderVM = backOrder;
                }
            }
        }
    }
}
