/*
 * One row of daily sales: a date, the amount, its currency code and a colour string. All members
 * are plain stored values; the strings start null and the amount at zero.
 */
using Daltelor.MCore.ViewModels;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels.Report
{
    public class DailySalesListingOutputModel : BindableBase
    {
        private DateTime _dtDate;
        private decimal _decSalesAmt;
        private string _charCurrCode;
        private string _varColorRGB;

        public DateTime dtDate { get => _dtDate; set => SetProperty(ref _dtDate, value); }
        public decimal decSalesAmt { get => _decSalesAmt; set => SetProperty(ref _decSalesAmt, value); }
        public string charCurrCode { get => _charCurrCode; set => SetProperty(ref _charCurrCode, value); }
        public string varColorRGB { get => _varColorRGB; set => SetProperty(ref _varColorRGB, value); }
    }
}
