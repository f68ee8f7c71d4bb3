/*
 * Bindable criteria for a paged purchase back-order query on one item. It holds an inventory ID, a
 * date range defaulting to the last six months, a supplier, a status code, a login token and
 * paging. The supplier ID drives the computed IsSupplierSelected flag, and the ID's setter raises
 * the notification for that flag. varSuppShortNm is set separately.
 */
using System;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class ItemPurchaseBackOrderInputModel : BindableBase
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
        /// Besides storing the ID, the setter also announces IsSupplierSelected. A bound view could
        /// not otherwise learn that the computed flag changed.
        /// </summary>
        private long _intSuppID;
        public long intSuppID
        {
            get { return _intSuppID; }
            set
            {
                SetProperty(ref _intSuppID, value);
                // This runs after SetProperty, so IsSupplierSelected already reads the new ID when
                // listeners ask for it. It fires on every assignment, even when the ID did not
                // change.
                this.OnPropertyChanged(nameof(IsSupplierSelected));
            }
        }

        /// <summary>
        /// The text defaults to "- ALL -" to match the unselected ID of 0. Setting intSuppID does
        /// not update this name, so callers must set both.
        /// </summary>
        private string _varSuppShortNm = "- ALL -";
        public string varSuppShortNm
        {
            get { return _varSuppShortNm; }
            set { SetProperty(ref _varSuppShortNm, value); }
        }

        /// <summary>
        /// True only for IDs above zero: 0, the default, and any negative ID both count as no
        /// supplier.
        /// </summary>
        public bool IsSupplierSelected => intSuppID > 0;

        private string _charStatus = string.Empty;
        public string charStatus
        {
            get { return _charStatus; }
            set { SetProperty(ref _charStatus, value); }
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
