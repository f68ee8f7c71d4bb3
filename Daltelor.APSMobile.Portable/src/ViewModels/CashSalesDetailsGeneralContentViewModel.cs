/*
 * Backs the general tab of the cash-sales details screen. It fills the project-code and ref-code
 * pickers from demo data, offline storage or the API, and writes each picked value's ID into
 * ParentVM.General. It also opens a customer search popup and copies the chosen customer into
 * ParentVM.General. Callers run InitPreset after creation. Results only reach the shared sale
 * record once ParentVM and its General are assigned, so ParentVM should be set before the pickers
 * load.
 */
using MCore = Daltelor.MCore;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Daltelor.MCore.ViewModels;
using System.Threading.Tasks;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.MCore.Enumerations;
using Daltelor.MCore.Helpers;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using System.Linq;
using System.Collections.Generic;
using Daltelor.MCore.Interfaces;
using Newtonsoft.Json;
using System.ComponentModel;
using Daltelor.JALDARA.APIModels;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using Daltelor.APSMobile.Portable.Helper;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CashSalesDetailsGeneralContentViewModel : PageViewModelBase
    {
        /// <summary>
        /// Both picker sources start as empty lists, so bindings never see null before the loaders
        /// replace them.
        /// </summary>
        private List<ComboBoxOutputModel> _projectCodes = new List<ComboBoxOutputModel>();
        private List<ComboBoxOutputModel> _refCodes = new List<ComboBoxOutputModel>();
        #region Fields
        /// <summary>
        /// The shared cash-sales page model; the picker setters and the customer callback write
        /// their results into its General record.
        /// </summary>
        private CashSalesDetailsPageViewModel _parentVM;
        private ComboBoxOutputModel _selectedProjectCode;
        private ComboBoxOutputModel _selectedRefCode;
        #endregion

        /// <summary>
        /// True in the demo app or when the current server grants the access right of the same
        /// name; in every other case the sale date stays fixed.
        /// </summary>
        public bool charCSAllowToChangeDate
        {
            get
            {
                if (AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charCSAllowToChangeDate"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #region Commands
        /// <summary>
        /// Opens the customer search popup; its CanExecute comes from the base class and is
        /// re-queried around each busy period.
        /// </summary>
        public ICommand SearchCustomerCommand { get; private set; }
        #endregion

        #region Properties
        public CashSalesDetailsPageViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }
        public List<ComboBoxOutputModel> ProjectCodes
        {
            get => _projectCodes;
            set => SetProperty(ref _projectCodes, value);
        }
        /// <summary>
        /// Setting this also pushes the option's value into ParentVM.General.intProjectCodeID. A
        /// null selection, such as from an empty list, leaves the stored ID unchanged.
        /// </summary>
        public ComboBoxOutputModel SelectedProjectCode
        {
            get => _selectedProjectCode;
            set
            {
                SetProperty(ref _selectedProjectCode, value);
                if (value != null)
                {
                    // ParentVM uninitialized issue.
                    if (ParentVM?.General != null)
                    {
                        // varValueField is converted to a long, so the demo's "- ALL -" option
                        // with value 0 stores an ID of 0.
                        ParentVM.General.intProjectCodeID = Convert.ToInt64(_selectedProjectCode.varValueField);
                    }
                }
            }
        }
        public List<ComboBoxOutputModel> RefCodes
        {
            get => _refCodes;
            set => SetProperty(ref _refCodes, value);
        }
        /// <summary>
        /// Same push as SelectedProjectCode, but into intRefCodeID.
        /// </summary>
        public ComboBoxOutputModel SelectedRefCode
        {
            get => _selectedRefCode;
            set
            {
                SetProperty(ref _selectedRefCode, value);
                if (value != null)
                {
                    // ParentVM uninitialized issue.
                    if (ParentVM?.General != null)
                    {
                        ParentVM.General.intRefCodeID = Convert.ToInt64(_selectedRefCode.varValueField);
                    }
                }
            }
        }
        #endregion
        public CashSalesDetailsGeneralContentViewModel()
        {
            InitCommands();
        }

        private void InitCommands()
        {
            SearchCustomerCommand = new Command(OnSearchCustomerCommand, CanExecute);
        }
        
        /// <summary>
        /// Loads the two pickers one after the other. Each loader catches its own errors, so a
        /// failed project-code load still lets the ref-code load run.
        /// </summary>
        public async Task InitPreset()
        {
            // Load Preset Params
            await LoadProjectCodesAsync();
            await LoadRefCodeAsync();
        }

        #region Picker Related
        /// <summary>
        /// Picks the source in order: demo list, then offline cache, then the API call. Afterwards
        /// it selects the first entry.
        /// </summary>
        public async Task LoadProjectCodesAsync()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    // Sorting descending on bitIsDefault puts the default "- ALL -" option (value
                    // 0) first, so it becomes the initial selection.
                    ProjectCodes = new List<ComboBoxOutputModel>() 
                    {
                        new ComboBoxOutputModel() { varValueField = 1001, varDisplayField = "Project Code 001", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = 1002, varDisplayField = "Project Code 002", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = 1003, varDisplayField = "Project Code 003", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = 0, varDisplayField = "- ALL -", bitIsDefault = true }
                    }.OrderByDescending(m => m.bitIsDefault).ToList();
                }
                else
                {
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        // The offline list is used in the order stored, unsorted, so its first
                        // stored entry becomes the selection.
                        ProjectCodes = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_PROJECTCODE_ALL");
                    }
                    else
                    {
                        var ProjectCodeList = await ApiHelper.GetComboBoxAsync("PROJECTCODE_ALL");
                        ProjectCodes = ProjectCodeList.OrderByDescending(m => m.bitIsDefault).ToList();
                    }
                }

                // FirstOrDefault gives null on an empty list, and the setter then skips the ID
                // write.
                SelectedProjectCode = ProjectCodes.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Errors are logged and shown to the user rather than rethrown, so InitPreset
                // always completes.
                ErrorHelper.LogAndAlert("Failed to load Project Code Picker.", ex);
                return;
            }
        }
        public async Task LoadRefCodeAsync()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    RefCodes = new List<ComboBoxOutputModel>()
                    {
                        new ComboBoxOutputModel() { varValueField = 1001, varDisplayField = "Ref Code 001"},
                        new ComboBoxOutputModel() { varValueField = 1002, varDisplayField = "Ref Code 002", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = 1003, varDisplayField = "Ref Code 003", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = 0, varDisplayField = "- ALL -", bitIsDefault = true }
                    }.OrderByDescending(m => m.bitIsDefault).ToList();
                }
                else
                {
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        RefCodes = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_REFCODE_ALL");
                    }
                    else
                    {
                        var RefCodeList = await ApiHelper.GetComboBoxAsync("REFCODE_ALL");
                        RefCodes = RefCodeList.OrderByDescending(m => m.bitIsDefault).ToList();
                    }
                }

                SelectedRefCode = RefCodes.FirstOrDefault();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Ref Code Picker.", ex);
                return;
            }
        }

        #endregion

        #region Command Related
        /// <summary>
        /// Marks the page busy, builds the search popup, filters it to the CS module and subscribes
        /// to its changes before showing it.
        /// </summary>
        private async void OnSearchCustomerCommand()
        {
            IsPageBusy = true;
            CommandHelper.RefreshCommandCanExecute(new ICommand[] { SearchCustomerCommand });
            try
            {
                var page = DependencyService.Get<INavigationService>().CreatePage(typeof(SearchCustomerPopupPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;
                if (page.BindingContext is SearchCustomerPopupPageViewModel vm)
                {
                    vm.SearchFilters.varModuleShortNm = "CS";
                    // The customer choice comes back only through this PropertyChanged
                    // subscription, not through the awaited push.
                    vm.PropertyChanged += searchCustomer_PropertyChanged;
                }

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Customer Search Page", ex);
            }
            finally
            {
                // Runs once the push has been awaited, so the page is no longer busy while the
                // popup may still be open.
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { SearchCustomerCommand });
            }
        }

        #endregion

        #region CallBack
        /// <summary>
        /// Reacts only to the popup's HasCustomerSelected notification. Other property changes on
        /// the search model are ignored.
        /// </summary>
        private void searchCustomer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasCustomerSelected")
            {
                if (sender is SearchCustomerPopupPageViewModel vm)
                {
                    // Copies the ID, short name and currency code of the selected customer into
                    // the shared sale record.
                    ParentVM.General.intCustID = vm.SelectedCustomer.intCustID;
                    ParentVM.General.varCustShortNm = vm.SelectedCustomer.varCustShortNm;
                    ParentVM.General.charCurrCode = vm.SelectedCustomer.charCurrCode;
                }
            }
        }
        #endregion
    }
}
