/*
 * Loads the branches that belong to one customer, along with a count and an empty flag for the
 * view. LoadData takes fixed sample branches in the demo app, runs a local query when the current
 * server is offline, and calls the web API otherwise, assigning the result to Branches. Whatever
 * happens, the finally block derives ItemCount and IsBranchesEmpty from Branches, so both match
 * the list left in place after the load. CustID must be set first, and IsPageSearching stops a
 * second load from starting while one is running.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Controls;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CustomerDetailsBranchesContentViewModel : SearchPageViewModelBase
    {
        #region Fields

        private long _custID;
        private int _itemCount;
        /// <summary>
        /// Starts as an empty list so Branches is not null before the first load.
        /// </summary>
        private List<CustomerDetailsBranchesOutputModel> _branches = new List<CustomerDetailsBranchesOutputModel>();
        /// <summary>
        /// True before any load, which matches the empty initial list.
        /// </summary>
        private bool _isBranchesEmpty = true;

        #endregion

        #region Properties

        public long CustID
        {
            get => _custID;
            set => SetProperty(ref _custID, value, nameof(CustID));
        }

        public List<CustomerDetailsBranchesOutputModel> Branches
        {
            get => _branches;
            set => SetProperty(ref _branches, value, nameof(Branches));
        }

        public int ItemCount
        {
            get => _itemCount;
            set => SetProperty(ref _itemCount, value, nameof(ItemCount));
        }

        public bool IsBranchesEmpty
        {
            get => _isBranchesEmpty;
            set => SetProperty(ref _isBranchesEmpty, value, nameof(IsBranchesEmpty));
        }
        #endregion

        #region Data Loaders
        /// <summary>
        /// Declared async void, so callers cannot await it; results show up through the property
        /// setters.
        /// </summary>
        public async void LoadData()
        {
            if (IsPageSearching)
                return;

            try
            {
                IsPageSearching = true;

                // Resetting the flag and count first keeps a stale empty state from showing while
                // the load runs. The old list is emptied in place before a new one replaces it.
                IsBranchesEmpty = false;
                ItemCount = 0;
                Branches?.Clear();

                // The sample data holds two branches, so a demo load ends with ItemCount 2 and
                // IsBranchesEmpty false.
                if (AppHelper.IsDemoApp)
                {
                    Branches = new List<CustomerDetailsBranchesOutputModel>
                    {
                        new CustomerDetailsBranchesOutputModel
                        {
                            varCustBranchNm = "Sample Branch 1",
                            varAddr = "1, SAMPLE STREET",
                            varAddr1 = "SAMPLE GARDEN",
                            varAddr2 = "",
                            varPostCode = "10000",
                            varCity = "SAMPLE CITY",
                            varStateNm = "WILAYAH PERSEKUTUAN",
                            varCountryNm = "MALAYSIA",
                            varBranchPhone = "+603-5550 0101//2/3",
                            varBranchFax = "+603-5550 0199"
                        },
                        new CustomerDetailsBranchesOutputModel
                        {
                            varCustBranchNm = "Sample Branch 2",
                            varAddr = "1, SAMPLE STREET",
                            varAddr1 = "SAMPLE GARDEN",
                            varAddr2 = "",
                            varPostCode = "10000",
                            varCity = "SAMPLE CITY",
                            varStateNm = "WILAYAH PERSEKUTUAN",
                            varCountryNm = "MALAYSIA",
                            varBranchPhone = "+603-5550 0101//2/3",
                            varBranchFax = "+603-5550 0199"
                        }
                    };
                }
                else
                {
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        var result = await GetOfflineCustomerBranchesInfoAsync();

                        Branches = result;
                    }
                    else
                    {
                        var result = await ApiHelper.GetAsync<List<CustomerDetailsBranchesOutputModel>>(
                            $"api/v1.0/Customer/GetCustomerDetailsBranches/{CustID}");

                        Branches = result;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Branches of this customer.", ex);
            }
            finally
            {
                // A null result counts as empty: ItemCount becomes 0 and IsBranchesEmpty becomes
                // true.
                ItemCount = Branches?.Count ?? 0;
                IsBranchesEmpty = Branches == null || !(Branches.Count > 0);

                IsPageSearching = false;
            }
        }

        /// <summary>
        /// The INNER JOINs drop any branch whose state or country has no matching row, so such
        /// branches never appear in offline mode. The ? placeholder is bound to CustID, and the
        /// helper's list is returned as given.
        /// </summary>
        protected virtual async Task<List<CustomerDetailsBranchesOutputModel>> GetOfflineCustomerBranchesInfoAsync()
        {
            var result = await OfflineDataHelper.SharedOfflineQueryAsync<CustomerDetailsBranchesOutputModel>(
                $@"SELECT b.varCustBranchNm
    , b.varAddr
    , b.varAddr1
    , b.varAddr2
    , b.varPostCode
    , b.varCity
    , s.varStateNm
    , c.varCountryNm
    , b.varBranchPhone
    , b.varBranchFax
FROM mvwActiveSal_CustomerBranchTbl b
INNER JOIN Adm_StateTbl s ON s.intStateID = b.intStateID
INNER JOIN Adm_CountryTbl c ON c.intCountryID = b.intCountryID
" +
                @"WHERE b.intCustID = ?", CustID);

            return result;
        }

        #endregion
    }
}
