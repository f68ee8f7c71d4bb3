/*
 * Loads a customer's extra display fields, each a label and value pair, along with a count and an
 * empty flag. LoadData uses fixed sample pairs in the demo app, a local query when the current
 * server is offline, or the web API otherwise. The finally block then recomputes ItemCount and
 * IsExtraInfosEmpty from whatever ExtraInfos holds. CustID must be set before loading, and
 * IsPageSearching blocks overlapping loads.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels;
using Daltelor.MCore.Controls;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CustomerDetailsExtraContentViewModel : SearchPageViewModelBase
    {
        #region Fields

        private long _custID;
        private int _itemCount;
        private bool _isExtraInfosEmpty = true;
        private List<ExtraFieldModel> _extraInfos = new List<ExtraFieldModel>();

        #endregion

        #region Properties

        public long CustID
        {
            get => _custID;
            set => SetProperty(ref _custID, value, nameof(CustID));
        }

        public int ItemCount
        {
            get => _itemCount;
            set => SetProperty(ref _itemCount, value, nameof(ItemCount));
        }

        /// <summary>
        /// Virtual, so a subclass can change how the empty state is stored or reported.
        /// </summary>
        public virtual bool IsExtraInfosEmpty
        {
            get => _isExtraInfosEmpty;
            set => SetProperty(ref _isExtraInfosEmpty, value, nameof(IsExtraInfosEmpty));
        }

        public List<ExtraFieldModel> ExtraInfos
        {
            get => _extraInfos;
            set => SetProperty(ref _extraInfos, value, nameof(ExtraInfos));
        }
        #endregion

        #region Data Loaders
        public async void LoadData()
        {
            if (IsPageSearching)
                return;

            try
            {
                IsPageSearching = true;

                // Reset before fetching. The old list is cleared in place, so if the fetch fails
                // the finally block sees zero items and reports the list as empty.
                IsExtraInfosEmpty = false;
                ItemCount = 0;
                ExtraInfos?.Clear();

                if (AppHelper.IsDemoApp)
                {
                    // Seven sample pairs, which give ItemCount 7 after a demo load.
                    ExtraInfos = new List<ExtraFieldModel>
                    {
                        new ExtraFieldModel {varDisplay = "Owner", varValue = "N/A"},
                        new ExtraFieldModel {varDisplay = "Mobile No.", varValue = "N/A"},
                        new ExtraFieldModel {varDisplay = "Website", varValue = "N/A"},
                        new ExtraFieldModel {varDisplay = "Email", varValue = "N/A"},
                        new ExtraFieldModel {varDisplay = "Preference Transport", varValue = "N/A"},
                        new ExtraFieldModel {varDisplay = "Remark 1", varValue = "N/A"},
                        new ExtraFieldModel {varDisplay = "Enable eDoc Feature", varValue = "Yes"}
                    };
                }
                else
                {
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        var result = await GetOfflineExtraInfoAsync();

                        ExtraInfos = result;
                    }
                    else
                    {
                        var result = await ApiHelper.GetAsync<List<ExtraFieldModel>>(
                            $"api/v1.0/Customer/GetCustomerDetailsExtra/{CustID}");

                        ExtraInfos = result;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Extra Info of this customer.", ex);
            }
            finally
            {
                // A null result from either source gives ItemCount 0 and IsExtraInfosEmpty true.
                ItemCount = ExtraInfos?.Count ?? 0;
                IsExtraInfosEmpty = ExtraInfos == null || !(ExtraInfos.Count > 0);

                IsPageSearching = false;
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Private, unlike the overridable offline loaders of the other detail view models. Selects
        /// every column of the customer's rows, with the ? placeholder bound to CustID, and returns
        /// the helper's list unchanged.
        /// </summary>
        async Task<List<ExtraFieldModel>> GetOfflineExtraInfoAsync()
        {
            var result = await OfflineDataHelper.SharedOfflineQueryAsync<ExtraFieldModel>(
                $@"SELECT *
FROM mvwSal_CustomerDynamicExtraInfoTbl
" +
                @"WHERE intCustID = ?", CustID);

            return result;
        }
        #endregion
    }
}
