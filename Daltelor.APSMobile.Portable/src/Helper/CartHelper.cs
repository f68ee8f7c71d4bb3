/*
 * Holds the shopping cart in the static CurrentCart. Each add, remove or clear writes the whole
 * item list to Xamarin.Essentials SecureStorage as JSON, under a key tied to the current server
 * and user. LoadCurrentCartFromSecureStorageAsync refills the in-memory cart from that key, and
 * AddItemAsync merges items that share an inventory ID instead of adding a second line. A separate
 * CART_LISTING entry holds a JSON list of listings, one per cart key; checked-out quantities are
 * subtracted from the current key's listing, and GetCartFromSecureStorage reads that listing back.
 * OpenCartPage reuses one cached page, and Dispose resets the cart and the page without touching
 * storage.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Daltelor.JALDARA.APIModels;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Helpers;

namespace Daltelor.APSMobile.Portable.Helper
{
    public static class CartHelper
    {
        /// <summary>
        /// Storage key of one JSON list shared by all cart keys, where each entry is found by its
        /// CartKey; CurrentCart's items are stored under the per-user key instead.
        /// </summary>
        private const string CART_LISTING_KEY = "CART_LISTING";

        /// <summary>
        /// Shared by all callers, and Dispose replaces it with a new instance, so a reference taken
        /// before Dispose no longer reflects the cart.
        /// </summary>
        public static Daltelor.APSMobile.Models.CartModel CurrentCart { get; set; } = new Daltelor.APSMobile.Models.CartModel();

        public static MyCartPage CurrentCartPage { get; set; } = null;

        /// <summary>
        /// Computed on every call from the server in use at that moment, so switching server or
        /// user switches to a different stored cart; the demo app always gets one fixed key.
        /// </summary>
        private static string GetUniqueCartKey()
        {
            if (AppHelper.IsDemoApp)
            {
                return "CART_DEMOSERVER_DEMODB_DEMOUSER";
            }
            else
            {
                // Joins CART, server name, URL and user ID with underscores, e.g.
                // CART_Main_<url>_7 for user 7 on a server named Main.
                return $"{"CART"}_{AppHelper.CurrentApp.CurrentServer.Info.Name}_{AppHelper.CurrentApp.CurrentServer.Info.Url}_{AppHelper.CurrentApp.CurrentServer.UserID}";

            }
        }


        /// <summary>
        /// Returns null, not an empty list, when nothing or only whitespace is stored; JSON errors
        /// are not caught here.
        /// </summary>
        public static async Task<List<CartItemModel>> GetFromSecureStorageAsync()
        {
            string jsonDeserialized = await SecureStorage.GetAsync(GetUniqueCartKey());
            if (!string.IsNullOrWhiteSpace(jsonDeserialized))
            {
                return JsonConvert.DeserializeObject<List<CartItemModel>>(jsonDeserialized);
            }
            return null;
        }

        /// <summary>
        /// Overwrites the stored value with the full serialized collection, so every save rewrites
        /// the whole cart.
        /// </summary>
        public static async Task SaveIntoSecureStorageAsync(IEnumerable<CartItemModel> items)
        {
            string jsonDeserialized = JsonConvert.SerializeObject(items);
            await SecureStorage.SetAsync(GetUniqueCartKey(), jsonDeserialized);
        }

        public static async Task LoadCurrentCartFromSecureStorageAsync()
        {
            // Clearing first means a missing or empty stored cart leaves CurrentCart empty rather
            // than keeping items from an earlier key.
            CurrentCart.Items.Clear();
            var savedItems = await GetFromSecureStorageAsync();
            if (!savedItems.IsNullOrEmpty())
            {
                CurrentCart.Items.AddRange(savedItems);
            }
        }

        public static async Task SaveCurrentCartIntoSecureStorageAsync()
        {
            await SaveIntoSecureStorageAsync(CurrentCart.Items);
        }

        public static async Task RemoveItemAsync(CartItemModel items)
        {
            CurrentCart.Items.Remove(items);
            await SaveCurrentCartIntoSecureStorageAsync();

        }

        public static async Task RemoveItemAsync(IEnumerable<CartItemModel> items)
        {
            CurrentCart.Items.RemoveRange(items);
            await SaveCurrentCartIntoSecureStorageAsync();
        }

        public static async Task ClearAsync()
        {
            CurrentCart.Items.Clear();
            await SaveCurrentCartIntoSecureStorageAsync();
        }

        public static async Task AddItemAsync(CartItemModel item)
        {
            // Matching is by intInvID only, and only the first match is updated.
            var foundItem = CurrentCart.Items.Where(x => x.intInvID == item.intInvID).FirstOrDefault();
            if (foundItem != null)
            {
                // An existing line takes the new discounts, quantity and price as given: adding
                // quantity 3 to a line of 2 leaves 3, not 5. The passed object itself is not
                // stored.
                foundItem.decDiscPercent1 = item.decDiscPercent1;
                foundItem.decDiscPercent2 = item.decDiscPercent2;
                foundItem.decOrderQty = item.decOrderQty;
                foundItem.decUnitPrice = item.decUnitPrice;
            }
            else
            {
                CurrentCart.Items.Add(item);
            }

            await SaveCurrentCartIntoSecureStorageAsync();
        }

        public static async Task OpenCartPage()
        {
            // The page is built once and reused, so its state survives between opens until Dispose
            // drops it.
            if (CurrentCartPage == null)
            {
                CurrentCartPage = new MyCartPage();
            }

            var hud = Xamarin.Forms.DependencyService.Get<IHUDService>();
            var navigation = Xamarin.Forms.DependencyService.Get<INavigationService>();
            // The HUD service may be absent. Show runs on a thread-pool thread and is awaited
            // before the push starts.
            await Task.Run(() => hud?.Show());
            await navigation.NavigationPushAsync(CurrentCartPage, true);
            hud?.Dismiss();
        }

        public static void Dispose()
        {
            // Only memory is reset; the stored cart stays and can be loaded again.
            CurrentCartPage = null;
            CurrentCart = new Daltelor.APSMobile.Models.CartModel();
        }

        /// <summary>
        /// Works on the CART_LISTING entry, not on CurrentCart, and returns without writing
        /// anything when the current key has no listing.
        /// </summary>
        public static async Task RemoveCheckedOutItemsFromSecureStorage(List<CartItemModel> CheckedOutItemList)
        {
            try
            {
                var jsonCartListing = await SecureStorage.GetAsync(CART_LISTING_KEY);
                List<CartListingModel> cartListings;

                if (jsonCartListing == null)
                {
                    cartListings = new List<CartListingModel>();
                }
                else
                {
                    cartListings = JsonConvert.DeserializeObject<List<CartListingModel>>(jsonCartListing);
                }

                var foundCartListing = cartListings.Where(c => c.CartKey == GetUniqueCartKey()).FirstOrDefault();

                if (foundCartListing == null)
                {
                    return;
                }

                foreach (var item in CheckedOutItemList)
                {
                    // Walks backwards so that RemoveAt does not shift an unvisited line into the
                    // index just checked. A checked-out quantity that covers the line removes it;
                    // otherwise it is subtracted. A listing of 5 minus 2 leaves 3, while minus 5
                    // or minus 7 removes the line. Every line with the same inventory ID is
                    // reduced by the full checked-out quantity.
                    for (int i = foundCartListing.Items.Count - 1; i > -1; i--)
                    {
                        if (item.intInvID == foundCartListing.Items[i].intInvID)
                        {
                            if (item.decOrderQty >= foundCartListing.Items[i].decOrderQty)
                            {
                                foundCartListing.Items.RemoveAt(i);
                            }
                            else
                            {
                                foundCartListing.Items[i].decOrderQty -= item.decOrderQty;
                            }
                        }
                    }
                }

                // The whole list, including other keys' listings, is written back, since only the
                // current listing was changed in place.
                await SecureStorage.SetAsync(CART_LISTING_KEY, JsonConvert.SerializeObject(cartListings));
            }
            catch (Exception)
            {
                // Storage and JSON errors reach the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Never returns null. A missing entry, no listing for the current key, or any exception
        /// gives a new empty listing for the current key, and that listing is not saved.
        /// </summary>
        public static async Task<CartListingModel> GetCartFromSecureStorage()
        {
            try
            {
                List<CartListingModel> cartListings;
                var jsonCartListing = await SecureStorage.GetAsync(CART_LISTING_KEY);
                if (jsonCartListing == null)
                {
                    cartListings = new List<CartListingModel>();
                }
                else
                {
                    cartListings = JsonConvert.DeserializeObject<List<CartListingModel>>(jsonCartListing);
                }

                var result = cartListings.Where(c => c.CartKey == GetUniqueCartKey());

                if (result.Count() > 0)
                {
                    // If several listings share the key, the first one is returned.
                    return result.First();
                }
                else
                {
                    return new CartListingModel { CartKey = GetUniqueCartKey(), Items = new List<CartItemModel>() };
                }
            }
            catch (Exception)
            {
                return new CartListingModel { CartKey = GetUniqueCartKey(), Items = new List<CartItemModel>() };
            }
        }
    }
}
