/*
 * Holds one item line of an approval using plain auto-properties, so only varARValidationMsg goes
 * through SetProperty. Its setter keeps blnIsShowWarning in step with it.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class NetworkApprovalDetailsItemsOutputModel : BindableBase
    {
        public long intInvID { get; set; }
        public string charItemCode { get; set; }
        public string varDesc { get; set; }
        public string varModel { get; set; }
        public string varBrandNm { get; set; }
        public decimal decOrderQty { get; set; }
        public decimal decUnitPrice { get; set; }
        public decimal decDiscPercent1 { get; set; }
        public decimal decDiscPercent2 { get; set; }
        public decimal decTotalAmt { get; set; }
        private string _varARValidationMsg;
        public string varARValidationMsg
        {
            get { return _varARValidationMsg; }
            set
            {
                SetProperty(ref _varARValidationMsg, value);
                // Reads back the stored message after SetProperty, so any non-empty text, even
                // whitespace, turns the warning on, and null or empty text turns it off.
                blnIsShowWarning = !string.IsNullOrEmpty(varARValidationMsg);
            }
        }
        public bool blnIsShowWarning { get; set; }
    }
}
