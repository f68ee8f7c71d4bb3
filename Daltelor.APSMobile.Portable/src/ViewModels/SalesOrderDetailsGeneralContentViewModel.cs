/*
 * Backs the general tab of a sales order. It fills the project-code and ref-code pickers from a
 * fixed demo list, an offline store or the API. It writes each picked value, and any customer
 * chosen in a search popup, into ParentVM.General. Picker values reach the parent only through the
 * Selected* setters, so ParentVM and its General must be set before a selection is loaded or made,
 * or the ID is not written. InitPreset loads the two lists one after the other, and each load ends
 * by selecting the first entry of its list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SalesOrderDetailsGeneralContentViewModel : PageViewModelBase
    {
        /// <summary>
        /// Both lists start empty rather than null, so bindings have something to show before the
        /// first load replaces them.
        /// </summary>
        private List<ComboBoxOutputModel> _projectCodes = new List<ComboBoxOutputModel>();
        private List<ComboBoxOutputModel> _refCodes = new List<ComboBoxOutputModel>();
        private SalesOrderDetailsPageViewModel _parentVM;

        #region Properties

        public ICommand SearchCustomerCommand { get; private set; }
        /// <summary>
        /// Read on every access, so each load picks its source from whichever server is current at
        /// the time of the call.
        /// </summary>
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        private ComboBoxOutputModel _selectedProjectCode;
        private ComboBoxOutputModel _selectedRefCode;

        public SalesOrderDetailsPageViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }
        public List<ComboBoxOutputModel> ProjectCodes
        {
            get { return _projectCodes; }
            set { SetProperty(ref _projectCodes, value); }
        }

        /// <summary>
        /// SetProperty runs first. Then a non-null value's varValueField is converted to long and
        /// stored as intProjectCodeID, e.g. picking the demo "Project Code 002" writes 1002. A null
        /// value, or a parent with no General yet, leaves the stored ID as it was.
        /// </summary>
        public ComboBoxOutputModel SelectedProjectCode
        {
            get { return _selectedProjectCode; }
            set
            {
                SetProperty(ref _selectedProjectCode, value);

                if (value != null)
                {
                    if (ParentVM?.General != null)
                    {
                        ParentVM.General.intProjectCodeID = Convert.ToInt64(_selectedProjectCode.varValueField);
                    }
                }
            }
        }

        public List<ComboBoxOutputModel> RefCodes
        {
            get { return _refCodes; }
            set { SetProperty(ref _refCodes, value); }
        }

        /// <summary>
        /// Same rule as SelectedProjectCode: only a non-null choice with ParentVM.General present
        /// updates intRefCodeID.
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
        #region Constructor
        public SalesOrderDetailsGeneralContentViewModel()
        {
            InitCommands();
        }
        #endregion
        #region Methods
        private void InitCommands()
        {
            SearchCustomerCommand = new Command(OnSearchCustomerCommand, CanExecute);
        }
        /// <summary>
        /// Project codes are awaited before ref codes start loading. Each load catches its own
        /// errors, so a failed first load does not stop the second.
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
                // Sorting on bitIsDefault puts the single default entry, "- ALL -" with value 0,
                // first, so the demo selection writes an ID of 0.
                if (AppHelper.IsDemoApp)
                {
                    this.ProjectCodes = new List<ComboBoxOutputModel>()
                    {
                        new ComboBoxOutputModel {varValueField = 1001,varDisplayField = "Project Code 001", bitIsDefault = false},
                        new ComboBoxOutputModel {varValueField = 1002,varDisplayField = "Project Code 002", bitIsDefault = false},
                        new ComboBoxOutputModel {varValueField = 1003,varDisplayField = "Project Code 003", bitIsDefault = false},
                        new ComboBoxOutputModel {varValueField = 0,varDisplayField = "- ALL -", bitIsDefault = true}
                    }.OrderByDescending(m => m.bitIsDefault).ToList();
                }
                else
                {
                    if (IsOfflineMode)
                    {
                        // The offline list is used in the order it is stored, unlike the API list
                        // below, which is sorted with default entries first.
                        var data = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_PROJECTCODE_ALL");

                        this.ProjectCodes = data;
                    }
                    else
                    {
                        var data = await ApiHelper.GetComboBoxAsync("PROJECTCODE_ALL");

                        this.ProjectCodes = data.OrderByDescending(m => m.bitIsDefault).ToList();
                    }
                }

                // Selecting the first entry pushes its value to the parent through the setter. An
                // empty list gives null and leaves the parent's ID unchanged.
                this.SelectedProjectCode = ProjectCodes.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Any failure in fetching, sorting or selecting is logged and shown to the user
                // instead of propagating to the awaiting caller.
                ErrorHelper.LogAndAlert("Failed to load Project Code Picker.", ex);
            }
        }
        public async Task LoadRefCodeAsync()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    this.RefCodes = new List<ComboBoxOutputModel>()
                    {
                        new ComboBoxOutputModel {varValueField = 1001,varDisplayField = "Ref Code 001" },
                        new ComboBoxOutputModel {varValueField = 1002,varDisplayField = "Ref Code 002", bitIsDefault = false},
                        new ComboBoxOutputModel {varValueField = 1003,varDisplayField = "Ref Code 003", bitIsDefault = false},
                        new ComboBoxOutputModel {varValueField = 0,varDisplayField = "- ALL -", bitIsDefault = true}
                    }.OrderByDescending(m => m.bitIsDefault).ToList();
                }
                else
                {
                    if (IsOfflineMode)
                    {
                        var data = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_REFCODE_ALL");

                        this.RefCodes = data;
                    }
                    else
                    {
                        var data = await ApiHelper.GetComboBoxAsync("REFCODE_ALL");

                        this.RefCodes = data.OrderByDescending(m => m.bitIsDefault).ToList();
                    }
                }

                this.SelectedRefCode = RefCodes.FirstOrDefault();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Ref Code Picker.", ex);
            }
        }

        /// <summary>
        /// Marks the page busy and refreshes the command so its CanExecute is re-queried while the
        /// popup opens. Both steps are undone after the push, whether it succeeded or failed.
        /// </summary>
        private async void OnSearchCustomerCommand()
        {
            this.IsPageBusy = true;
            CommandHelper.RefreshCommandCanExecute(SearchCustomerCommand);

            try
            {
                var searchCustomerPage = DependencyService.Get<Daltelor.MCore.Interfaces.INavigationService>().CreatePage(typeof(SearchCustomerPopupPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;

                if(searchCustomerPage.BindingContext is SearchCustomerPopupPageViewModel vm)
                {
                    // Sets the popup's module filter to "SO" before the page is shown.
                    vm.SearchFilters.varModuleShortNm = "SO";
                    // This subscription is the only path by which the chosen customer reaches this
                    // order.
                    vm.PropertyChanged += searchCustomer_PropertyChanged;
                }

                await PopupNavigation.Instance.PushAsync(searchCustomerPage);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Customer Search Page", ex);
            }

            this.IsPageBusy = false;
            CommandHelper.RefreshCommandCanExecute(SearchCustomerCommand);
        }

        /// <summary>
        /// Acts only when the popup raises HasCustomerSelected. It then copies five fields of the
        /// popup's SelectedCustomer into ParentVM.General, overwriting the customer fields already
        /// there.
        /// </summary>
        private void searchCustomer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "HasCustomerSelected")
            {
                if(sender is SearchCustomerPopupPageViewModel vm)
                {
                    this.ParentVM.General.intCustID = vm.SelectedCustomer.intCustID;
                    this.ParentVM.General.varCustShortNm = vm.SelectedCustomer.varCustShortNm;
                    this.ParentVM.General.charCurrCode = vm.SelectedCustomer.charCurrCode;
                    this.ParentVM.General.charCustType = vm.SelectedCustomer.charCustType;
                    this.ParentVM.General.charRef = vm.SelectedCustomer.charRef;
                }
            }
        }
        #endregion
    }
}
