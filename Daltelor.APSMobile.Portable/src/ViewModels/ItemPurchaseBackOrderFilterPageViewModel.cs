/*
 * Drives a filter popup for a back-order list. The user edits a working filter set (SearchFilters)
 * through supplier and status pickers, a supplier search popup and date fields. Apply copies that
 * set into AppliedSearchFilters, which the parent view model searches with. LoadData must run
 * first to set the default date range and fetch suppliers, and LoadFilters refills the working set
 * from the applied one when the popup is reopened. The supplier and status setters keep
 * SearchFilters in step with the pickers, and GetIsFilterApplied compares the working set against
 * the defaults to tell the parent whether any filter is active.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Enumerations.HUD;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
	public class ItemPurchaseBackOrderFilterPageViewModel : PageViewModelBase
	{
		/// <summary>
		/// Default period computed in LoadData; reset restores it, and GetIsFilterApplied treats
		/// any other dates as an active filter.
		/// </summary>
		private DateTime presetFrom;
		private DateTime presetTo;
		private ComboBoxOutputModel _selectedSupplier;
		private ComboBoxOutputModel _selectedStatus;

		public ICommand ResetFilterCommand { get; set; }
		public ICommand ApplyFilterCommand { get; set; }
		public ICommand SearchSupplierCommand { get; private set; }
		public ICommand ClearSupplierCommand { get; private set; }

		/// <summary>
		/// Working filter set bound to the popup's fields; changes here do not reach the parent's
		/// search until ApplyFilterCommand copies them.
		/// </summary>
		private ItemPurchaseBackOrderInputModel _searchFilters = new ItemPurchaseBackOrderInputModel();
		public ItemPurchaseBackOrderInputModel SearchFilters
		{
			get => _searchFilters;
			set => SetProperty(ref _searchFilters, value);
		}

		/// <summary>
		/// Committed filter set read by the parent search; ApplyFilters copies only the id,
		/// supplier, status and date fields into it, so the page size set here is kept across
		/// applies.
		/// </summary>
		private ItemPurchaseBackOrderInputModel _appliedSearchFilters = new ItemPurchaseBackOrderInputModel() { intCountPerPage = AppHelper.MAX_ITEM_PER_PAGE };
		public ItemPurchaseBackOrderInputModel AppliedSearchFilters
		{
			get => _appliedSearchFilters;
			set => SetProperty(ref _appliedSearchFilters, value);
		}

		private List<ComboBoxOutputModel> _suppliers = new List<ComboBoxOutputModel>();
		public List<ComboBoxOutputModel> Suppliers
		{
			get => _suppliers;
			set => SetProperty(ref _suppliers, value);
		}

		public ComboBoxOutputModel SelectedSupplier
		{
			get => _selectedSupplier;
			// Mirrors the picked entry into SearchFilters.intSuppID by converting its value to
			// long; a null selection means no supplier filter, stored as 0.
			set
			{
				SetProperty(ref _selectedSupplier, value);
				if (value != null)
				{
					SearchFilters.intSuppID = Convert.ToInt64(_selectedSupplier.varValueField);
				}
				else
				{
					SearchFilters.intSuppID = 0;
				}
			}
		}

		private List<ComboBoxOutputModel> _statuses = new List<ComboBoxOutputModel>();
		public List<ComboBoxOutputModel> Statuses
		{
			get => _statuses;
			set => SetProperty(ref _statuses, value);
		}

		public ComboBoxOutputModel SelectedStatus
		{
			get => _selectedStatus;
			// Stores the picked status value as a trimmed string; a null selection clears it to an
			// empty string.
			set
			{
				SetProperty(ref _selectedStatus, value);
				if (value != null)
				{
					SearchFilters.charStatus = _selectedStatus.varValueField.ToString().Trim();
				}
				else
				{
					SearchFilters.charStatus = string.Empty;
				}
			}
		}

		/// <summary>
		/// Owner list view model; Apply sets its IsFilterApplied flag and runs its search, so it
		/// must be assigned before that command fires.
		/// </summary>
		private ItemPurchaseBackOrderContentViewModel _parentVM;

		public ItemPurchaseBackOrderContentViewModel ParentVM
		{
			get => _parentVM;
			set => SetProperty(ref _parentVM, value);
		}

		#region CONSTRUCTOR
		public ItemPurchaseBackOrderFilterPageViewModel()
		{
			InitCommands();
		}
		#endregion

		#region COMMANDS
		protected virtual void InitCommands()
		{
			ResetFilterCommand = new Command(OnResetFilterCommand);
			ApplyFilterCommand = new Command(OnApplyFilterCommand);
			SearchSupplierCommand = new Command(OnSearchSupplierCommand, CanExecute);
			ClearSupplierCommand = new Command(OnClearSupplierCommand);
		}

		/// <summary>
		/// Setting SelectedSupplier first writes the first entry's id, so intSuppID is then forced
		/// back to 0 and the display name to the all-suppliers label; dates return to the presets
		/// from LoadData and status to the first list entry.
		/// </summary>
		void OnResetFilterCommand()
		{
			if (SearchFilters != null)
			{
				SelectedSupplier = Suppliers?.FirstOrDefault();
				SearchFilters.intSuppID = default;
				SearchFilters.varSuppShortNm = "- ALL -";
				SearchFilters.dtPeriodFrom = presetFrom;
				SearchFilters.dtPeriodTo = presetTo;
				SelectedStatus = Statuses?.FirstOrDefault();
			}
		}

		/// <summary>
		/// The HUD is shown before the work and dismissed after the try/catch, so it closes whether
		/// the search succeeds or the error is logged and alerted; the popup is popped only when
		/// the parent search finished without throwing.
		/// </summary>
		async void OnApplyFilterCommand()
		{
			var hud = DependencyService.Get<MCore.Interfaces.IHUDService>();
			await Task.Run(() => { hud.Show(maskType: MaskType.Black); });
			try
			{
				ApplyFilters();
				// Computed from SearchFilters, which at this point equals the values just applied.
				ParentVM.IsFilterApplied = GetIsFilterApplied();
				await ParentVM.Search();
				await PopupNavigation.Instance.PopAsync();
			}
			catch (Exception ex)
			{
				ErrorHelper.LogAndAlert("Failed to apply filters.", ex);
			}
			hud.Dismiss();
		}

		async void OnSearchSupplierCommand()
		{
			// Marks the page busy and refreshes the command's can-execute state while the popup is
			// created and pushed, then reverses both in finally.
			IsPageBusy = true;
			CommandHelper.RefreshCommandCanExecute(SearchSupplierCommand);
			try
			{
				var popupPage = DependencyService.Get<MCore.Interfaces.INavigationService>().CreatePage(typeof(SearchSupplierPopupPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;
				if (popupPage.BindingContext is SearchSupplierPopupPageViewModel searchSupplier)
				{
					// The handler copies the chosen supplier back into SearchFilters once the
					// popup reports a selection.
					searchSupplier.PropertyChanged += searchSupplier_PropertyChanged;
				}
				await PopupNavigation.Instance.PushAsync(popupPage);
			}
			catch (Exception ex)
			{
				ErrorHelper.LogAndAlert("Failed to load Supplier Search Page", ex);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(SearchSupplierCommand);
			}
		}

		void OnClearSupplierCommand()
		{
			// Resets to the no-supplier state without touching SelectedSupplier.
			SearchFilters.intSuppID = 0;
			SearchFilters.varSuppShortNm = "- ALL -";
		}

		void searchSupplier_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only the HasSupplierSelected change is handled; it supplies both the id and the
			// short name shown in the filter form.
			if (e.PropertyName ==nameof( SearchSupplierPopupPageViewModel.HasSupplierSelected))
			{
				if (sender is SearchSupplierPopupPageViewModel searchSupplier)
				{
					SearchFilters.intSuppID = searchSupplier.SelectedSupplier.intSuppID;
					SearchFilters.varSuppShortNm = searchSupplier.SelectedSupplier.varSuppShortNm;
				}
			}
		}

		protected override async void OnBackCommand()
		{
			await PopupNavigation.Instance.PopAsync();
		}
		#endregion

		#region METHODS

		/// <summary>
		/// The presets from FilterHelper.GetMonthFrom(6) and GetMonthTo(1) are kept so reset and
		/// GetIsFilterApplied can compare against them; supplier loading is started but not
		/// awaited, since LoadSuppliers is async void.
		/// </summary>
		public virtual void LoadData()
		{
			presetFrom = FilterHelper.GetMonthFrom(6);
			presetTo = FilterHelper.GetMonthTo(1);
			SearchFilters.dtPeriodFrom = presetFrom;
			SearchFilters.dtPeriodTo = presetTo;

			LoadSuppliers();
		}

		protected virtual async void LoadSuppliers()
		{
			// The demo list is sorted by bitIsDefault descending, so the "- ALL -" entry with
			// value 0 comes first, which reset then picks via FirstOrDefault.
			if (AppHelper.IsDemoApp)
			{
				Suppliers = new List<ComboBoxOutputModel>()
				{
					new ComboBoxOutputModel() { varValueField = 1001, varDisplayField = $"Supplier 001", bitIsDefault = false},
					new ComboBoxOutputModel() { varValueField = 1002, varDisplayField = $"Supplier 002", bitIsDefault = false},
					new ComboBoxOutputModel() { varValueField = 1003, varDisplayField = $"Supplier 003", bitIsDefault = false},
					new ComboBoxOutputModel() { varValueField = 0, varDisplayField = $"- ALL -", bitIsDefault = true}
				}.OrderByDescending(m => m.bitIsDefault).ToList();
			}
			else
			{
				try
				{
					if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
					{
						Suppliers = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_SUPPLIER_ALL");
					}
					else
					{
						Suppliers = await ApiHelper.GetComboBoxAsync("SUPPLIER_ALL");
					}
					// The first entry becomes the initial selection, which sets intSuppID from its
					// value.
					SelectedSupplier = Suppliers.FirstOrDefault();
				}
				catch (Exception ex)
				{
					ErrorHelper.LogAndAlert("Failed to get supplier list", ex);
				}
			}
		}

		protected virtual async void LoadStatuses()
		{
			if (AppHelper.IsDemoApp)
			{
				// As with suppliers, the default "- ALL -" entry with an empty value is moved to
				// the front.
				Statuses = new List<ComboBoxOutputModel>()
				{
					new ComboBoxOutputModel(){ varValueField = "A",
						varDisplayField = $"Active",
						bitIsDefault = false},
					new ComboBoxOutputModel(){ varValueField = "P",
						varDisplayField = $"Pending",
						bitIsDefault = false},
					new ComboBoxOutputModel(){ varValueField = "",
						varDisplayField = $"- ALL -",
						bitIsDefault = true}
				}.OrderByDescending(m => m.bitIsDefault).ToList();
			}
			else
			{
				try
				{
					if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
					{
						Statuses = await OfflineDataHelper.GetOfflineComboBoxOutput<string>("OFFLINE_OUTSTANDINGSTATUS_ALL");
					}
					else
					{
						Statuses = await ApiHelper.GetComboBoxAsync("OUTSTANDINGSTATUS_ALL");
					}
					SelectedStatus = Statuses.FirstOrDefault();
					// Seeds the committed status with the first entry, so a first search uses it
					// before any apply.
					AppliedSearchFilters.charStatus = SelectedStatus.varValueField.ToString();
				}
				catch (Exception ex)
				{
					ErrorHelper.LogAndAlert("Failed to get status list", ex);
				}
			}
		}

		/// <summary>
		/// Restores the working set from the committed one; an applied supplier id or status that
		/// is not in the loaded lists leaves the selection null, which sets intSuppID to 0 or
		/// charStatus to empty through the setters.
		/// </summary>
		public virtual void LoadFilters()
		{
			if (SearchFilters != null && AppliedSearchFilters != null)
			{
				SearchFilters.intInvID = AppliedSearchFilters.intInvID;
				SelectedSupplier = Suppliers?.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intSuppID)?.FirstOrDefault();
				SelectedStatus = Statuses?.Where(x => x.varValueField.ToString() == AppliedSearchFilters.charStatus)?.FirstOrDefault();
				SearchFilters.dtPeriodFrom = AppliedSearchFilters.dtPeriodFrom;
				SearchFilters.dtPeriodTo = AppliedSearchFilters.dtPeriodTo;
			}
		}

		protected virtual void ApplyFilters()
		{
			if (SearchFilters != null && AppliedSearchFilters != null)
			{
				AppliedSearchFilters.intInvID = SearchFilters.intInvID;
				AppliedSearchFilters.intSuppID = SearchFilters.intSuppID;
				AppliedSearchFilters.charStatus = SearchFilters.charStatus;
				AppliedSearchFilters.dtPeriodFrom = SearchFilters.dtPeriodFrom;
				AppliedSearchFilters.dtPeriodTo = SearchFilters.dtPeriodTo;
			}
		}

		/// <summary>
		/// Example: supplier 0, a status equal to the first status entry's value (or empty when
		/// Statuses is empty), and dates equal to the presets give false; picking supplier 1002
		/// alone gives true.
		/// </summary>
		protected virtual bool GetIsFilterApplied()
		{
			if (SearchFilters.intSuppID > 0
				|| SearchFilters.charStatus != (Statuses?.FirstOrDefault()?.varValueField?.ToString()??string.Empty)
				|| SearchFilters.dtPeriodFrom != presetFrom
				|| SearchFilters.dtPeriodTo != presetTo)
			{
				return true;
			}
			return false;
		}
		#endregion
	}
}
