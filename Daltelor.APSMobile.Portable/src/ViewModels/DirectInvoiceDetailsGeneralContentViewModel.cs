/*
 * Backs the general tab of a direct invoice details page. It loads the project-code and ref-code
 * picker lists, selects the first entry in each, and lets the user pick a customer through a
 * popup. Each list comes from a fixed demo list, an offline store or the API, depending on
 * AppHelper flags that are checked on every load. The selected ref code and the chosen customer
 * are written into ParentVM.General, the header record shared with the parent page view model.
 * ParentVM should therefore be assigned before InitPreset runs; the ref-code write is skipped
 * while ParentVM or its General is null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Xamarin.Forms;
using Daltelor.MCore.Interfaces;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class DirectInvoiceDetailsGeneralContentViewModel : PageViewModelBase
    {
        #region -- Public Properties  --
        /// <summary>
        /// True in the demo app without asking the server. Otherwise it is true only when the
        /// current server grants the right named charDIAllowToChangeDate. It is evaluated on every
        /// get, so the answer is never cached.
        /// </summary>
        public bool charDIAllowToChangeDate => AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charDIAllowToChangeDate");
        public ICommand SearchCustomerCommand { get; private set; }

        private DirectInvoiceDetailsPageViewModel _parentVM;
        public DirectInvoiceDetailsPageViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }

        #region ProjectCode
        /// <summary>
        /// Starts as an empty list rather than null, so bindings have something to show before
        /// LoadProjectCodesAsync finishes.
        /// </summary>
        private List<ComboBoxOutputModel> _projectCodes = new List<ComboBoxOutputModel>();
        public List<ComboBoxOutputModel> ProjectCodes
        {
            get => _projectCodes;
            set => SetProperty(ref _projectCodes, value);
        }

        private ComboBoxOutputModel _selectedProjectCode;
        public ComboBoxOutputModel SelectedProjectCode
        {
            get => _selectedProjectCode;
            // The value is only stored and announced here. Unlike SelectedRefCode, nothing in this
            // class copies the project code into ParentVM.General.
            set
            {
                SetProperty(ref _selectedProjectCode, value);
            }
        }
        #endregion

        #region RefCode
        private List<ComboBoxOutputModel> _refCodes = new List<ComboBoxOutputModel>();
        public List<ComboBoxOutputModel> RefCodes
        {
            get => _refCodes;
            set => SetProperty(ref _refCodes, value);
        }

        private ComboBoxOutputModel _selectedRefCode;
        public ComboBoxOutputModel SelectedRefCode
        {
            get => _selectedRefCode;
            set
            {
                SetProperty(ref _selectedRefCode, value);
                // A null selection, as from an empty list, leaves intRefCodeID unchanged.
                if (value != null)
                {
                    if (ParentVM?.General != null)
                    {
                        // Convert.ToInt64 throws if varValueField can't be converted. When the
                        // selection is set from LoadRefCodeAsync, that exception is caught there
                        // and shown as a load failure. Example: the demo list selects '- ALL -',
                        // so intRefCodeID becomes 0.
                        ParentVM.General.intRefCodeID = Convert.ToInt64(_selectedRefCode.varValueField);
                    }
                }
            }
        }
        #endregion
        #endregion

        public DirectInvoiceDetailsGeneralContentViewModel()
        {
            InitCommands();
        }

        #region -- Private Helpers --
        private void InitCommands()
        {
            SearchCustomerCommand = new Command(OnSearchCustomerCommand, CanExecute);
        }
        #endregion

        #region -- Public helpers --
        /// <summary>
        /// Runs the two loads one after the other, project codes first. Each load catches its own
        /// errors, so a failed project-code load does not stop the ref-code load.
        /// </summary>
        public async Task InitPreset()
        {
            await this.LoadProjectCodesAsync();
            await this.LoadRefCodeAsync();
        }

        public async Task LoadProjectCodesAsync()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    // OrderByDescending on bitIsDefault puts the entry marked true first and keeps
                    // the others in their listed order, because LINQ ordering is stable. The
                    // result is '- ALL -', 1001, 1002, 1003.
                    ProjectCodes = new List<ComboBoxOutputModel>()
                        {
                            new ComboBoxOutputModel() { varValueField = 1001, varDisplayField = "Project Code 001", bitIsDefault = false },
                            new ComboBoxOutputModel() { varValueField = 1002, varDisplayField = "Project Code 002", bitIsDefault = false},
                            new ComboBoxOutputModel() { varValueField = 1003, varDisplayField = "Project Code 003", bitIsDefault = false},
                            new ComboBoxOutputModel() { varValueField = 0,varDisplayField = "- ALL -", bitIsDefault = true }
                        }.OrderByDescending(m => m.bitIsDefault).ToList();
                }
                else
                {
                    List<ComboBoxOutputModel> comboBoxes;
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer == true)
                    {
                        // Offline lists are used in their stored order; unlike the online branch,
                        // they are not re-sorted by bitIsDefault.
                        comboBoxes = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_PROJECTCODE_ALL");
                        ProjectCodes = comboBoxes;
                    }
                    else
                    {
                        comboBoxes = await ApiHelper.GetComboBoxAsync("PROJECTCODE_ALL", "");
                        ProjectCodes = comboBoxes.OrderByDescending(m => m.bitIsDefault).ToList();
                    }
                }

                // Picks the first entry, which after sorting is the default one. For an empty list
                // the selection becomes null.
                SelectedProjectCode = ProjectCodes.FirstOrDefault();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Project Code Picker.", ex);
            }
        }

        public async Task LoadRefCodeAsync()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    RefCodes =
                        new List<ComboBoxOutputModel>
                        {
                            new ComboBoxOutputModel {varValueField = 1001, varDisplayField = "Ref Code 001"},
                            new ComboBoxOutputModel {varValueField = 1002, varDisplayField = "Ref Code 002", bitIsDefault = false},
                            new ComboBoxOutputModel {varValueField = 1003, varDisplayField = "Ref Code 003", bitIsDefault = false},
                            new ComboBoxOutputModel {varValueField = 0, varDisplayField = "- ALL -", bitIsDefault = true}
                        }.OrderByDescending(m => m.bitIsDefault).ToList();
                }
                else
                {
                    List<ComboBoxOutputModel> comboBoxes;
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer == true)
                    {
                        comboBoxes = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_REFCODE_ALL");
                        RefCodes = comboBoxes;
                    }
                    else
                    {
                        comboBoxes = await ApiHelper.GetComboBoxAsync("REFCODE_ALL", "");
                        RefCodes = comboBoxes.OrderByDescending(m => m.bitIsDefault).ToList();
                    }
                }

                // Setting SelectedRefCode here also pushes its value into ParentVM.General through
                // the property setter.
                SelectedRefCode = RefCodes.FirstOrDefault();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Ref Code Picker.", ex);
            }
        }

        private async void OnSearchCustomerCommand()
        {
            // Sets the page busy and refreshes the command's CanExecute while the popup is being
            // built.
            this.IsPageBusy = true; CommandHelper.RefreshCommandCanExecute(SearchCustomerCommand);

            try
            {
                var popup = DependencyService.Get<INavigationService>().CreatePage(typeof(SearchCustomerPopupPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;

                if (popup.BindingContext is SearchCustomerPopupPageViewModel searchCustomer)
                {
                    // Set before the popup is shown, so the popup starts with module short name DO
                    // in its filters.
                    searchCustomer.SearchFilters.varModuleShortNm = "DO";
                    // Each invocation subscribes to the new popup's own view model. That handler
                    // is the only path by which a chosen customer reaches this page.
                    searchCustomer.PropertyChanged += searchCustomer_PropertyChanged;
                }

                // The busy flag is cleared in finally once PushAsync returns, not when the user
                // closes the popup.
                await PopupNavigation.Instance.PushAsync(popup);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Customer Search Page", ex);
            }
            finally { this.IsPageBusy = false; CommandHelper.RefreshCommandCanExecute(SearchCustomerCommand); }
        }
        #endregion

        #region -- Events --
        void searchCustomer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Acts only on the HasCustomerSelected notification; the popup's other property
            // changes are ignored.
            if (e.PropertyName == nameof(SearchCustomerPopupPageViewModel.HasCustomerSelected))
            {
                if (sender is SearchCustomerPopupPageViewModel vm)
                {
                    // Copies the selected customer's id, short name, currency and customer type
                    // into the shared header. Other header fields are left as they were.
                    ParentVM.General.intCustID = vm.SelectedCustomer.intCustID;
                    ParentVM.General.varCustShortNm = vm.SelectedCustomer.varCustShortNm;
                    ParentVM.General.charCurrCode = vm.SelectedCustomer.charCurrCode;
                    ParentVM.General.charCustType = vm.SelectedCustomer.charCustType;
                }
            }
        }

        #endregion
    }
}
