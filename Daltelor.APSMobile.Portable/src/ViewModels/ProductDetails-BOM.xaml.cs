/*
 * Loads the bill of materials for one stock item, identified by InvID, into BOMItems for display.
 * LoadData uses one of three sources: a fixed demo list, a local offline table when the current
 * server is offline, or an API call. Each path replaces the collection, and the finally block then
 * derives ItemCount and IsBOMItemsEmpty from whatever BOMItems ends up holding. IsPageSearching
 * marks a load in progress, so a call made during a load is ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using MonkeyCache.FileStore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemDetailsBOMContentViewModel : SearchPageViewModelBase
	{
		#region PUBLIC PROPERTIES
		#region InvID
		private long _invID;
		/// <summary>
		/// Must be set before LoadData runs; it is the only key used by both the offline query and
		/// the API request.
		/// </summary>
		public long InvID
		{
			get => _invID;
			set => SetProperty(ref _invID, value);
		}
		#endregion

		#region BOM Items
		/// <summary>
		/// Starts as an empty collection so bindings and the Clear in LoadData have an instance
		/// before the first load; each load path replaces it rather than refilling it.
		/// </summary>
		private ObservableCollection<ItemBOMOutputModel> _bomItems = new ObservableCollection<ItemBOMOutputModel>();
		public ObservableCollection<ItemBOMOutputModel> BOMItems
		{
			get => _bomItems;
			set => SetProperty(ref _bomItems, value);
		}
		#endregion

		#region Item Count
		private int _itemCount;
		/// <summary>
		/// Reset to 0 at the start of each load and set to BOMItems.Count only in LoadData's
		/// finally block.
		/// </summary>
		public int ItemCount
		{
			get => _itemCount;
			set => SetProperty(ref _itemCount, value);
		}
		#endregion

		#region Is BOM Items Empty
		/// <summary>
		/// Starts true so the empty state shows before any load; LoadData sets it false while
		/// loading and recomputes it at the end.
		/// </summary>
		private bool _isBOMItemsEmpty = true;
		public bool IsBOMItemsEmpty
		{
			get => _isBOMItemsEmpty;
			set => SetProperty(ref _isBOMItemsEmpty, value);
		}
		#endregion
		#endregion

		#region CONSTRUCTORS

		#endregion

		/// <summary>
		/// async void, so callers cannot await it or see its exceptions; every failure is caught
		/// here and reported through ErrorHelper.
		/// </summary>
		public async void LoadData()
		{
			if (!IsPageSearching)
			{
				try
				{
					IsPageSearching = true;

					// reset list data
					IsBOMItemsEmpty = false;
					ItemCount = 0;
					// Clears the current collection in place so bound lists empty at once; the
					// null-conditional skips this when an earlier load left BOMItems null.
					BOMItems?.Clear();

					// demo app handling
					if (AppHelper.IsDemoApp)
					{
						// Eleven fixed rows with no server call; after the return the finally
						// block gives ItemCount 11 and IsBOMItemsEmpty false.
						BOMItems = new ObservableCollection<ItemBOMOutputModel>
						{
                        new ItemBOMOutputModel
                        {
                            charItemCode = "#ITM-000094500",
                            varDesc = "SUNWHEELS OIL GASKET HONDA",
                            varModel = "XXXX",
                            varBrandNm = "XXXX",
                            decOrderQty = 3,
                            decQtyOnHand = 11,
                        },
                        new ItemBOMOutputModel
                        {
                            charItemCode = "#ITM-000094501",
                            varDesc = "SUNWHEESL OIL GASKET HONDA",
                            varModel = "0XXX",
                            varBrandNm = "XXX0",
                            decOrderQty = 4,
                            decQtyOnHand = 12,
                        },
                        new ItemBOMOutputModel
                        {
                            charItemCode = "#ITM-000094502",
                            varDesc = "SUNWHESEL OIL GASKET HONDA",
                            varModel = "X0XX",
                            varBrandNm = "XX0X",
                            decOrderQty = 5,
                            decQtyOnHand = 13,
                        },
                        new ItemBOMOutputModel
                        {
                            charItemCode = "#ITM-000094503",
                            varDesc = "SUNWHSEEL OIL GASKET HONDA",
                            varModel = "XX0X",
                            varBrandNm = "X0XX",
                            decOrderQty = 6,
                            decQtyOnHand = 14,
                        },
                        new ItemBOMOutputModel
                        {
                            charItemCode = "#ITM-000094504",
                            varDesc = "SUNWSHEEL OIL GASKET HONDA",
                            varModel = "XXX0",
                            varBrandNm = "0XXX",
                            decOrderQty = 7,
                            decQtyOnHand = 15,
                        },
                        new ItemBOMOutputModel
                        {
                            charItemCode = "#ITM-000094505",
                            varDesc = "SUNSWHEEL OIL GASKET HONDA",
                            varModel = "XXXX",
                            varBrandNm = "XXXX",
                            decOrderQty = 8,
                            decQtyOnHand = 16,
                        },
                        new ItemBOMOutputModel
                        {
                            charItemCode = "#ITM-000094506",
                            varDesc = "SUNWHEESL OIL GASKET HONDA",
                            varModel = "0XXX",
                            varBrandNm = "XXX0",
                            decOrderQty = 9,
                            decQtyOnHand = 17,
                        },
                        new ItemBOMOutputModel
                        {
                            charItemCode = "#ITM-000094507",
                            varDesc = "SUNWHESEL OIL GASKET HONDA",
                            varModel = "X0XX",
                            varBrandNm = "XX0X",
                            decOrderQty = 10,
                            decQtyOnHand = 16,
                        },
                        new ItemBOMOutputModel
                        {
                            charItemCode = "#ITM-000094508",
                            varDesc = "SUNWHSEEL OIL GASKET HONDA",
                            varModel = "XX0X",
                            varBrandNm = "X0XX",
                            decOrderQty = 11,
                            decQtyOnHand = 15,
                        },
                        new ItemBOMOutputModel
                        {
                            charItemCode = "#ITM-000094509",
                            varDesc = "SUNWSHEEL OIL GASKET HONDA",
                            varModel = "XXX0",
                            varBrandNm = "0XXX",
                            decOrderQty = 12,
                            decQtyOnHand = 14,
                        },
                        new ItemBOMOutputModel
                        {
                            charItemCode = "#ITM-0000945010",
                            varDesc = "SUNSWHEEL OIL GASKET HONDA",
                            varModel = "XXXX",
                            varBrandNm = "XXXX",
                            decOrderQty = 13,
                            decQtyOnHand = 31,
                        },
                    };
						return;
					}

					// check offline mode
					if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
					{
						// Reads the local offline table instead of calling the API; the List
						// result is wrapped in a new ObservableCollection for binding.
						var offlineBOMItems = await GetOfflineBOMItemsAsync();
						BOMItems = new ObservableCollection<ItemBOMOutputModel>(offlineBOMItems);
						return;
					}

					// get bom parts
					var returnedBOMItems = await ApiHelper.GetAsync<ObservableCollection<ItemBOMOutputModel>>($"api/v1.0/Inventory/GetItemBOM/{InvID}");
					// The API result replaces the collection as returned; if it is null, the
					// finally block reports 0 items and an empty list.
					BOMItems = returnedBOMItems;
				}
				catch (Exception exc)
				{
					// On failure BOMItems keeps what was left after the Clear above, so the list
					// normally shows as empty.
					ErrorHelper.LogAndAlert("Failed to load B.O.M details of this stock", exc);
				}
				finally
				{
					// Runs on every path, including the demo and offline returns, so the counts
					// match the collection that ended up in BOMItems. IsPageSearching is cleared
					// last so the next LoadData call can proceed.
					ItemCount = BOMItems?.Count ?? 0;
					IsBOMItemsEmpty = BOMItems == null || BOMItems.Count <= 0;
					IsPageSearching = false;
				}
			}
		}

		/// <summary>
		/// Binds InvID to the ? placeholder instead of writing it into the SQL text, and returns
		/// every matching assembly-detail row.
		/// </summary>
		private async Task<List<ItemBOMOutputModel>> GetOfflineBOMItemsAsync()
		{
			return await OfflineDataHelper.SharedOfflineQueryAsync<ItemBOMOutputModel>($@"SELECT ad.*
FROM mvwInv_AssemblyDetailsForOfflineTbl ad
" + "WHERE ad.intInvID = ?", InvID);
		}
	}
}
