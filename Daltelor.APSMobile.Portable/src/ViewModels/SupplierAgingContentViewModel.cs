/*
 * Loads one supplier's aging summary into Data for display, along with month-name labels for each
 * aging bucket. SuppID is copied into SearchFilters, and Search reads SearchFilters to choose
 * between demo figures, a row from the offline table and the server's aging endpoint. A filter
 * page can change the date range and then call Search. Setting IsFilterApplied here is passed on
 * to ParentVM so the hosting page shows the same filter state.
 */
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SupplierAgingContentViewModel : SearchPageViewModelBase
    {
        #region Private Members

        private long _suppID;
        private PageViewModelBase _parentVM;

        #endregion

        #region Public Properties

        public ICommand ViewPDChqDetailsCommand { get; private set; }
        public long SuppID
        {
            get => _suppID;
            set
            {
                SetProperty(ref _suppID, value);
                // Keeps the filter's supplier in step with SuppID, because both the online and
                // offline queries read SearchFilters.intSuppID rather than SuppID.
                SearchFilters.intSuppID = value;
            }
        }

        public PageViewModelBase ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }

        public override bool IsFilterApplied
        {
            get => base.IsFilterApplied;
            set
            {
                // Passed on to ParentVM when one is set, so the outer page's filter indicator
                // follows this view model.
                base.IsFilterApplied = value;
                if (ParentVM != null)
                {
                    ParentVM.IsFilterApplied = value;
                }
            }
        }

        public JALDARA.APIModels.InputModels.SupplierAgingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }
        /// <summary>
        /// The default range comes from the same FilterHelper calls that the filter page uses for
        /// its presets, so an unfiltered view and a reset filter ask for the same dates.
        /// </summary>
        private JALDARA.APIModels.InputModels.SupplierAgingInputModel _searchFilters = new JALDARA.APIModels.InputModels.SupplierAgingInputModel
        {
            dtTrxDateFrom = Helper.FilterHelper.GetFirstDayOfCurrentMonthButLastYear(),
            dtTrxDateTo = Helper.FilterHelper.GetLastDayOfCurrentMonthAndYear()
        };

        public JALDARA.APIModels.OutputModels.SupplierAgingOutputModel Data
        {
            get => _data;
            set => SetProperty(ref _data, value);
        }
        private JALDARA.APIModels.OutputModels.SupplierAgingOutputModel _data = new JALDARA.APIModels.OutputModels.SupplierAgingOutputModel();

        /// <summary>
        /// Each label steps back one more month from today and uses the current culture's month
        /// names; for a today in March, Label30Days shows March, Label150Days November and
        /// LabelMoreThan150Days October with a trailing plus. The values are computed on each read
        /// and never raise change notifications.
        /// </summary>
        public string Label30Days
        {
            get
            {
                return DateTime.Today.ToString("MMM yyyy");
            }
        }
        public string Label60Days
        {
            get
            {
                return DateTime.Today.AddMonths(-1).ToString("MMM yyyy");
            }
        }
        public string Label90Days
        {
            get
            {
                return DateTime.Today.AddMonths(-2).ToString("MMM yyyy");
            }
        }
        public string Label120Days
        {
            get
            {
                return DateTime.Today.AddMonths(-3).ToString("MMM yyyy");
            }
        }
        public string Label150Days
        {
            get
            {
                return DateTime.Today.AddMonths(-4).ToString("MMM yyyy");
            }
        }
        public string LabelMoreThan150Days
        {
            get
            {
                return DateTime.Today.AddMonths(-5).ToString("MMM yyyy") + "+";
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the search without awaiting it; errors are handled inside Search.
        /// </summary>
        public virtual async void LoadData()
        {
            await Search();
        }
        public async virtual Task Search()
        {
            // A call made while a search is running is dropped rather than queued.
            if (IsPageSearching)
                return;
            IsPageSearching = true;

            try
            {
                if (MCore.Helpers.AppHelper.IsDemoApp)
                {
                    Data = new JALDARA.APIModels.OutputModels.SupplierAgingOutputModel
                    {
                        decTotalAmt = "-20.79",
                        decTotalOverdueAmt = "300.00",
                        dec0 = "0.00",
                        dec30 = "-20.79",
                        dec60 = "0.00",
                        dec90 = "0.00",
                        dec120 = "0.00",
                        dec150 = "0.00",
                        decMoreThan150 = "0.00"
                    };
                }
                else if (MCore.Helpers.AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    // The offline table is queried by supplier only; the date range is not part of
                    // that query.
                    Data = await GetOfflineSupplierAgingAsync();
                }
                else
                {
                    // The date range is sent as yyyy-MM-dd query parameters.
                    Data = await MCore.Helpers.ApiHelper.GetAsync<JALDARA.APIModels.OutputModels.SupplierAgingOutputModel>(
                        $"api/v1.0/Supplier/GetSupplierAging?intSuppID={SearchFilters.intSuppID}" +
                        $"&dtTrxDateFrom={SearchFilters.dtTrxDateFrom:yyyy-MM-dd}" +
                        $"&dtTrxDateTo={SearchFilters.dtTrxDateTo:yyyy-MM-dd}");
                }
            }
            catch (Exception e)
            {
                // When the call throws, Data keeps its previous value.
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to load aging of this supplier.", e);
            }
            finally
            {
                IsPageSearching = false;
            }
        }
        private async Task<SupplierAgingOutputModel> GetOfflineSupplierAgingAsync()
        {
            var results = await Helper.OfflineDataHelper.SharedOfflineQueryAsync<JALDARA.APIModels.OutputModels.SupplierAgingOutputModel>
                ("SELECT *\n" +
                 "FROM mvwPur_SupplierAgingOfflineTbl\n" +
                string.Format("WHERE intSuppID = {0}", SearchFilters.intSuppID));
            // Returns the first matching row, or null when there is none, which then sets Data to
            // null.
            if (results != null && results.Count > 0)
            {
                return results.FirstOrDefault();
            }
            return null;
        }
        #endregion
    }
}
