/*
 * Bindable criteria for a paged sales back-order query on one item. It holds an inventory ID, a
 * six-month default date range, a customer with a derived IsCustomerSelected flag, a salesman ID,
 * a warehouse ID, a status code, a login token and paging. Only the customer ID setter raises a
 * second notification, for the derived flag. The customer short name is set separately, starting
 * at "- ALL -".
 */
using System;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class ItemSalesBackOrderInputModel : BindableBase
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
        /// The setter both stores the ID and announces IsCustomerSelected, because that flag has no
        /// backing field of its own to notify from.
        /// </summary>
        private long _intCustID;
        public long intCustID
        {
            get { return _intCustID; }
            set
            {
                SetProperty(ref _intCustID, value);
                // Runs after the new ID is stored, so listeners that re-read IsCustomerSelected
                // see the updated answer. It fires on every assignment.
                this.OnPropertyChanged(nameof(IsCustomerSelected));
            }
        }

        /// <summary>
        /// Shown text for the customer filter, defaulting to "- ALL -" in step with an ID of 0.
        /// Changing intCustID does not touch it.
        /// </summary>
        private string _varCustShortNm = "- ALL -";
        public string varCustShortNm
        {
            get { return _varCustShortNm; }
            set { SetProperty(ref _varCustShortNm, value); }
        }

        /// <summary>
        /// True only when the ID is above zero. The default 0 and any negative value read as no
        /// customer chosen.
        /// </summary>
        public bool IsCustomerSelected => intCustID > 0;

        /// <summary>
        /// The salesman and warehouse IDs default to 0. No selected flag is derived from either
        /// one.
        /// </summary>
        private long _intSalManID;
        public long intSalManID
        {
            get { return _intSalManID; }
            set { SetProperty(ref _intSalManID, value); }
        }

        private long _intWarehouseID;
        public long intWarehouseID
        {
            get { return _intWarehouseID; }
            set { SetProperty(ref _intWarehouseID, value); }
        }

        /// <summary>
        /// The status code starts empty, and any string is accepted without checks.
        /// </summary>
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
