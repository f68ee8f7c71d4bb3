/*
 * Packing header whose properties are each stored through the base class's SetProperty, with
 * nothing derived from another property. Its defaults matter when a header is built locally rather
 * than received: strings start empty instead of null, the status ID starts at 1, and the created
 * date is the local clock at construction.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class PackingGeneralOutputModel : BindableBase
    {
        private long _intPackingID;
        public long intPackingID
        {
            get
            {
                return _intPackingID;
            }
            set
            {
                SetProperty(ref _intPackingID, value);
            }
        }

        private string _varTrxNo = string.Empty;
        public string varTrxNo 
        {
            get
            {
                return _varTrxNo;
            }
            set
            {
                SetProperty(ref _varTrxNo, value);
            }
        }
        
        /// <summary>
        /// Stored separately from varDOTrxNo, and nothing here checks one against the other.
        /// </summary>
        private long _intDONo;
        public long intDONo 
        {
            get
            {
                return _intDONo;
            }
            set
            {
                SetProperty(ref _intDONo, value);
            }
        }

        private string _varDOTrxNo = string.Empty;
        public string varDOTrxNo 
        {
            get
            {
                return _varDOTrxNo;
            }
            set
            {
                SetProperty(ref _varDOTrxNo, value);
            }
        }

        private long _intCustID;
        public long intCustID 
        {
            get
            {
                return _intCustID;
            }
            set
            {
                SetProperty(ref _intCustID, value);
            }
        }

        /// <summary>
        /// New headers start with status ID 1, and nothing in this class maps IDs to names.
        /// </summary>
        private long _intPackingStatusID = 1;
        public long intPackingStatusID 
        {
            get
            {
                return _intPackingStatusID;
            }
            set
            {
                SetProperty(ref _intPackingStatusID, value);
            }
        }

        private string _varRemarks = string.Empty;
        public string varRemarks 
        {
            get
            {
                return _varRemarks;
            }
            set
            {
                SetProperty(ref _varRemarks, value);
            }
        }

        /// <summary>
        /// Taken from DateTime.Now when the object is built, so it is local time and changes only
        /// when a value is assigned.
        /// </summary>
        private DateTime _dtCreatedDate = DateTime.Now;
        public DateTime dtCreatedDate 
        {
            get
            {
                return _dtCreatedDate;
            }
            set
            {
                SetProperty(ref _dtCreatedDate, value);
            }
        }

        private string _varUserNm = string.Empty;
        public string varUserNm 
        {
            get
            {
                return _varUserNm;
            }
            set
            {
                SetProperty(ref _varUserNm, value);
            }
        }
    }
}
