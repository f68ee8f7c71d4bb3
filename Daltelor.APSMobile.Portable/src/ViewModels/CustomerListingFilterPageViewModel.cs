/*
 * Backs the popup that filters the customer listing, keeping two filter models: SearchFilters,
 * which the controls edit, and AppliedSearchFilters, which only changes when the user applies. The
 * group, salesman and area selections write their numeric IDs straight into SearchFilters through
 * their setters. LoadData sets both sales-type flags and starts filling the three lists from demo
 * data, offline data or the API. Applying copies the edited values across, flags the parent
 * listing as filtered or not, runs the parent's search and closes the popup. LoadFilters maps the
 * applied IDs back to list entries, so it only finds matches once the lists are filled.
 */
using Daltelor.MCore.ViewModels;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Telerik.XamarinForms.Input;
using Daltelor.APSMobile.Portable.Helper;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CustomerListingFilterPageViewModel : PageViewModelBase
    {
        #region Commands
        public ICommand ResetFilterCommand { get; set; }
        public ICommand ApplyFilterCommand { get; set; }
        #endregion
        #region Properties
        /// <summary>
        /// Working copy bound to the popup controls; edits here have no effect on the listing until
        /// ApplyFilters copies them into AppliedSearchFilters.
        /// </summary>
        private CustomerListingInputModel _searchFilters = new CustomerListingInputModel();
        public CustomerListingInputModel SearchFilters
        {
            get { return _searchFilters; }
            set { SetProperty(ref _searchFilters, value); }
        }

        /// <summary>
        /// Committed filters, starting with the page size set to AppHelper.MAX_ITEM_PER_PAGE;
        /// ApplyFilters updates its fields in place, so this page size survives every apply.
        /// </summary>
        private CustomerListingInputModel _appliedSearchFilters = new CustomerListingInputModel()
        {
            intCountPerPage = AppHelper.MAX_ITEM_PER_PAGE,
        };
        public CustomerListingInputModel AppliedSearchFilters
        {
            get { return _appliedSearchFilters; }
            set { SetProperty(ref _appliedSearchFilters, value); }
        }
        #region Group
        private List<ComboBoxOutputModel> _groups = new List<ComboBoxOutputModel>();
        public List<ComboBoxOutputModel> Groups { get { return _groups; } set { SetProperty(ref _groups, value); } }
        private ComboBoxOutputModel _selectedGroup;
        /// <summary>
        /// Choosing an entry stores its value as the group ID, e.g. an entry with varValueField
        /// 1002 sets intCustGroupId to 1002; clearing the selection stores 0, the same as the "-
        /// ALL -" entry.
        /// </summary>
        public ComboBoxOutputModel SelectedGroup { 
            get { return _selectedGroup; } 
            set {
                SetProperty(ref _selectedGroup, value);
                if (value != null)
                    SearchFilters.intCustGroupId = Convert.ToInt64(value.varValueField);
                else
                    SearchFilters.intCustGroupId = 0;
            } 
        }
        #endregion
        #region Salesmen
        private List<ComboBoxOutputModel> _salesmen = new List<ComboBoxOutputModel>();
        public List<ComboBoxOutputModel> Salesmen { get { return _salesmen; } set { SetProperty(ref _salesmen, value); } }
        private ComboBoxOutputModel _selectedSalesman;
        /// <summary>
        /// Same mapping as SelectedGroup, writing into intSalManID, with 0 on null.
        /// </summary>
        public ComboBoxOutputModel SelectedSalesman { 
            get { return _selectedSalesman; } 
            set {
                SetProperty(ref _selectedSalesman, value);
                if (value != null)
                    SearchFilters.intSalManID = Convert.ToInt64(value.varValueField);
                else
                    SearchFilters.intSalManID = 0;
            } 
        }
        #endregion
        #region Area
        private List<ComboBoxOutputModel> _areas = new List<ComboBoxOutputModel>();
        public List<ComboBoxOutputModel> Areas { get { return _areas; } set { SetProperty(ref _areas, value); } }
        private ComboBoxOutputModel _selectedArea;
        /// <summary>
        /// Same mapping as SelectedGroup, writing into intAreaCodeID, with 0 on null.
        /// </summary>
        public ComboBoxOutputModel SelectedArea { 
            get { return _selectedArea; } 
            set {
                SetProperty(ref _selectedArea, value);
                if (value != null)
                    SearchFilters.intAreaCodeID = Convert.ToInt64(value.varValueField);
                else
                    SearchFilters.intAreaCodeID = 0;
            } 
        }
        #endregion
        #region Parent VM
        /// <summary>
        /// Listing view model that receives the filter state and runs the search; it must be set
        /// before ApplyFilterCommand runs, or the apply step throws and is reported through
        /// ErrorHelper.
        /// </summary>
        private CustomerListingPageViewModel _parentVM;
        public CustomerListingPageViewModel ParentVM { get { return _parentVM; } set { SetProperty(ref _parentVM, value); } }
        #endregion
        #endregion
        #region Constructors
        public CustomerListingFilterPageViewModel() : base()
        {
            InitCommands();
        }
        #endregion
        #region Init commands
        /// <summary>
        /// Called from the constructor, so an override runs before the derived class's own
        /// constructor body.
        /// </summary>
        protected virtual void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand, CanExecute);
            ApplyFilterCommand = new Command(OnApplyFilterCommand, CanExecute);
        }
        #endregion
        #region Screen Functions
        /// <summary>
        /// The three loaders are async void and not awaited, so the lists and their default
        /// selections may arrive after this method returns.
        /// </summary>
        public virtual void LoadData()
        {
            SearchFilters.bitIsCreditSales = true;
            SearchFilters.bitIsCashSales = true;

            LoadGroups();
            LoadSalesmen();
            LoadAreas();
        }
        #endregion
        #region Command functions
        /// <summary>
        /// Only resets the editable copy and leaves blnIsActive and blnIsOn unchanged; the listing
        /// keeps its old filters until Apply is pressed.
        /// </summary>
        private void OnResetFilterCommand()
        {
            if (SearchFilters != null)
            {
                SearchFilters.bitIsCreditSales = true;
                SearchFilters.bitIsCashSales = true;
                // Each setter also writes the entry's ID into SearchFilters, so the first entry
                // (the default "- ALL -" in demo data) resets the ID to its value.
                SelectedGroup = Groups?.FirstOrDefault();
                SelectedSalesman = Salesmen?.FirstOrDefault();
                SelectedArea = Areas?.FirstOrDefault();
            }
        }
        /// <summary>
        /// async void, so exceptions must be caught here; the try block reports them instead of
        /// letting them escape the command.
        /// </summary>
        private async void OnApplyFilterCommand()
        {
            var hud = DependencyService.Get<IHUDService>();
            // Shows the loading overlay from a background task before the search starts.
            await Task.Run(() =>
            {
                hud.Show(null, -1, Daltelor.MCore.Enumerations.HUD.MaskType.Black);
            });

            try
            {
                // Order matters: filters are copied first, then the flag is computed, then the
                // parent searches with AppliedSearchFilters, and the popup closes only if the
                // search finished without throwing.
                ApplyFilters();
                // GetIsFilterApplied reads SearchFilters, which at this point holds the same
                // values just copied into AppliedSearchFilters.
                ParentVM.IsFilterApplied = GetIsFilterApplied();
                await ParentVM.Search();
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to apply filters.", ex);
            }

            // Sits after the try/catch so the overlay is dismissed on both success and failure.
            hud.Dismiss();
        }
        /// <summary>
        /// Closes the popup without applying; SearchFilters keeps any edits while
        /// AppliedSearchFilters is unchanged.
        /// </summary>
        protected async override void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }
        #endregion
        #region Helpers

        /// <summary>
        /// Picks the list source: fixed demo entries, cached offline data, or the API, in that
        /// order of checks.
        /// </summary>
        protected virtual async void LoadGroups()
        {
            if (AppHelper.IsDemoApp)
            { //Demo App
                // Sorting by bitIsDefault descending moves the "- ALL -" entry (value 0) to the
                // front, so FirstOrDefault in reset picks it; this branch does not set
                // SelectedGroup itself.
                Groups = new List<ComboBoxOutputModel>()
                {
                    new ComboBoxOutputModel()
                    {
                        varValueField = 1001,
                        varDisplayField = "Group 001",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel()
                    {
                        varValueField = 1002,
                        varDisplayField = "Group 002",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel()
                    {
                        varValueField = 1003,
                        varDisplayField = "Group 003",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel()
                    {
                        varValueField = 0,
                        varDisplayField = "- ALL -",
                        bitIsDefault = true,
                    },
                }.OrderByDescending(m => m.bitIsDefault).ToList();
            }
            else
            { //Normal live server app
                try
                {

                    // Check if offline mode. Load offline data instead.
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        // The offline lookup takes the API key prefixed with "OFFLINE_", so both
                        // sources are keyed alike.
                        Groups = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_CUSTOMERGROUP_ALL");
                    }
                    else
                    {
                        Groups = await ApiHelper.GetComboBoxAsync("CUSTOMERGROUP_ALL");
                    }

                    // Selecting the first entry also pushes its ID into
                    // SearchFilters.intCustGroupId through the setter.
                    SelectedGroup = Groups?.FirstOrDefault();
                }
                catch (Exception ex)
                {
                    // Failures are logged and shown to the user, leaving the previous list and
                    // selection in place.
                    ErrorHelper.LogAndAlert("Failed to get customer list", ex);
                }
            }

        }
        /// <summary>
        /// Same structure as LoadGroups for the salesman list and SelectedSalesman.
        /// </summary>
        protected virtual async void LoadSalesmen()
        {
            if (AppHelper.IsDemoApp)
            { //Demo App
                Salesmen = new List<ComboBoxOutputModel>()
                {
                    new ComboBoxOutputModel()
                    {
                        varValueField = 1001,
                        varDisplayField = "Salseman 001",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel()
                    {
                        varValueField = 1002,
                        varDisplayField = "Salseman 002",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel()
                    {
                        varValueField = 1003,
                        varDisplayField = "Salseman 003",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel()
                    {
                        varValueField = 0,
                        varDisplayField = "- ALL -",
                        bitIsDefault = true,
                    },
                }.OrderByDescending(m => m.bitIsDefault).ToList();
            }
            else
            { //Normal live server app
                try
                {
                    // Check if offline mode. Load offline data instead.
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        Salesmen = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_SALESMAN_ALL");
                    }
                    else
                    {
                        Salesmen = await ApiHelper.GetComboBoxAsync("SALESMAN_ALL");
                    }
                    SelectedSalesman = Salesmen?.FirstOrDefault();
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to get salesmen list", ex);
                }
            }
        }
        /// <summary>
        /// Same structure as LoadGroups for the area list and SelectedArea.
        /// </summary>
        protected virtual async void LoadAreas()
        {
            if (AppHelper.IsDemoApp)
            { //Demo App
                Areas = new List<ComboBoxOutputModel>()
                {
                    new ComboBoxOutputModel()
                    {
                        varValueField = 1001,
                        varDisplayField = "West Malaysia",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel()
                    {
                        varValueField = 1002,
                        varDisplayField = "East Malaysia",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel()
                    {
                        varValueField = 1003,
                        varDisplayField = "Singapore",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel()
                    {
                        varValueField = 0,
                        varDisplayField = "- ALL -",
                        bitIsDefault = true,
                    },
                }.OrderByDescending(m => m.bitIsDefault).ToList();
            }
            else
            { //Normal live server app
                try
                {
                    // Check if offline mode. Load offline data instead.
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        Areas = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_AREA_ALL");
                    }
                    else
                    {
                        Areas = await ApiHelper.GetComboBoxAsync("AREA_ALL");
                    }
                    SelectedArea = Areas?.FirstOrDefault();
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to get area list", ex);
                }
            }
        }
        /// <summary>
        /// Restores the control selections from the committed IDs, e.g. an applied intSalManID of
        /// 1003 selects the entry whose value is 1003; when no entry matches, the setter receives
        /// null and writes 0 into SearchFilters.
        /// </summary>
        public virtual void LoadFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                SelectedGroup = Groups?.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intCustGroupId).FirstOrDefault();
                SelectedSalesman = Salesmen?.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intSalManID).FirstOrDefault();
                SelectedArea = Areas?.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intAreaCodeID).FirstOrDefault();
            }
        }
        /// <summary>
        /// Copies only these seven fields into the existing object instead of replacing it, which
        /// keeps intCountPerPage and any other committed values intact.
        /// </summary>
        protected virtual void ApplyFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                AppliedSearchFilters.blnIsActive = SearchFilters.blnIsActive;
                AppliedSearchFilters.bitIsCashSales = SearchFilters.bitIsCashSales;
                AppliedSearchFilters.bitIsCreditSales = SearchFilters.bitIsCreditSales;
                AppliedSearchFilters.blnIsOn = SearchFilters.blnIsOn;
                AppliedSearchFilters.intCustGroupId = SearchFilters.intCustGroupId;
                AppliedSearchFilters.intSalManID = SearchFilters.intSalManID;
                AppliedSearchFilters.intAreaCodeID = SearchFilters.intAreaCodeID;
            }

        }
        /// <summary>
        /// Treats the default state as "no filter": both sales types on and all three IDs at 0;
        /// e.g. cash and credit on with group 1002 returns true, while blnIsActive and blnIsOn are
        /// not checked.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            if (SearchFilters.bitIsCashSales == false)
                return true;
            else if (SearchFilters.bitIsCreditSales == false)
                return true;
            else if (SearchFilters.intCustGroupId > 0)
                return true;
            else if (SearchFilters.intSalManID > 0)
                return true;
            else if (SearchFilters.intAreaCodeID > 0)
                return true;
            return false;
        }
        #endregion
    }
}
