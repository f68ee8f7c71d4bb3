/*
 * Bindable criteria for a paged sales history query on one item. It holds an inventory ID, a
 * six-month default date range, a customer with a derived IsCustomerSelected flag, a salesman ID,
 * a warehouse ID, a login token and paging. The customer ID setter also notifies the derived flag
 * so bound views refresh it. Unlike the back-order model, it has no status filter.
 */
using System;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class ItemSalesHistoryInputModel : BindableBase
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
        /// The ID drives IsCustomerSelected, so its setter raises that flag's notification as well
        /// as its own.
        /// </summary>
        private long _intCustID;
        public long intCustID
        {
            get { return _intCustID; }
            set
            {
                SetProperty(ref _intCustID, value);
                // Follows SetProperty so the flag reads the stored value. It is raised even when
                // the same ID is assigned again.
                this.OnPropertyChanged(nameof(IsCustomerSelected));
            }
        }

        /// <summary>
        /// Starts as "- ALL -" to pair with the unselected ID 0. The caller must update it
        /// alongside intCustID.
        /// </summary>
        private string _varCustShortNm = "- ALL -";
        public string varCustShortNm
        {
            get { return _varCustShortNm; }
            set { SetProperty(ref _varCustShortNm, value); }
        }

        /// <summary>
        /// Selected means an ID greater than zero. For example, 7 gives true, while 0 gives false.
        /// </summary>
        public bool IsCustomerSelected => intCustID > 0;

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
        /// Starts as an empty string, not null, until a token is assigned.
        /// </summary>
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
