/*
 * Loads the extra fields of one stock item, identified by InvID, as label/value pairs. It follows
 * the same flow as the BOM tab: demo data, an offline SQL query or an API call, with the count and
 * the empty flag set in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using MonkeyCache.FileStore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemDetailsExtraContentViewModel : SearchPageViewModelBase
	{
		#region PUBLIC PROPERTIES
		#region InvID
		private long _invID;
		public long InvID
		{
			get => _invID;
			set => SetProperty(ref _invID, value);
		}
		#endregion

		#region  Extra Infos
		private List<ExtraFieldModel> _extraInfos = new List<ExtraFieldModel>();
		/// <summary>
		/// A plain List, so the Clear in LoadData does not notify bound views; only replacing it
		/// through the setter does.
		/// </summary>
		public List<ExtraFieldModel> ExtraInfos
		{
			get => _extraInfos;
			set => SetProperty(ref _extraInfos, value);
		}
		#endregion

		#region Item Count
		private int _itemCount;
		public int ItemCount
		{
			get => _itemCount;
			set => SetProperty(ref _itemCount, value);
		}
		#endregion

		#region  Is Extra Infos Empty
		private bool _isExtraInfosEmpty;
		public bool IsExtraInfosEmpty
		{
			get => _isExtraInfosEmpty;
			set => SetProperty(ref _isExtraInfosEmpty, value);
		}
		#endregion
		#endregion

		#region CONSTRUCTORS

		#endregion

		/// <summary>
		/// Ignored while IsPageSearching is true, and every error is logged and shown here because
		/// async void cannot pass it out. Example: the demo branch yields four entries, so
		/// ItemCount becomes 4 and IsExtraInfosEmpty false.
		/// </summary>
		public async void LoadData()
		{
			if (!IsPageSearching)
			{
				try
				{
					IsPageSearching = true;

					// reset list data
					IsExtraInfosEmpty = false;
					ItemCount = 0;
					ExtraInfos?.Clear();

					// demo app handling
					if (AppHelper.IsDemoApp)
					{
						ExtraInfos = new List<ExtraFieldModel>
						{
							new ExtraFieldModel{ varDisplay = "Warranty", varValue = "1 Year" },
							new ExtraFieldModel{ varDisplay = "Expiry Date", varValue = "12/12/2019" },
							new ExtraFieldModel{ varDisplay = "Claiming Procedures", varValue = "REINF,RR BUMPER\nFULLDESCPC420301 REINF RR BUMPER" },
							new ExtraFieldModel{ varDisplay = "More Info", varValue = "REINF,RR BUMPER\nFULLDESCPC420301 REINF RR BUMPER" },
						};
						return;
					}

					// check offline mode
					if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
					{
						var offlineExtraInfo = await GetOfflineExtraInfoAsync();
						ExtraInfos = offlineExtraInfo;
						return;
					}

					// get extra infos
					var extraInfos = await ApiHelper.GetAsync<List<ExtraFieldModel>>($"api/v1.0/Inventory/GetItemExtraInfo/{InvID}");
					ExtraInfos = extraInfos;
				}
				catch (Exception exc)
				{
					ErrorHelper.LogAndAlert("Failed to load Extra info of this stock.", exc);
				}
				finally
				{
					IsExtraInfosEmpty = ExtraInfos == null || ExtraInfos.Count <= 0;
                    // Reads the backing field, which holds the same list as ExtraInfos.
                    ItemCount = _extraInfos?.Count ?? 0;
                    IsPageSearching = false;
				}
			}
		}

		private async Task<List<ExtraFieldModel>> GetOfflineExtraInfoAsync()
		{
			// InvID is bound to the ? parameter, and every selected column is mapped onto
			// ExtraFieldModel.
			return await OfflineDataHelper.SharedOfflineQueryAsync<ExtraFieldModel>($@"SELECT *
FROM mvwInv_StockExtraForOfflineTbl
" + "WHERE intInvID = ?", InvID);
		}
	}
}
