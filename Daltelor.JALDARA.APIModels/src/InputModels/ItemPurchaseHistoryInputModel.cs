/*
 * Bindable criteria for a paged purchase history query on one item. It holds an inventory ID, a
 * six-month default date range, a supplier with a derived IsSupplierSelected flag, a status code,
 * an optional warehouse, a login token and paging. The supplier ID setter raises the notification
 * for the derived flag. The supplier name stays at "- ALL -" until set separately.
 */
using System;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class ItemPurchaseHistoryInputModel : BindableBase
    {
        private long _intInvID;
        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }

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

        /// <summary>
        /// Assigning the ID also notifies IsSupplierSelected, which is computed from it. Bound
        /// views therefore refresh both together.
        /// </summary>
        private long _intSuppID;
        public long intSuppID
        {
            get { return _intSuppID; }
            set
            {
                SetProperty(ref _intSuppID, value);
                // Placed after SetProperty so the flag is evaluated against the stored new ID. It
                // is raised on every set, changed or not.
                this.OnPropertyChanged(nameof(IsSupplierSelected));
            }
        }

        /// <summary>
        /// Display text for the supplier filter, starting as "- ALL -" while intSuppID is 0. It is
        /// not derived from the ID, so both must be kept in step by the caller.
        /// </summary>
        private string _varSuppShortNm = "- ALL -";
        public string varSuppShortNm
        {
            get { return _varSuppShortNm; }
            set { SetProperty(ref _varSuppShortNm, value); }
        }

        /// <summary>
        /// Only a positive ID counts as selected. For example, 15 gives true, while 0 or -1 gives
        /// false.
        /// </summary>
        public bool IsSupplierSelected => intSuppID > 0;

        private string _charStatus = string.Empty;
        public string charStatus
        {
            get { return _charStatus; }
            set { SetProperty(ref _charStatus, value); }
        }

        /// <summary>
        /// Nullable, yet it starts at 0 rather than null. Null and 0 are therefore two distinct
        /// values a caller can send.
        /// </summary>
        private long? _intWarehouseID = 0;
        public long? intWarehouseID
        {
            get { return _intWarehouseID; }
            set { SetProperty(ref _intWarehouseID, value); }
        }

        private string _varLoginToken = string.Empty;
        public string varLoginToken
        {
            get { return _varLoginToken; }
            set { SetProperty(ref _varLoginToken, value); }
        }

        private long _intCountPerPage = 20;
        public long intCountPerPage
        {
            get { return _intCountPerPage; }
            set { SetProperty(ref _intCountPerPage, value); }
        }

        private long _intCurrentPageNo = 1;
        public long intCurrentPageNo
        {
            get { return _intCurrentPageNo; }
            set { SetProperty(ref _intCurrentPageNo, value); }
        }
    }
}
