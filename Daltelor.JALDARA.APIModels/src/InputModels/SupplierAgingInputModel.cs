/*
 * Bindable criteria for a supplier aging query: a supplier ID and a transaction date range, each
 * stored through SetProperty.
 */
using System;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class SupplierAgingInputModel : BindableBase
    {
        private long _intSuppID;
        public long intSuppID
        {
            get { return _intSuppID; }
            set { SetProperty(ref _intSuppID, value); }
        }

        /// <summary>
        /// The range defaults to six months before creation up to the creation moment, both on the
        /// local clock with time of day. Nothing keeps the start at or before the end.
        /// </summary>
        private DateTime _dtTrxDateFrom = DateTime.Now.AddMonths(-6);
        public DateTime dtTrxDateFrom
        {
            get { return _dtTrxDateFrom; }
            set { SetProperty(ref _dtTrxDateFrom, value); }
        }

        private DateTime _dtTrxDateTo = DateTime.Now;
        public DateTime dtTrxDateTo
        {
            get { return _dtTrxDateTo; }
            set { SetProperty(ref _dtTrxDateTo, value); }
        }
    }
}
