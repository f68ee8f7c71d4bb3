/*
 * Holds one customer id and a transaction date range for an aging query. The range defaults to the
 * six months before the moment the object is built, in local time with the time of day kept, and
 * the id stays 0 until set.
 */
using Daltelor.MCore.ViewModels;
using System;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class CustomerAgingInputModel : BindableBase
    {
        private long _intCustID;
        private DateTime _dtTrxDateFrom = DateTime.Now.AddMonths(-6);
        private DateTime _dtTrxDateTo = DateTime.Now;

        public long intCustID { get => _intCustID; set => SetProperty(ref _intCustID, value); }
        public DateTime dtTrxDateFrom { get => _dtTrxDateFrom; set => SetProperty(ref _dtTrxDateFrom, value); }
        public DateTime dtTrxDateTo { get => _dtTrxDateTo; set => SetProperty(ref _dtTrxDateTo, value); }
    }
}
