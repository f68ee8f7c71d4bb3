/*
 * Describes one dashboard component record: id, name, title, description, recommended size, web
 * and mobile source strings, type id, creator, creation date, a running number, a group id and a
 * JSON payload. Deletion and mobile-enabled state each appear twice: once as a string bln field
 * and once as a bool Bit field. Every setter goes through SetProperty from BindableBase, and no
 * property is computed from another.
 */
using System;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DashboardComponentsOutputModel : BindableBase
    {
        private Int64 _intDashboardComponentID;
        private string _varComponentNm;
        private string _varComponentTitle;
        private string _varDesc;
        /// <summary>
        /// The recommended size is free text. Nothing here parses it into dimensions.
        /// </summary>
        private string _varRecommendedSize;
        /// <summary>
        /// The component has separate source strings for web and mobile. Neither falls back to the
        /// other when empty.
        /// </summary>
        private string _varSource;
        private string _varMobileSource;
        private Int64 _intDashboardComponentTypeID;
        private Int64 _intCreatedBy;
        /// <summary>
        /// The string blnIsDelete and the bool BitIsDelete are not connected. Setting one leaves
        /// the other unchanged, so code must read whichever the producer filled.
        /// </summary>
        private string _blnIsDelete;
        private DateTime _dtCreatedDate;
        private Int64 _intAutoIncrementNo;
        private bool _BitIsDelete;
        /// <summary>
        /// This string and BitIsMobileEnabled follow the same independent pairing as the delete
        /// flags above.
        /// </summary>
        private string _blnIsMobileEnabled;
        private bool _BitIsMobileEnabled;
        /// <summary>
        /// The group id has the same name and type as DashboardGroupsOutputModel.intMDashGrpID.
        /// </summary>
        private Int64 _intMDashGrpID;
        /// <summary>
        /// The JSON payload is kept as a raw string and is never parsed or validated in this class.
        /// </summary>
        private string _varDataJson;

        public Int64 intDashboardComponentID
        {
            get => _intDashboardComponentID;
            set => SetProperty(ref _intDashboardComponentID, value);
        }
        public string varComponentNm
        {
            get => _varComponentNm;
            set => SetProperty(ref _varComponentNm, value);
        }
        public string varComponentTitle
        {
            get => _varComponentTitle;
            set => SetProperty(ref _varComponentTitle, value);
        }
        public string varDesc
        {
            get => _varDesc;
            set => SetProperty(ref _varDesc, value);
        }
        public string varRecommendedSize
        {
            get => _varRecommendedSize;
            set => SetProperty(ref _varRecommendedSize, value);
        }
        public string varSource
        {
            get => _varSource;
            set => SetProperty(ref _varSource, value);
        }
        public string varMobileSource
        {
            get => _varMobileSource;
            set => SetProperty(ref _varMobileSource, value);
        }
        public Int64 intDashboardComponentTypeID
        {
            get => _intDashboardComponentTypeID;
            set => SetProperty(ref _intDashboardComponentTypeID, value);
        }
        public Int64 intCreatedBy
        {
            get => _intCreatedBy;
            set => SetProperty(ref _intCreatedBy, value);
        }
        public string blnIsDelete
        {
            get => _blnIsDelete;
            set => SetProperty(ref _blnIsDelete, value);
        }
        public DateTime dtCreatedDate
        {
            get => _dtCreatedDate;
            set => SetProperty(ref _dtCreatedDate, value);
        }
        public Int64 intAutoIncrementNo
        {
            get => _intAutoIncrementNo;
            set => SetProperty(ref _intAutoIncrementNo, value);
        }
        /// <summary>
        /// The bool counterpart of blnIsDelete, stored separately with no conversion between them.
        /// </summary>
        public bool BitIsDelete
        {
            get => _BitIsDelete;
            set => SetProperty(ref _BitIsDelete, value);
        }
        public string blnIsMobileEnabled
        {
            get => _blnIsMobileEnabled;
            set => SetProperty(ref _blnIsMobileEnabled, value);
        }
        public bool BitIsMobileEnabled
        {
            get => _BitIsMobileEnabled;
            set => SetProperty(ref _BitIsMobileEnabled, value);
        }
        public Int64 intMDashGrpID
        {
            get => _intMDashGrpID;
            set => SetProperty(ref _intMDashGrpID, value);
        }
        public string varDataJson
        {
            get => _varDataJson;
            set => SetProperty(ref _varDataJson, value);
        }
    }
}
