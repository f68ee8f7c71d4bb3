/*
 * One picking line for a DO item, where the picked quantity drives a remaining quantity and the
 * remaining quantity drives a status colour. Setting intPickQty recomputes intRemainQty from
 * decOrderQty, and the intRemainQty setter then chooses orange, green or red. decOrderQty has no
 * setter logic, so it must be assigned before intPickQty. A later change to it leaves the
 * remaining quantity stale until the pick quantity is set again. The colour is left out of JSON.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class PickingItemOutputModel : BindableBase
    {
        private long _intPickingDetailsID;
        public long intPickingDetailsID
        {
            get
            {
                return _intPickingDetailsID;
            }
            set
            {
                SetProperty(ref _intPickingDetailsID, value);
            }
        }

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

        /// <summary>
        /// Held as a decimal, so fractional picked quantities pass into the remaining-quantity step
        /// below.
        /// </summary>
        private decimal _intPickQty;
        public decimal intPickQty
        {
            get
            {
                return _intPickQty;
            }
            set
            {
                SetProperty(ref _intPickQty, value);

                // The cast truncates toward zero instead of flooring. Order 10 and pick 2.5 give
                // 7.5, which becomes 7. Order 2 and pick 2.5 give -0.5, which becomes 0 and shows
                // green. A difference outside the long range makes the cast throw
                // OverflowException.
                intRemainQty = (long)(decOrderQty - intPickQty);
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
        

        private long _intDODetailsNo;
        public long intDODetailsNo
        {
            get
            {
                return _intDODetailsNo;
            }
            set
            {
                SetProperty(ref _intDODetailsNo, value);
            }
        }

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

        private long _intInvID = 0;
        public long intInvID
        {
            get
            {
                return _intInvID;
            }
            set
            {
                SetProperty(ref _intInvID, value);
            }
        }

        private string _charItemCode = string.Empty;
        public string charItemCode
        {
            get
            {
                return _charItemCode;
            }
            set
            {
                SetProperty(ref _charItemCode, value);
            }
        }

        private string _varDesc = string.Empty;
        public string varDesc
        {
            get
            {
                return _varDesc;
            }
            set
            {
                SetProperty(ref _varDesc, value);
            }
        }

        private string _varModel = string.Empty;
        public string varModel
        {
            get
            {
                return _varModel;
            }
            set
            {
                SetProperty(ref _varModel, value);
            }
        }

        private decimal _decOrderQty;
        public decimal decOrderQty
        {
            get
            {
                return _decOrderQty;
            }
            set
            {
                SetProperty(ref _decOrderQty, value);
            }
        }

        private long _intRemainQty;
        public long intRemainQty
        {
            get
            {
                return _intRemainQty;
            }
            set
            {
                SetProperty(ref _intRemainQty, value);

                // A positive remainder shows orange, zero shows green and a negative remainder
                // shows red; a value assigned directly, such as one read from JSON, takes the same
                // path.
                if (intRemainQty > 0)
                    varItemStatusColor = Color.Orange;
                else if (intRemainQty == 0)
                    varItemStatusColor = Color.Green;
                else
                    varItemStatusColor = Color.Red;
            }
        }

        /// <summary>
        /// Stored only; setting the pick quantity does not touch it.
        /// </summary>
        private long _intOriRemainQty;
        public long intOriRemainQty
        {
            get
            {
                return _intOriRemainQty;
            }
            set
            {
                SetProperty(ref _intOriRemainQty, value);
            }
        }

        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        private bool _blnIsManualEnterQty;
        public bool blnIsManualEnterQty
        {
            get
            {
                return _blnIsManualEnterQty;
            }
            set
            {
                SetProperty(ref _blnIsManualEnterQty, value);
            }
        }

        /// <summary>
        /// Holds the default Color until a remaining quantity is assigned, and is excluded from
        /// JSON because it is rebuilt from intRemainQty.
        /// </summary>
        private Color _varItemStatusColor;
        [JsonIgnore]
        public Color varItemStatusColor 
        {
            get
            {
                return _varItemStatusColor;
            }
            set
            {
                SetProperty(ref _varItemStatusColor, value);
            }
        }
    }
}
