/*
 * Picking header holding the picking's IDs, DO link, customer, dates, status and remarks, each
 * stored through the base class's SetProperty with no property derived from another. Defaults
 * apply when a header is built locally: strings start empty, both dates start at a fixed early
 * date instead of DateTime.MinValue, and the status ID starts at 1. The status ID and the status
 * text are kept in separate properties, so changing one does not update the other.
 */
using Daltelor.MCore.ViewModels;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class PickingGeneralOutputModel : BindableBase
    {
        /// <summary>
        /// Numeric key of this picking; PickingItemOutputModel rows carry a field of the same name.
        /// </summary>
        private long _intPickingID;
        public long intPickingID
        {
            get
            {
                return _intPickingID;
            }
            set
            {
                SetProperty(ref _intPickingID, value);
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
        

        private long _intDONo;
        /// <summary>
        /// ID from DO.
        /// </summary>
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
        /// <summary>
        /// DO Trx No.
        /// </summary>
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
        /// Stored beside intCustID, and nothing here keeps the two in step.
        /// </summary>
        private string _varCustNm = string.Empty;
        public string varCustNm
        {
            get
            {
                return _varCustNm;
            }
            set
            {
                SetProperty(ref _varCustNm, value);
            }
        }

        private string _charRef = string.Empty;
        public string charRef
        {
            get
            {
                return _charRef;
            }
            set
            {
                SetProperty(ref _charRef, value);
            }
        }

        
        /// <summary>
        /// Starts on the first day of year 1900 rather than at DateTime.MinValue, so code that
        /// tests for an unset date must compare with that value, not with default(DateTime).
        /// </summary>
        private DateTime _dtCreatedDate = new DateTime(1900, 1, 1);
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

        /// <summary>
        /// Has the same fixed default as dtCreatedDate; the two are set independently.
        /// </summary>
        private DateTime _dtPickingDate = new DateTime(1900, 1, 1);
        public DateTime dtPickingDate
        {
            get
            {
                return _dtPickingDate;
            }
            set
            {
                SetProperty(ref _dtPickingDate, value);
            }
        }

        /// <summary>
        /// Starts at 1 for a new header, and varPickingStatus is not derived from it.
        /// </summary>
        private long _intPickingStatusID = 1;
        public long intPickingStatusID
        {
            get
            {
                return _intPickingStatusID;
            }
            set
            {
                SetProperty(ref _intPickingStatusID, value);
            }
        }

        private string _varPickingStatus = string.Empty;
        public string varPickingStatus
        {
            get
            {
                return _varPickingStatus;
            }
            set
            {
                SetProperty(ref _varPickingStatus, value);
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
    }
}
