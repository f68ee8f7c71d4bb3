/*
 * Loads the branches of one supplier and exposes the list, its count and an empty flag for the
 * view. LoadData uses a fixed two-branch sample in demo mode, a local SQL query when the current
 * server is offline, or an HTTP GET keyed by SuppID otherwise. The count and flag are reset when a
 * load starts. They are recomputed in finally from whatever Branches holds afterwards, so they
 * agree with the list after success, the demo path, or a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SupplierDetailsBranchesContentViewModel : SearchPageViewModelBase
    {
        #region Properties

        private long _suppID;
        public long SuppID
        {
            get { return _suppID; }
            set { SetProperty(ref _suppID, value); }
        }

        /// <summary>
        /// Starts as an empty list so the Clear call at the start of the first load has a list to
        /// empty.
        /// </summary>
        private List<SupplierDetailsBranchesOutputModel> _branches = new List<SupplierDetailsBranchesOutputModel>();
        public List<SupplierDetailsBranchesOutputModel> Branches
        {
            get { return _branches; }
            set { SetProperty(ref _branches, value); }
        }

        /// <summary>
        /// Derived from Branches by LoadData; nothing else here sets it.
        /// </summary>
        private int _itemCount;
        public int ItemCount
        {
            get { return _itemCount; }
            set { SetProperty(ref _itemCount, value); }
        }

        private bool _isBranchesEmpty;
        public bool IsBranchesEmpty
        {
            get { return _isBranchesEmpty; }
            set { SetProperty(ref _isBranchesEmpty, value); }
        }

        #endregion

        public async void LoadData()
        {
            if (IsPageSearching)
                return;

            try
            {
                IsPageSearching = true;
                IsBranchesEmpty = false;
                ItemCount = 0;
                // Clearing in place empties the current list. If the load then fails, Branches is
                // never reassigned and the finally block reports zero items.
                Branches?.Clear();

                if (AppHelper.IsDemoApp)
                {
                    Branches = new List<SupplierDetailsBranchesOutputModel>()
                    {
                        new SupplierDetailsBranchesOutputModel
                        {
                            varSuppBranchNm = "Sample Branch 1",
                            varAddr = "12, SAMPLE STREET",
                            varAddr1 = "SAMPLE GARDEN",
                            varAddr2 = "",
                            varPostCode = "10000",
                            varCity = "SAMPLE CITY",
                            varStateNm = "WILAYAH PERSEKUTUAN",
                            varCountryNm = "MALAYSIA",
                            varBranchPhone = "+000-0000 0001//2/3",
                            varBranchFax = "+000-0000 0009"
                        },
                        new SupplierDetailsBranchesOutputModel
                        {
                            varSuppBranchNm = "Sample Branch 2",
                            varAddr = "12, SAMPLE STREET",
                            varAddr1 = "SAMPLE GARDEN",
                            varAddr2 = "",
                            varPostCode = "10000",
                            varCity = "SAMPLE CITY",
                            varStateNm = "WILAYAH PERSEKUTUAN",
                            varCountryNm = "MALAYSIA",
                            varBranchPhone = "+000-0000 0001//2/3",
                            varBranchFax = "+000-0000 0009"
                        }
                    };

                    // Returning still runs finally, which gives ItemCount 2 and IsBranchesEmpty
                    // false for this sample.
                    return;
                }

                List<SupplierDetailsBranchesOutputModel> result;

                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    result = await GetOfflineSupplierBranchesInfoAsync();

                    Branches = result;
                }
                else
                {
                    result = await ApiHelper.GetAsync<List<SupplierDetailsBranchesOutputModel>>($"api/v1.0/Supplier/GetSupplierDetailsBranches/{SuppID}");

                    Branches = result;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Branches of this Supplier.", ex);
            }
            finally
            {
                // A null result from either source counts as empty: ItemCount becomes 0 and
                // IsBranchesEmpty becomes true.
                ItemCount = Branches?.Count ?? 0;
                IsBranchesEmpty = Branches == null || Branches.Count <= 0;
                IsPageSearching = false;
            }
        }

        /// <summary>
        /// The INNER JOINs drop any branch whose state or country ID has no row in the lookup
        /// tables. The helper's list is returned unchanged, so a null can reach Branches; the null
        /// checks in LoadData's finally block handle it.
        /// </summary>
        protected virtual async Task<List<SupplierDetailsBranchesOutputModel>> GetOfflineSupplierBranchesInfoAsync()
        {
            string query = $@"SELECT b.varSuppBranchNm
    , b.varAddr
    , b.varAddr1
    , b.varAddr2
    , b.varPostCode
    , b.varCity
    , s.varStateNm
    , c.varCountryNm
    , b.varBranchPhone
    , b.varBranchFax
FROM mvwActivePur_SupplierBranchTbl b
INNER JOIN Adm_StateTbl s ON s.intStateID = b.intStateID
INNER JOIN Adm_CountryTbl c ON c.intCountryID = b.intCountryID
" + $"WHERE b.intSuppID = {SuppID} ";

            return await OfflineDataHelper.SharedOfflineQueryAsync<SupplierDetailsBranchesOutputModel>(query);
        }
    }
}
