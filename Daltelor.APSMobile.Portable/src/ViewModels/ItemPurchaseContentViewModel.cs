/*
 * Links an item's purchase page to two child list view models, history and back order. Setting
 * InvID pushes the item id into both children's search filters, and LoadData does the same before
 * starting each child's search. Switching IsHistoryTab copies the active child's filter-applied
 * flag to the parent page.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using System;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
	public class ItemPurchaseContentViewModel : SearchPageViewModelBase
	{
		private long _invID;
		public long InvID
		{
			get => _invID;
			set
			{
				SetProperty(ref _invID, value);
				// Both children must be assigned before InvID is set, since their SearchFilters
				// are written here unconditionally.
				HistoryVM.SearchFilters.intInvID = value;
				BackOrderVM.SearchFilters.intInvID = value;
			}
		}

		private ItemDetailsPageViewModel _parentVM;
		public ItemDetailsPageViewModel ParentVM
		{
			get => _parentVM;
			set => SetProperty(ref _parentVM, value);
		}

		private ItemPurchaseHistoryContentViewModel _historyVM;
		public ItemPurchaseHistoryContentViewModel HistoryVM
		{
			get => _historyVM;
			set => SetProperty(ref _historyVM, value);
		}

		private ItemPurchaseBackOrderContentViewModel _backOrderVM;
		public ItemPurchaseBackOrderContentViewModel BackOrderVM
		{
			get => _backOrderVM;
			set => SetProperty(ref _backOrderVM, value);
		}

		private bool _IsHistoryTab = true;
		public bool IsHistoryTab
		{
			get => _IsHistoryTab;
			set
			{
				SetProperty(ref _IsHistoryTab, value);
				// The flag is copied only when the parent and both children exist, so setting the
				// tab during setup before they are assigned changes nothing else.
				if (ParentVM != null && HistoryVM != null && BackOrderVM != null)
				{
					if (value)
					{
						ParentVM.IsFilterApplied = HistoryVM.IsFilterApplied;
					}
					else
					{
						ParentVM.IsFilterApplied = BackOrderVM.IsFilterApplied;
					}
				}
			}
		}

		#region CONSTRUCTOR
		public ItemPurchaseContentViewModel()
		{
		}
		#endregion

		#region METHODS

		public virtual void LoadData()
		{
			if (HistoryVM != null)
			{
				HistoryVM.SearchFilters.intInvID = InvID;
				// Search is called without awaiting, so LoadData returns before results arrive.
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
				// The busy flag and can-execute refresh bracket opening the cart; finally clears
				// them even when opening fails.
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
		#endregion

		
	}
}
