/*
 * One point of a yearly sales series: the year as text, the amount and a colour string, all stored
 * as given with no derived values.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels.Report.YearlySales
{
    public class YearlySalesDataOutputModel : BindableBase
    {
        private string _varYear;
        private decimal _decSalesAmt;
        private string _varColorRGB;

        public string varYear { get => _varYear; set => SetProperty(ref _varYear, value); }
        public decimal decSalesAmt { get => _decSalesAmt; set => SetProperty(ref _decSalesAmt, value); }
        public string varColorRGB { get => _varColorRGB; set => SetProperty(ref _varColorRGB, value); }
    }
}
