/*
 * Sets up the sales order details item list and sends its Telerik list view events through one
 * shared listener object. The constructor must call InitializeComponent first so that the named
 * list view exists. It then gives the listener this view's callbacks, subscribes the list view's
 * selection, check, tap, long-press and double-tap events to the listener's matching handlers, and
 * registers the listener under the list view's Uid. Every callback here returns false or has an
 * empty body, so none adds behavior of its own.
 */
using System;
using Daltelor.JALDARA.APIModels.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Daltelor.MCore.ViewModels.Base;
using Telerik.XamarinForms.DataControls.ListView;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.MCore.Helpers;
using Daltelor.APSMobile.Portable.Listeners;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderDetailsItemsContentView : ContentView
    {
        public SalesOrderDetailsItemsContentView()
        {
            // This call creates SalesOrderDetailsItemsTelerikListView from the XAML, so it must
            // come before the listener is built; if the list view were used earlier, it would
            // still be null.
            InitializeComponent();

            #region Telerik ListView Stuffs
            // One listener instance receives all five list view events below, so every interaction
            // on this list reaches the same set of callbacks.
            var interactionListener = new RadListViewMultiSelectDataTemplateSelectorPropertyChangedListener()
            {
                RadListView = SalesOrderDetailsItemsTelerikListView,
                SelectedItemEvent = OnSalesOrderDetailSelectedItemEvent,
                //  From the 3 types of actions; we specify the action wherein the user can cancel the checkbox event based on the return type of the method that executes on this action
                //  TRUE: notifies the listener to cancel the event
                //  FALSE: notifies the listener to continue with the process
                SelectedItemsOverridePropertyChangedAction = OnSalesOrderDetailSelectedItemsOverridePropertyChangedAction,
                RunActionOnSelectedItemsOverrideOnly = true,
                CheckedChangedAction = SelectedMaterialsOnCheckedChangedAction,
                TappedAction = SelectedMaterialsOnTappedAction,
                LongPressedAction = SelectedMaterialsOnLongPressedAction,
                DoubleTappedAction = SelectedMaterialsOnDoubleTappedAction,
                SelectionChangedAfterAction = SalesOrderDetailsTelerikListOnSelectionChangedAfterAction,
                SelectionChangedAction = SalesOrderDetailsTelerikListOnSelectionChangedAction,
            };

            // The listener can only act on events subscribed here; a list view event left off this
            // list never reaches its callback.
            SalesOrderDetailsItemsTelerikListView.SelectedItemsChanged += interactionListener.SelectedItemsChanged;
            SalesOrderDetailsItemsTelerikListView.CheckedChanged += interactionListener.CheckedChanged;

            SalesOrderDetailsItemsTelerikListView.Tapped += interactionListener.Tapped;
            SalesOrderDetailsItemsTelerikListView.LongPressed += interactionListener.LongPressed;
            SalesOrderDetailsItemsTelerikListView.DoubleTapped += interactionListener.DoubleTapped;

            // The key is the list view's Uid, so code elsewhere can look up this listener through
            // the list view it serves.
            InteractionListenersHelper.AddListener(interactionListener, SalesOrderDetailsItemsTelerikListView.Uid);
            #endregion
        }

        private bool SalesOrderDetailsTelerikListOnSelectionChangedAfterAction(ListViewSelectionChangedEventArgs arg)
        {
            return false;
        }

        private bool SalesOrderDetailsTelerikListOnSelectionChangedAction(ListViewSelectionChangedEventArgs arg)
        {
            return false;
        }

        /// <summary>
        /// Returning false means the override action never cancels the checkbox event, whatever
        /// values or selector it receives.
        /// </summary>
        private bool OnSalesOrderDetailSelectedItemsOverridePropertyChangedAction(List<object> parentValues, DataTemplateSelector selector, object value)
        {
            return false;
        }

        private bool OnSalesOrderDetailSelectedItemEvent(CustomDataTemplateSelector customDataTemplateSelector)
        {
            return false;
        }

        /// <summary>
        /// Takes the sender and event arguments of a checkbox change but does nothing with either.
        /// </summary>
        private void SelectedMaterialsOnCheckedChangedAction(object arg1, EventArgs arg2)
        {
        }

        private bool SelectedMaterialsOnTappedAction(object arg)
        {
            return false;
        }

        private bool SelectedMaterialsOnLongPressedAction(object arg)
        {
            return false;
        }

        private bool SelectedMaterialsOnDoubleTappedAction(object arg)
        {
            return false;
        }
    }
}
