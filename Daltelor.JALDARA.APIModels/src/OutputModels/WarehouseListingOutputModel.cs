/*
 * Holds one warehouse record: id, name, two field-name strings, a description, three address
 * lines, postcode, city, state and country ids, phone, creation and modification stamps and a
 * routing sequence. Every property simply stores what it is given, and nothing is derived or
 * checked. Unset values stay at their defaults: null strings, 0 for ids and DateTime.MinValue for
 * dates.
 */
using Daltelor.MCore.ViewModels;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class WarehouseListingOutputModel : BindableBase
    {
        private long _intWarehouseID;
        private string _varWarehouseNm;
        private string _varWarehouseFieldNm;
        private string _varWarehouseQtyOnSOFieldNm;
        private string _varWarehouseDesc;
        private string _varAddr1;
        private string _varAddr2;
        private string _varAddr3;
        private string _charPostCode;
        private string _varCity;
        private long _intStateID;
        private long _intCountryID;
        private string _varOfficePhone;
        private long _intCreatedBy;
        private DateTime _dtCreatedDate;
        private long _intModifyBy;
        private DateTime _dtModifyDate;
        private long _intRoutingSequence;

        public long intWarehouseID { get => _intWarehouseID; set => SetProperty(ref _intWarehouseID, value); }
        public string varWarehouseNm { get => _varWarehouseNm; set => SetProperty(ref _varWarehouseNm, value); }
        public string varWarehouseFieldNm { get => _varWarehouseFieldNm; set => SetProperty(ref _varWarehouseFieldNm, value); }
        /// <summary>
        /// Stored as text beside varWarehouseFieldNm; this class neither combines nor validates the
        /// two.
        /// </summary>
        public string varWarehouseQtyOnSOFieldNm { get => _varWarehouseQtyOnSOFieldNm; set => SetProperty(ref _varWarehouseQtyOnSOFieldNm, value); }
        public string varWarehouseDesc { get => _varWarehouseDesc; set => SetProperty(ref _varWarehouseDesc, value); }
        public string varAddr1 { get => _varAddr1; set => SetProperty(ref _varAddr1, value); }
        public string varAddr2 { get => _varAddr2; set => SetProperty(ref _varAddr2, value); }
        public string varAddr3 { get => _varAddr3; set => SetProperty(ref _varAddr3, value); }
        public string charPostCode { get => _charPostCode; set => SetProperty(ref _charPostCode, value); }
        public string varCity { get => _varCity; set => SetProperty(ref _varCity, value); }
        /// <summary>
        /// Only the numeric ids are kept; state and country names are not part of this model.
        /// </summary>
        public long intStateID { get => _intStateID; set => SetProperty(ref _intStateID, value); }
        public long intCountryID { get => _intCountryID; set => SetProperty(ref _intCountryID, value); }
        public string varOfficePhone { get => _varOfficePhone; set => SetProperty(ref _varOfficePhone, value); }
        public long intCreatedBy { get => _intCreatedBy; set => SetProperty(ref _intCreatedBy, value); }
        /// <summary>
        /// A user id and timestamp pair for creation, followed by a pair for the last change;
        /// nothing here requires the modify date to be later than the create date.
        /// </summary>
        public DateTime dtCreatedDate { get => _dtCreatedDate; set => SetProperty(ref _dtCreatedDate, value); }
        public long intModifyBy { get => _intModifyBy; set => SetProperty(ref _intModifyBy, value); }
        public DateTime dtModifyDate { get => _dtModifyDate; set => SetProperty(ref _dtModifyDate, value); }
        /// <summary>
        /// A plain number that defaults to 0; this class does not sort by it.
        /// </summary>
        public long intRoutingSequence { get => _intRoutingSequence; set => SetProperty(ref _intRoutingSequence, value); }
    }
}
