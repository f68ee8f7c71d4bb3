/*
 * Loads the items related to one stock item and exposes them with a count and an empty flag for
 * the view. LoadData fills RelatedItems from one of three sources: sample rows in the demo app, a
 * local SQL search when the server is offline, or a POST of the item's codes otherwise. In the
 * offline path, the item's code, OEM, OE numbers and supplier item codes become LIKE terms joined
 * by OR. Item must be set before LoadData or InvID is used, because both read from it.
 */
using System;
using System.Threading.Tasks;
using Daltelor.JALDARA.APIModels.OutputModels;
using System.Collections.ObjectModel;
using Daltelor.MCore.ViewModels;
using Daltelor.MCore.Helpers;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.APSMobile.Portable.Helper;
using System.Linq;
using System.Collections.Generic;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemDetailsRelatedContentViewModel : SearchPageViewModelBase
    {
        /// <summary>
        /// Derived from Item, so it throws while Item is null.
        /// </summary>
        public long InvID => this.Item.intInvID;

        private InventoryListingOutputModel _item;
        public InventoryListingOutputModel Item { get => _item; set => SetProperty(ref _item, value); }

        /// <summary>
        /// Starts as an empty collection. LoadData replaces it as a whole rather than adding to it.
        /// </summary>
        private ObservableCollection<ItemRelatedItemsOutputModel> _relatedItems = new ObservableCollection<ItemRelatedItemsOutputModel>();
        public ObservableCollection<ItemRelatedItemsOutputModel> RelatedItems { get => _relatedItems; set => SetProperty(ref _relatedItems, value); }

        private int _itemCount;
        public int ItemCount { get => _itemCount; set => SetProperty(ref _itemCount, value); }

        private bool _isRelatedItemEmpty = true;
        public bool IsRelatedItemEmpty { get => _isRelatedItemEmpty; set => SetProperty(ref _isRelatedItemEmpty, value); }

        /// <summary>
        /// A call made while a load is running returns at once. Every await is inside the try, so
        /// failures are logged and alerted instead of reaching the async void caller.
        /// </summary>
        public async void LoadData()
        {
            if (IsPageSearching)
            {
                return;
            }

            try
            {
                this.IsPageSearching = true;
                this.IsRelatedItemEmpty = false;
                this.ItemCount = 0;

                // Cleared before any source is tried. If the load then fails, the view shows an
                // empty list with a count of 0, not the old rows.
                this.RelatedItems?.Clear();

                if (AppHelper.IsDemoApp)
                {
                    RelatedItems = new ObservableCollection<ItemRelatedItemsOutputModel>()
                    {
                        new ItemRelatedItemsOutputModel()
                        {
                            // Sample rows whose descriptions include the current item's code.
                            charItemCode = "#ABC-000094500",
                            varDesc = "Related item 1 of " + this.Item.charItemCode,
                            varModel = "XXXX",
                            varBrandNm = "XXXX",
                            decQtyOnHand = 3,
                            decListPrice = 115.70m
                        },
                        new ItemRelatedItemsOutputModel()
                        {
                            charItemCode = "#ABC-000094501",
                            varDesc = "Related item 2 of " + this.Item.charItemCode,
                            varModel = "0XXX",
                            varBrandNm = "XXX0",
                            decQtyOnHand = 4,
                            decListPrice = 10001.66m
                        },
                        new ItemRelatedItemsOutputModel()
                        {
                            charItemCode = "#BCD-000094502",
                            varDesc = "Related item 3 of " + this.Item.charItemCode,
                            varModel = "X0XX",
                            varBrandNm = "XX0X",
                            decQtyOnHand = 5,
                            decListPrice = 115.70m
                        }
                    };
                }
                else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    var dataList = await this.GetOfflineRelatedItemsAsync();
                    // Wrapped in a new collection, which replaces the one that was just cleared.
                    this.RelatedItems = new ObservableCollection<ItemRelatedItemsOutputModel>(dataList);
                }
                else
                {
                    var inputModel = new ItemRelatedItemsInputModel() {
                        charItemCode = this.Item.charItemCode,
                        charOEM = this.Item.charOEM,
                        varOENo = this.Item.varOENo,
                        charSuppItemCode = this.Item.charSuppItemCode
                    };

                    // A null result is allowed: the finally block then sets the count to 0 and
                    // marks the list empty.
                    this.RelatedItems = await ApiHelper.PostAsync<ObservableCollection<ItemRelatedItemsOutputModel>>("api/v1.0/Inventory/GetRelatedItems/", inputModel);
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to get related items to this stock.", ex);
            }
            finally
            {
                // ItemCount and IsRelatedItemEmpty are recomputed after success or failure, so
                // they always match the final collection.
                this.ItemCount = this.RelatedItems?.Count ?? 0;
                this.IsRelatedItemEmpty = (this.RelatedItems == null || this.RelatedItems.Count <= 0);
                this.IsPageSearching = false;
            }
        }

        /// <summary>
        /// Builds one OR'd WHERE clause from the item's codes and returns up to 500 matching rows
        /// from the local stock table.
        /// </summary>
        private async Task<List<ItemRelatedItemsOutputModel>> GetOfflineRelatedItemsAsync()
        {
            // Empty by default, so the Length checks below skip these lists when the fields are
            // missing or blank.
            string[] oeNos = new string[0];
            string[] suppItemCodes = new string[0];

            List<string> where = new List<string>();

            // varOENo and charSuppItemCode may be null, like item code and OEM below; a null field
            // adds no search terms. Single quotes are doubled for
            // the SQL literal and ';' is treated as a second list separator.
            var varOENo = this.Item.varOENo?.Trim().ToLower().Replace("'", "''").Replace(";", ",");
            var charSuppItemCode = this.Item.charSuppItemCode?.Trim().ToLower().Replace("'", "''").Replace(";", ",");
            // Item code and OEM only have their quotes doubled. Unlike the two lists above, they
            // are not trimmed or lower-cased.
            var charItemCode = this.Item.charItemCode?.Replace("'", "''");
            var charOEM = this.Item.charOEM?.Replace("'", "''");

            if (!string.IsNullOrWhiteSpace(varOENo))
            {
                // One trailing comma is removed before splitting. For example, "AB-1; CD-2,"
                // becomes "ab-1, cd-2," and then "ab-1, cd-2", which splits into "ab-1" and "
                // cd-2".
                if (varOENo.EndsWith(","))
                {
                    varOENo = varOENo.Substring(0, varOENo.Length - 1);
                }

                oeNos = varOENo.Split(new char[] { ',' });
            }

            if (!string.IsNullOrWhiteSpace(charSuppItemCode))
            {
                if (charSuppItemCode.EndsWith(","))
                {
                    charSuppItemCode = charSuppItemCode.Substring(0, charSuppItemCode.Length - 1);
                }

                suppItemCodes = charSuppItemCode.Split(new char[] { ',' });
            }

            // The item's own code is looked for in three columns: OE number, item code and OEM.
            if (!string.IsNullOrWhiteSpace(charItemCode))
            {
                where.Add($"varOENo LIKE '%{charItemCode}%' OR charItemCode LIKE '%{charItemCode}%' OR charOEM LIKE '%{charItemCode}%'");
            }

            if (!string.IsNullOrWhiteSpace(charOEM))
            {
                where.Add($"charOEM LIKE '%{charOEM}%'");
            }

            if (oeNos.Length > 0)
            {
                List<string> OENos1 = new List<string>();
                List<string> OENos2 = new List<string>();

                // Every OE number gives two groups of terms, one matching the varOENo column and
                // one matching charItemCode. Each piece is trimmed here, so spaces after commas
                // are dropped.
                oeNos.ForEach(x => { OENos1.Add($"varOENo LIKE '%{x.Trim()}%'"); OENos2.Add($"charItemCode LIKE '%{x.Trim()}%'"); });
                where.Add(string.Join("\n OR ", OENos1));
                where.Add(string.Join("\n OR ", OENos2));
            }

            if (suppItemCodes.Length > 0)
            {
                List<string> SuppItemCodes1 = new List<string>();

                suppItemCodes.ForEach(x => { SuppItemCodes1.Add($"charSuppItemCode LIKE '%{x.Trim()}%'"); });
                where.Add(string.Join("\n OR ", SuppItemCodes1));
            }

            // With no terms the WHERE clause would be empty. "1=0" keeps the SQL valid and returns
            // no rows.
            if (where.Count <= 0)
            {
                where.Add("1=0");
            }

            // Every group is joined by OR. The groups themselves contain only ORs, so a row
            // matching any single term is returned, up to the LIMIT of 500.
            var sql = ""
            + "SELECT *\n"
            + "FROM mvwInv_StockForOfflineTbl\n"
            + $"WHERE\n{ string.Join("\n OR ", where)}" + "\n"
            + "LIMIT 500";

            var itemsList = await OfflineDataHelper.SharedOfflineQueryAsync<ItemRelatedItemsOutputModel>(sql);
            return itemsList;
        }
    }
}
