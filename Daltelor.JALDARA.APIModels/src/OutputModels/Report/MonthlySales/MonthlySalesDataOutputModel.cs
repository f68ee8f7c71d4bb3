/*
 * One point of a monthly sales series: the year as text, the month as both a number and a text
 * label, the amount and a colour string. The two month fields are set separately, and nothing
 * keeps them in step.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels.Report.MonthlySales
{
    public class MonthlySalesDataOutputModel : BindableBase
    {
        private string _varYear;
        private long _intMonth;
        private string _varMonth;
        private decimal _decSalesAmt;
        private string _varColorRGB;

        public string varYear { get => _varYear; set => SetProperty(ref _varYear, value); }
        public long intMonth { get => _intMonth; set => SetProperty(ref _intMonth, value); }
        public string varMonth { get => _varMonth; set => SetProperty(ref _varMonth, value); }
        public decimal decSalesAmt { get => _decSalesAmt; set => SetProperty(ref _decSalesAmt, value); }
        public string varColorRGB { get => _varColorRGB; set => SetProperty(ref _varColorRGB, value); }
    }
}
