/*
 * Holds rounding setting values as plain properties that bypass SetProperty despite the bindable
 * base. These are whole-number remainder and round amounts, their ratio-adjusted decimal forms, a
 * ratio and a result.
 */
namespace Daltelor.JALDARA.APIModels
{
    public class RoundSettingModel : Daltelor.MCore.ViewModels.BindableBase
    {
        public long intRFID { get; set; }
        public long intRemainder { get; set; }
        public long intRoundAmt { get; set; }
        public string varShortNm { get; set; }
        public decimal decRFRatio { get; set; }
        public decimal decRemainderAfterRatio { get; set; }
        public decimal decRoundAmtAfterRatio { get; set; }
        public decimal decResult { get; set; }
    }
}
