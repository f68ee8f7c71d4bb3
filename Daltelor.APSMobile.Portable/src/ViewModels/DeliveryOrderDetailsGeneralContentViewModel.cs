/*
 * View model for the general tab of a delivery order. It fills the project code and ref code
 * pickers from built-in demo lists, the offline store or the API. It also opens a customer search
 * popup and copies the chosen customer into ParentVM.General. Choosing a ref code writes its value
 * into ParentVM.General.intRefCodeID. The parent view model must be assigned before a ref code or
 * customer is chosen for that data to reach the order. InitPreset loads the two pickers one after
 * the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.JALDARA.APIModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Xamarin.Forms;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Enumerations;
using Daltelor.Core.APIModels.OutputModels;
using Rg.Plugins.Popup.Services;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class DeliveryOrderDetailsGeneralContentViewModel : PageViewModelBase
    {
        #region Constructor
        public DeliveryOrderDetailsGeneralContentViewModel()
        {
            InitCommands();
        }
        #endregion

        #region Private Variables

        private DeliveryOrderDetailsPageViewModel _parentVM;
        private List<ComboBoxOutputModel> _projectCodes = new List<ComboBoxOutputModel>();
        private ComboBoxOutputModel _selectedProjectCode;
        private List<ComboBoxOutputModel> _refCodes = new List<ComboBoxOutputModel>();
        private ComboBoxOutputModel _selectedRefCode;
        #endregion

        #region Public Property

        /// <summary>
        /// True in the demo app; otherwise it depends on whether the current server grants this
        /// access right. It is evaluated on every read.
        /// </summary>
        public bool charDOAllowToChangeDate => AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charDOAllowToChangeDate");
        public ICommand SearchCustomerCommand { get; private set; }

        /// <summary>
        /// Read from the current server info on each access, so the load methods check it at the
        /// time they run.
        /// </summary>
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        public DeliveryOrderDetailsPageViewModel ParentVM
        {
            get
            {
                return _parentVM;
            }
            set
            {
                SetProperty(ref _parentVM, value);
            }
        }
        public List<ComboBoxOutputModel> ProjectCodes
        {
            get { return _projectCodes; }

            set
            {
                SetProperty(ref _projectCodes, value);
            }
        }

        public ComboBoxOutputModel SelectedProjectCode
        {
            get { return _selectedProjectCode; }

            set
            {
                SetProperty(ref _selectedProjectCode, value);
            }
        }
        public List<ComboBoxOutputModel> RefCodes
        {
            get { return _refCodes; }

            set
            {
                SetProperty(ref _refCodes, value);
            }
        }

        /// <summary>
        /// The setter stores the selection first. For a non-null value it then converts
        /// varValueField to long and puts it on the parent's general model. Example: picking the
        /// item whose value is 1002 sets intRefCodeID to 1002. A null value, or a missing parent or
        /// General, leaves the order untouched.
        /// </summary>
        public ComboBoxOutputModel SelectedRefCode
        {
            get { return _selectedRefCode; }

            set
            {
                SetProperty(ref _selectedRefCode, value);
                if (value != null)
                {
                    if (ParentVM?.General != null)
                    {
                        ParentVM.General.intRefCodeID = Convert.ToInt64(_selectedRefCode.varValueField);
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        private void InitCommands()
        {
            // The command's enabled state comes from the base CanExecute. OnSearchCustomerCommand
            // refreshes it around its work.
            SearchCustomerCommand = new Command(OnSearchCustomerCommand, CanExecute);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Runs the loads in sequence, project codes before ref codes. Each load catches and
        /// reports its own failure, so a failed project code load does not stop the ref code load.
        /// </summary>
        public async Task InitPreset()
        {
            await LoadProjectCodesAsync();
            await LoadRefCodeAsync();
        }

        public async Task LoadProjectCodesAsync()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    // Sorting by bitIsDefault descending puts "- ALL -" (value 0) first.
                    // OrderByDescending is stable, so 1001 to 1003 keep their order behind it, and
                    // the default selection below becomes "- ALL -".
                    ProjectCodes = new List<ComboBoxOutputModel>{
                        new ComboBoxOutputModel { varValueField = 1001, varDisplayField = "Project Code 001", bitIsDefault = false },
                        new ComboBoxOutputModel { varValueField = 1002, varDisplayField = "Project Code 002", bitIsDefault = false },
                        new ComboBoxOutputModel { varValueField = 1003, varDisplayField = "Project Code 003", bitIsDefault = false },
                        new ComboBoxOutputModel { varValueField = 0, varDisplayField = "- ALL -", bitIsDefault = true },
                    }.OrderByDescending(m => m.bitIsDefault).ToList();
                }
                else
                {
                    List<ComboBoxOutputModel> data;
                    if (IsOfflineMode)
                    {
                        // The offline list is used in stored order without the default-first sort,
                        // so its first stored entry becomes the selection.
                        data = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_PROJECTCODE_ALL");
                        ProjectCodes = data;
                    }
                    else
                    {
                        data = await ApiHelper.GetComboBoxAsync("PROJECTCODE_ALL");
                        // API results are sorted so that entries flagged as default come first and
                        // are picked by FirstOrDefault below.
                        ProjectCodes = data.OrderByDescending(m => m.bitIsDefault).ToList();
                    }
                }
                // An empty list gives a null selection.
                SelectedProjectCode = ProjectCodes.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Any load or sort exception is logged and shown, and ProjectCodes keeps whatever
                // was last assigned to it.
                ErrorHelper.LogAndAlert("Failed to load Project Code Picker.", ex, null);
            }
        }

        public async Task LoadRefCodeAsync()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    // The demo list is ordered the same way as the project codes, so "- ALL -"
                    // with value 0 is selected by default.
                    RefCodes = new List<ComboBoxOutputModel>{
                        new ComboBoxOutputModel { varValueField = 1001, varDisplayField = "Ref Code 001" },
                        new ComboBoxOutputModel { varValueField = 1002, varDisplayField = "Ref Code 002", bitIsDefault = false },
                        new ComboBoxOutputModel { varValueField = 1003, varDisplayField = "Ref Code 003", bitIsDefault = false },
                        new ComboBoxOutputModel { varValueField = 0, varDisplayField = "- ALL -", bitIsDefault = true },
                    }.OrderByDescending(m => m.bitIsDefault).ToList();
                }
                else
                {

                    List<ComboBoxOutputModel> data;
                    if (IsOfflineMode)
                    {
                        data = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_REFCODE_ALL");
                        RefCodes = data;
                    }
                    else
                    {
                        data = await ApiHelper.GetComboBoxAsync("REFCODE_ALL");
                        RefCodes = data.OrderByDescending(m => m.bitIsDefault).ToList();
                    }
                }
                // This assignment goes through the SelectedRefCode setter, so when the parent and
                // General are already set, the default ref code's value is written to the order.
                // In the demo app that value is 0.
                SelectedRefCode = RefCodes.FirstOrDefault();

            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Ref Code Picker.", ex, null);
            }
        }
        #endregion

        #region Protected Method
        /// <summary>
        /// async void command handler. The busy flag and the command refresh surround the popup
        /// push, and the finally block resets them once the push has finished, not when the popup
        /// is closed.
        /// </summary>
        private async void OnSearchCustomerCommand()
        {
            IsPageBusy = true;
            CommandHelper.RefreshCommandCanExecute(new ICommand[] { SearchCustomerCommand });

            try
            {
                // If CreatePage does not return a PopupPage, page is null. The BindingContext read
                // then throws, and the catch logs and alerts.
                var page = DependencyService.Get<INavigationService>().CreatePage(typeof(SearchCustomerPopupPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;
                SearchCustomerPopupPageViewModel vm = page.BindingContext as SearchCustomerPopupPageViewModel;

                if (vm != null)
                {
                    // Restricts the customer search to the "DO" module before the popup is shown.
                    vm.SearchFilters.varModuleShortNm = "DO";
                    // The popup reports the chosen customer only through its PropertyChanged
                    // event. This subscription is how the selection gets back to the order.
                    vm.PropertyChanged += searchCustomer_PropertyChanged;
                }
                await PopupNavigation.Instance.PushAsync(page, true);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Customer Search Page", ex, null);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { SearchCustomerCommand });
            }
        }

        /// <summary>
        /// Acts only on the HasCustomerSelected notification. It copies the customer ID, short name
        /// and currency code into ParentVM.General, which must already be set.
        /// </summary>
        private void searchCustomer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SearchCustomerPopupPageViewModel.HasCustomerSelected))
            {
                // Continue only if customer is selected
                var vm = sender as SearchCustomerPopupPageViewModel;
                if (vm != null)
                {
                    ParentVM.General.intCustID = vm.SelectedCustomer.intCustID;
                    ParentVM.General.varCustShortNm = vm.SelectedCustomer.varCustShortNm;
                    ParentVM.General.charCurrCode = vm.SelectedCustomer.charCurrCode;
                }
            }
        }
        #endregion
    }
}
