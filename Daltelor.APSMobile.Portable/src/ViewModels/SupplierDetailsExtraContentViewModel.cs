/*
 * Loads the extra display/value fields of one supplier and exposes them with a count and an empty
 * flag. LoadData follows the same order as the other supplier detail loaders: demo sample first,
 * then local SQL when the current server is offline, else an HTTP GET keyed by SuppID. The fields
 * are cleared and the count and flag reset when a load starts. The count and flag are then
 * recomputed in finally from ExtraInfos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SupplierDetailsExtraContentViewModel : SearchPageViewModelBase
    {
        #region Properties

        private long _suppID;
        public long SuppID
        {
            get { return _suppID; }
            set { SetProperty(ref _suppID, value); }
        }

        private int _itemCount;
        public int ItemCount
        {
            get { return _itemCount; }
            set { SetProperty(ref _itemCount, value); }
        }

        /// <summary>
        /// Virtual so a subclass can change how the empty state is stored or reported.
        /// </summary>
        private bool _isExtraInfosEmpty;
        public virtual bool IsExtraInfosEmpty
        {
            get { return _isExtraInfosEmpty; }
            set { SetProperty(ref _isExtraInfosEmpty, value); }
        }
        /// <summary>
        /// Starts empty, so the first load's Clear call has a list to act on.
        /// </summary>
        private List<ExtraFieldModel> _extraInfos = new List<ExtraFieldModel>();
        public List<ExtraFieldModel> ExtraInfos
        {
            get { return _extraInfos; }
            set { SetProperty(ref _extraInfos, value); }
        }

        #endregion

        public async void LoadData()
        {
            if (IsPageSearching)
                return;

            try
            {
                IsPageSearching = true;
                IsExtraInfosEmpty = false;
                ItemCount = 0;
                ExtraInfos?.Clear();

                if (AppHelper.IsDemoApp)
                {
                    // Seven sample pairs, so the finally block sets ItemCount to 7 and
                    // IsExtraInfosEmpty to false.
                    ExtraInfos = new List<ExtraFieldModel>()
                    {
                        new ExtraFieldModel
                        {
                            varDisplay = "Owner",
                            varValue = "N/A"
                        },
                        new ExtraFieldModel
                        {
                            varDisplay = "Mobile No.",
                            varValue = "N/A"
                        },
                        new ExtraFieldModel
                        {
                            varDisplay = "Website",
                            varValue = "N/A"
                        },
                        new ExtraFieldModel
                        {
                            varDisplay = "Email",
                            varValue = "N/A"
                        },
                        new ExtraFieldModel
                        {
                            varDisplay = "Preference Transport",
                            varValue = "N/A"
                        },
                        new ExtraFieldModel
                        {
                            varDisplay = "Remark 1",
                            varValue = "N/A"
                        },
                        new ExtraFieldModel
                        {
                            varDisplay = "Enable eDoc Feature",
                            varValue = "Yes"
                        }
                    };

                    return;
                }

                List<ExtraFieldModel> result;

                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    result = await GetOfflineExtraInfoAsync();

                    ExtraInfos = result;
                }
                else
                {
                    result = await ApiHelper.GetAsync<List<ExtraFieldModel>>($"api/v1.0/Supplier/GetSupplierDetailsExtra/{SuppID}");

                    ExtraInfos = result;
                }
            }
            catch (TimeoutException tEx)
            {
                ErrorHelper.LogAndAlert(tEx.Message, tEx);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Extra Info of this Supplier.", ex);
            }
            finally
            {
                // If fetching failed after the Clear above, ExtraInfos is empty and the view gets
                // 0 and true; a null result gives the same.
                ItemCount = ExtraInfos?.Count ?? 0;
                IsExtraInfosEmpty = ExtraInfos == null || ExtraInfos.Count <= 0;
                IsPageSearching = false;
            }
        }
        /// <summary>
        /// Private and not virtual, unlike the offline readers of the other supplier detail view
        /// models. It selects every column of the view for this supplier and returns the helper's
        /// list unchanged, possibly null.
        /// </summary>
        private async Task<List<ExtraFieldModel>> GetOfflineExtraInfoAsync()
        {
            string query = $@"SELECT *
FROM mvwPur_SupplierDynamicExtraInfoTbl
" + $@"WHERE intSuppID = {SuppID}";

            return await OfflineDataHelper.SharedOfflineQueryAsync<ExtraFieldModel>(query);
        }
    }
}
