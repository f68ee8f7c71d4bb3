/*
 * Carries one item line's price, quantity and amount with previous-transaction counterparts, a
 * warehouse, a validation message and a zero-price flag. CashSalesSaveOutputModel.ARResult holds a
 * list of these.
 */
namespace Daltelor.JALDARA.APIModels
{
    public class TrxDetailsForARCheckingModel
    {
        public long intInvID { get; set; }
        public string charItemCode { get; set; }
        public decimal decUnitPrice { get; set; }
        public decimal decOrderQty { get; set; }
        public decimal decAfterCalcAmt { get; set; }
        public decimal decPrevTrxAfterCalcAmt { get; set; }
        public decimal decRecommendedPrice { get; set; }
        public decimal decPrevOrderQty { get; set; }
        public long intWarehouseID { get; set; }
        public string varARValidationMsg { get; set; }
        public bool blnAllowZeroUnitPrice { get; set; }
    }
}
