/*
 * Holds one row of a customer aging result as bindable properties: the customer's id, short name,
 * reference, office phone and salesperson, a due-month label, and three decimal money totals. Each
 * setter stores its value through SetProperty, inherited from BindableBase, instead of writing the
 * backing field directly. No property derives its value from another.
 */
using System;

using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CustomerAgingReportOutputModel : BindableBase
    {
        private string _varCustShortNm;
        private Int64 _intCustID;
        /// <summary>
        /// The record count is carried on every row. Nothing in this class sets it or checks it
        /// against how many rows there are.
        /// </summary>
        private Int64 _intRecordCount;
        private decimal _decTTLChqAmt;
        private decimal _decTotalDueAmt;
        /// <summary>
        /// The subtotal is set on its own. Nothing here computes it from decTTLChqAmt or
        /// decTotalDueAmt, so the three totals stay consistent only if the producer makes them so.
        /// </summary>
        private decimal _decSubTotal;
        private string _varSalMan;
        /// <summary>
        /// The due month is plain text, so sorting or comparing rows on it orders them as strings
        /// rather than by calendar month.
        /// </summary>
        private string _varDueMth;
        private string _charRef;
        private string _varOfficePhone;

        public string varCustShortNm
        {
            get => _varCustShortNm;
            set => SetProperty(ref _varCustShortNm, value);
        }

        public Int64 intCustID
        {
            get => _intCustID;
            set => SetProperty(ref _intCustID, value);
        }
        public Int64 intRecordCount
        {
            get => _intRecordCount;
            set => SetProperty(ref _intRecordCount, value);
        }
        public decimal decTTLChqAmt
        {
            get => _decTTLChqAmt;
            set => SetProperty(ref _decTTLChqAmt, value);
        }
        public decimal decTotalDueAmt
        {
            get => _decTotalDueAmt;
            set => SetProperty(ref _decTotalDueAmt, value);
        }
        public decimal decSubTotal
        {
            get => _decSubTotal;
            set => SetProperty(ref _decSubTotal, value);
        }
        public string varSalMan
        {
            get => _varSalMan;
            set => SetProperty(ref _varSalMan, value);
        }
        public string varDueMth
        {
            get => _varDueMth;
            set => SetProperty(ref _varDueMth, value);
        }
        public string charRef
        {
            get => _charRef;
            set => SetProperty(ref _charRef, value);
        }

        public string varOfficePhone
        {
            get => _varOfficePhone;
            set => SetProperty(ref _varOfficePhone, value);
        }
    }
}
