/*
 * Holds the item-sales area for one inventory item, with a sales-history child and a back-order
 * child. Setting InvID pushes the id into both children's search filters. LoadData re-applies the
 * id and starts a search in each child. Switching tabs copies the active child's IsFilterApplied
 * flag onto the parent page.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using System;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemSalesContentViewModel : SearchPageViewModelBase
    {
        private long _invID;
        private ItemDetailsPageViewModel _parentVM;
        private ItemSalesHistoryContentViewModel _historyVM;
        private ItemSalesBackOrderContentViewModel _backOrderVM;
        /// <summary>
        /// History is the starting tab, matching the true default used when the flag is mirrored.
        /// </summary>
        private bool _IsHistoryTab = true;

        public long InvID {
            get => _invID;
            set {
                SetProperty(ref _invID, value);
                // Both children are dereferenced without checks, so HistoryVM and BackOrderVM must
                // be assigned before InvID is set.
                HistoryVM.SearchFilters.intInvID = value;
                BackOrderVM.SearchFilters.intInvID = value;
            }
        }
        public ItemDetailsPageViewModel ParentVM { get => _parentVM; set => SetProperty(ref _parentVM, value); }

        public ItemSalesHistoryContentViewModel HistoryVM { get => _historyVM; set => SetProperty(ref _historyVM, value); }
        public ItemSalesBackOrderContentViewModel BackOrderVM { get => _backOrderVM; set => SetProperty(ref _backOrderVM, value); }
        public bool IsHistoryTab
        {
            get => _IsHistoryTab;
            set
            {
                SetProperty(ref _IsHistoryTab, value);
                // The flag is mirrored only when the parent and both children exist; otherwise
                // switching tabs just stores the value.
                if (ParentVM != null && HistoryVM != null && BackOrderVM != null)
                {
                    if (value)
                        ParentVM.IsFilterApplied = HistoryVM.IsFilterApplied;
                    else
                        ParentVM.IsFilterApplied = BackOrderVM.IsFilterApplied;
                }
            }
        }

        public virtual void LoadData()
        {
            if (HistoryVM != null)
            {
                HistoryVM.SearchFilters.intInvID = InvID;
                // Search is started without awaiting, so both children's searches are started
                // without waiting for either to finish.
                HistoryVM.Search();
            }
            if (BackOrderVM != null)
            {
                BackOrderVM.SearchFilters.intInvID = InvID;
                BackOrderVM.Search();
            }
        }

        public override async void OnCartCommand()
        {
            try
            {
                // Marks the page busy and refreshes CartCommand before opening the cart; the
                // finally block reverses both even if opening fails.
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
                await CartHelper.OpenCartPage();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }
    }
}
