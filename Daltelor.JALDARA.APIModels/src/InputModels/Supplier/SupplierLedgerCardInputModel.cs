/*
 * Holds a supplier ID and a transaction date range for a supplier ledger card query, with every
 * property stored in a backing field and assigned through the base class's SetProperty.
 */
using System;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels.Supplier
{
    public class SupplierLedgerCardInputModel: BindableBase
    {
        #region Public Properties

        private long _intSuppID;
        public long intSuppID
        {
            get { return _intSuppID; }

            set
            {
                SetProperty(ref _intSuppID, value);
            }
        }

        /// <summary>
        /// Initializers run for each new instance, so the default range covers six months up to
        /// construction time, time of day included.
        /// </summary>
        private DateTime _dtTrxDateFrom = DateTime.Now.AddMonths(-6);
        public DateTime dtTrxDateFrom
        {
            get { return _dtTrxDateFrom; }

            set
            {
                SetProperty(ref _dtTrxDateFrom, value);
            }
        }

        private DateTime _dtTrxDateTo = DateTime.Now;
        public DateTime dtTrxDateTo
        {
            get { return _dtTrxDateTo; }

            set
            {
                SetProperty(ref _dtTrxDateTo, value);
            }
        }

        #endregion
    }
}
