/*
 * Pairs a cart key with the list of its cart items.
 */
using System.Collections.Generic;

namespace Daltelor.JALDARA.APIModels
{
    public class CartListingModel
    {
        public string CartKey { get; set; }
        public List<CartItemModel> Items { get; set; }
    }
}
