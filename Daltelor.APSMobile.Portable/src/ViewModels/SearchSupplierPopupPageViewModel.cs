/*
 * Backs a popup that searches suppliers, shows the results page by page and hands the chosen
 * supplier back when the popup closes. Search resets paging and the list, then fills Suppliers
 * from demo rows, the local offline database or the server API. Its finally block works out the
 * load-more and empty flags by comparing SupplierCount with the number of items loaded.
 * LoadMoreData fetches the next page from the same source and appends it, sharing the
 * SearchFilters page number with Search, while IsPageSearching keeps the two from overlapping.
 * OnSelectCommand sets HasSupplierSelected and pops the popup, so the caller reads
 * SelectedSupplier after the pop.
 */
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SearchSupplierPopupPageViewModel : SearchPageViewModelBase
    {
        #region Private Members

        /// <summary>
        /// True while SupplierCount exceeds the number of loaded rows; LoadMoreData does nothing
        /// unless it is set.
        /// </summary>
        private bool _isLoadOnDemandEnabled;
        /// <summary>
        /// Set just before the popup closes through SelectCommand; leaving through the back command
        /// does not set it.
        /// </summary>
        private bool _hasSupplierSelected;
        private JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel _selectedSupplier;
        /// <summary>
        /// Total matching rows as reported by the data source, not the number loaded; it is
        /// compared with Suppliers.Count to decide whether more pages exist.
        /// </summary>
        private long _supplierCount;
        private bool _isSuppliersEmpty;

        #endregion

        #region Public Properties

        public ICommand SelectCommand { get; private set; }

        /// <summary>
        /// Read on every access, so a change of server changes which source Search and LoadMoreData
        /// query.
        /// </summary>
        public bool IsOfflineMode { get => MCore.Helpers.AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer; }

        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }

        public bool HasSupplierSelected
        {
            get => _hasSupplierSelected;
            set => SetProperty(ref _hasSupplierSelected, value);
        }

        public JALDARA.APIModels.InputModels.SupplierPopupSearchInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }
        /// <summary>
        /// Holds the search key and paging state sent to the API and read by the offline queries;
        /// Search sets the page to 1 and LoadMoreData advances it.
        /// </summary>
        private JALDARA.APIModels.InputModels.SupplierPopupSearchInputModel _searchFilters = new JALDARA.APIModels.InputModels.SupplierPopupSearchInputModel();

        public JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel SelectedSupplier
        {
            get => _selectedSupplier;
            set
            {
                // A supplier whose varStatus reads suspended in any letter case is refused: a
                // toast is shown, the field keeps its previous value and no change is raised. The
                // offline row query fills varStatus with Suspended for any charStatus other than
                // A.
                if (value?.varStatus?.ToUpper() == "suspended".ToUpper())
                {
                    DependencyService.Get<MCore.Interfaces.IToastMessageService>().ShortAlert("Supplier Suspended!");
                    return;
                }
                SetProperty(ref _selectedSupplier, value);
            }
        }

        public ObservableCollection<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel> Suppliers
        {
            get => _suppliers;
            set
            {
                SetProperty(ref _suppliers, value);
                // Only assigning a whole new collection runs this logic; Search and LoadMoreData
                // change the existing collection in place, so their finally blocks set the flags
                // instead. For a non-empty list the total comes from the first row's
                // intRecordCount, e.g. a total of 45 with 20 rows enables load on demand.
                if (value.IsNullOrEmpty())
                {
                    SupplierCount = 0;
                    IsSuppliersEmpty = true;
                    IsLoadOnDemandEnabled = false;
                }
                else
                {
                    SupplierCount = value.FirstOrDefault().intRecordCount;
                    IsSuppliersEmpty = false;
                    IsLoadOnDemandEnabled = SupplierCount > value.Count;
                }
            }
        }
        private ObservableCollection<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel> _suppliers = new ObservableCollection<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel>();

        public long SupplierCount
        {
            get => _supplierCount;
            set
            {
                SetProperty(ref _supplierCount, value);
            }
        }

        public bool IsSuppliersEmpty
        {
            get => _isSuppliersEmpty;
            set
            {
                SetProperty(ref _isSuppliersEmpty, value);
            }
        }

        #endregion

        #region Constructor

        public SearchSupplierPopupPageViewModel()
        {
            InitCommands();
        }

        #endregion

        #region Commands

        protected override void InitCommands()
        {
            SelectCommand = new Command(OnSelectCommand);
        }

        /// <summary>
        /// Exceptions from the search are caught inside Search, so this async void handler does not
        /// surface them.
        /// </summary>
        protected override async void OnSearchCommand()
        {
            await Search();
        }

        protected async override void OnSearchbarCompletedCommand()
        {
            await Search();
        }

        #endregion

        #region Command Methods

        public async virtual Task Search()
        {
            // A call made while a search is running returns at once, so repeated taps do not
            // interleave two result sets.
            if (IsPageSearching) return;
            IsPageSearching = true;

            // Everything from the previous search is reset before any source is queried, so a
            // failed search leaves an empty list on page 1.
            IsLoadOnDemandEnabled = false;
            Suppliers.Clear();
            SupplierCount = 0;
            IsSuppliersEmpty = false;
            SearchFilters.intCurrentPageNo = 1;

            try
            {
                // Demo mode uses five fixed rows and sets the count to 5, so the finally block
                // turns load on demand off.
                if (MCore.Helpers.AppHelper.IsDemoApp)
                {
                    ObservableCollection<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel> mockSupplier = new ObservableCollection<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel>
                {
                    new JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel{varSuppShortNm="99 AUTOMOTIVE SDN BHD",intSuppID=1001,charRef="P99",charSuppType="CR",varSuppGrpNm="OTHER",charStatus="ACTIVE",decCreditLimit=24699.20M },
                    new JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel{varSuppShortNm="KEMUNCHAK PARTS & ACCESSORIES",intSuppID=1001,charRef="K002",charSuppType="CR",varSuppGrpNm="OTHER",charStatus="ACTIVE",decCreditLimit=24699.20M},
                    new JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel{varSuppShortNm="JOHN DOE",intSuppID=1001,charRef="900101010001",charSuppType="CR",varSuppGrpNm="OTHER",charStatus="ACTIVE",decCreditLimit=24699.20M },
                    new JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel{varSuppShortNm="A TEAM PARTS SUPPLY",intSuppID=1001,charRef="A009",charSuppType="CR",varSuppGrpNm="OTHER",charStatus="ACTIVE",decCreditLimit=24699.20M },
                    new JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel{varSuppShortNm="BMT MOTOR TRADING",intSuppID=1001,charRef="B002",charSuppType="CR",varSuppGrpNm="OTHER",charStatus="INACTIVE",decCreditLimit=24699.20M }
                };

                    if (!mockSupplier.IsNullOrEmpty())
                    {
                        Suppliers.AddRange(mockSupplier);
                        // The first row carries the total, as it does for the other sources.
                        Suppliers.FirstOrDefault().intRecordCount = mockSupplier.Count;
                        SupplierCount = mockSupplier.Count;
                        return;
                    }

                }
                else if (IsOfflineMode)
                {
                    // Offline mode runs the count query first and skips the row query when nothing
                    // matches, which leaves SupplierCount at 0 and IsSuppliersEmpty true.
                    long count = await GetOfflineSupplierCountAsync();
                    if (count > 0)
                    {
                        List<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel> output = (await GetOfflineSuppliersAsync()) as List<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel>;
                        if (!output.IsNullOrEmpty())
                        {
                            Suppliers.AddRange(output);
                            // The separately counted total is stamped on the first row so it
                            // carries it the way a server row does.
                            Suppliers.FirstOrDefault().intRecordCount = count;
                            SupplierCount = count;
                            return;
                        }
                    }
                }
                else
                {
                    // The server returns the page named in SearchFilters, and the first row's
                    // intRecordCount supplies the total number of matches.
                    var suppliers = await MCore.Helpers.ApiHelper.PostAsync<List<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel>>(
                         "api/v1.0/Supplier/GetSupplierPopUpSearch", SearchFilters);
                    if(!suppliers.IsNullOrEmpty())
                    {
                        Suppliers.AddRange(suppliers);
                        SupplierCount = suppliers.FirstOrDefault().intRecordCount;
                    }       
                }
            }
            catch (Exception e)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to search for customers.", e);
            }
            finally
            {
                // Runs on every path, including the early returns and errors: e.g. a total of 45
                // with 20 rows loaded keeps load on demand on, and a total of 0 marks the list
                // empty.
                IsLoadOnDemandEnabled = SupplierCount > Suppliers.Count;
                IsSuppliersEmpty = SupplierCount <= 0;
                IsPageSearching = false;
            }
        }

        public async virtual Task LoadMoreData()
        {
            // Nothing is fetched when all rows are already loaded or when any search is running.
            if (!IsLoadOnDemandEnabled || IsPageSearching) return;

            // Kept so a failed fetch can put the page number back: page 2 goes to 3, the fetch
            // fails, it returns to 2, and the next attempt asks for 3 again.
            long lastPageNo = SearchFilters.intCurrentPageNo;

            try
            {
                IsPageSearching = true;
                SearchFilters.intCurrentPageNo++;
                IEnumerable<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel> suppliers;
                // Offline reads the next page without recounting; the total found by Search still
                // bounds paging.
                if (IsOfflineMode)
                {
                    suppliers = await GetOfflineSuppliersAsync();
                }
                else
                {
                    suppliers = await MCore.Helpers.ApiHelper.PostAsync<List<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel>>(
                    "api/v1.0/Supplier/GetSupplierPopUpSearch", SearchFilters);
                }
                Suppliers.AddRange(suppliers);
            }
            catch (Exception e)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert(e);
                SearchFilters.intCurrentPageNo = lastPageNo;
            }
            finally
            {
                // With a total of 45 and pages of 20, the flag stays on at 40 rows loaded and goes
                // off at 45.
                IsLoadOnDemandEnabled = SupplierCount > Suppliers.Count;
                IsPageSearching = false;
            }
        }

        protected async virtual Task<long> GetOfflineSupplierCountAsync()
        {
            // The key is wrapped in percent signs for a contains match, so "abc" becomes "%abc%";
            // a null key concatenates as empty, giving "%%", which matches every non-null value.
            // The same four columns are tested as in the row query, so the count agrees with the
            // rows that get paged.
            string searchKey = "%" + SearchFilters.varSearchKey + "%";
            var result = await Helper.OfflineDataHelper.SharedOfflineQueryAsync<Daltelor.APSMobile.Portable.Models.RecordCount>
                ("SELECT COUNT(*) AS intRecordCount FROM mvwPur_SupplierForOfflineTbl s\n" +
                "WHERE ( s.varSuppNm LIKE ?\n" +
                "OR s.varSuppShortNm LIKE ?\n" +
                "OR s.charRef LIKE ?\n" +
                "OR s.intSuppID LIKE ? )\n",
                searchKey, searchKey, searchKey, searchKey
                );
            if (!result.IsNullOrEmpty())
            {
                return result.FirstOrDefault().intRecordCount;
            }
            else
            {
                return 0;
            }
        }

        protected async virtual Task<List<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel>> GetOfflineSuppliersAsync()
        {
            string searchKey = "%" + SearchFilters.varSearchKey + "%";
            // Rows are ordered by short name and then type so pages stay consistent across calls.
            // LIMIT offset, count skips the earlier pages, e.g. page 3 at 20 per page gives LIMIT
            // 40, 20. varStatus is derived here from charStatus: A is Active and anything else is
            // Suspended.
            return await Helper.OfflineDataHelper.SharedOfflineQueryAsync<JALDARA.APIModels.OutputModels.SupplierPopupSearchOutputModel>
                ("SELECT\n" +
                "	s.intSuppID\n" +
                ", s.varSuppShortNm\n" +
                ", cu.decCurrRate\n" +
                ", cu.charCurrCode\n" +
                ", s.charRef\n" +
                ", s.charStatus\n" +
                ", CASE WHEN s.charStatus = 'A' THEN 'Active' ELSE 'Suspended' END as varStatus\n" +
                ", s.charSuppType\n" +
                ", sg.varSuppGrpNm\n" +
                ", s.decCreditLimit\n" +
                "FROM mvwPur_SupplierForOfflineTbl s\n" +
                "LEFT JOIN mvwActivePur_SupplierGroupTbl sg ON s.intSuppGrpId = sg.intSuppGrpId\n" +
                "LEFT JOIN Adm_CurrencyTbl cu ON s.intCurrID = cu.intCurrID\n" +
                "WHERE ( s.varSuppNm LIKE ?\n" +
                "OR s.varSuppShortNm LIKE ?\n" +
                "OR s.charRef LIKE ?\n" +
                "OR s.intSuppID LIKE ? )\n" +
                $"ORDER BY s.varSuppShortNm, s.charSuppType\n" +
                string.Format("LIMIT {0}, {1}",
                (SearchFilters.intCurrentPageNo - 1) * SearchFilters.intCountPerPage,
                SearchFilters.intCountPerPage),
                searchKey, searchKey, searchKey, searchKey);
        }

        private async void OnSelectCommand()
        {
            // Without a selection the popup stays open and a toast asks for one.
            if (SelectedSupplier == null)
            {
                DependencyService.Get<MCore.Interfaces.IToastMessageService>().LongAlert("Please select a supplier.");
                return;
            }
            try
            {
                // Marks the page busy and refreshes the command so its can-execute state is
                // re-read while the pop runs; the finally block undoes both.
                IsPageBusy = true;
                Helper.CommandHelper.RefreshCommandCanExecute(SelectCommand);

                // Set before popping so code that runs once the popup closes already sees the
                // choice.
                HasSupplierSelected = true;
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception e)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to select supplier.", e);
            }
            finally
            {
                IsPageBusy = false;
                Helper.CommandHelper.RefreshCommandCanExecute(SelectCommand);
            }
        }

        protected async override void OnBackCommand()
        {
            // Closes the popup without setting HasSupplierSelected.
            await PopupNavigation.Instance.PopAsync();
        }

        #endregion
    }
}
