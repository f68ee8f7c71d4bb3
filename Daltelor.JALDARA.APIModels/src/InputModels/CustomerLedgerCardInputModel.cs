/*
 * Holds a customer id plus a transaction date range whose ends are read from DateTime.Now at
 * construction. The default window is therefore the six months up to creation, and AddMonths
 * clamps the day to the end of a shorter month.
 */
using Daltelor.MCore.ViewModels;
using System;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class CustomerLedgerCardInputModel : BindableBase
    {
        private long _intCustID;
        private DateTime _dtTrxDateFrom = DateTime.Now.AddMonths(-6);
        private DateTime _dtTrxDateTo = DateTime.Now;

        public long intCustID { get => _intCustID; set => SetProperty(ref _intCustID, value); }
        public DateTime dtTrxDateFrom { get => _dtTrxDateFrom; set => SetProperty(ref _dtTrxDateFrom, value); }
        public DateTime dtTrxDateTo { get => _dtTrxDateTo; set => SetProperty(ref _dtTrxDateTo, value); }
    }
}
