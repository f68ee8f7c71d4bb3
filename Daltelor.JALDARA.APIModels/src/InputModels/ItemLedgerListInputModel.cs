/*
 * Bindable criteria for an item ledger query: an inventory ID, a date range, a warehouse ID, a
 * ledger filter type ID and a login token. The date range defaults to the six months before the
 * moment the instance is created.
 */
using System;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class ItemLedgerListInputModel : BindableBase
    {
        private long _intInvID;
        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }

        /// <summary>
        /// Both default dates come from the local clock, time of day included. AddMonths clamps to
        /// the end of a shorter month, so an instance created on the 31st may start on the 30th or
        /// earlier. No check keeps dtPeriodFrom at or before dtPeriodTo.
        /// </summary>
        private DateTime _dtPeriodFrom = DateTime.Now.AddMonths(-6);
        public DateTime dtPeriodFrom
        {
            get { return _dtPeriodFrom; }
            set { SetProperty(ref _dtPeriodFrom, value); }
        }

        private DateTime _dtPeriodTo = DateTime.Now;
        public DateTime dtPeriodTo
        {
            get { return _dtPeriodTo; }
            set { SetProperty(ref _dtPeriodTo, value); }
        }

        private long _intWarehouseID;
        public long intWarehouseID
        {
            get { return _intWarehouseID; }
            set { SetProperty(ref _intWarehouseID, value); }
        }

        /// <summary>
        /// Defaults to 0, like the warehouse ID above.
        /// </summary>
        private long _intStockLedgerFilterTypeID;
        public long intStockLedgerFilterTypeID
        {
            get { return _intStockLedgerFilterTypeID; }
            set { SetProperty(ref _intStockLedgerFilterTypeID, value); }
        }

        private string _varLoginToken = string.Empty;
        public string varLoginToken
        {
            get { return _varLoginToken; }
            set { SetProperty(ref _varLoginToken, value); }
        }
    }
}
