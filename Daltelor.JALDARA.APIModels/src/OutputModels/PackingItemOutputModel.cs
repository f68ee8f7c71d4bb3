/*
 * One packing line for a DO item, where the packed quantity drives a remaining quantity and the
 * remaining quantity drives a status colour. Setting intPackQty recomputes intRemainQty from
 * decOrderQty, and the intRemainQty setter then picks the colour, so the chain runs pack quantity,
 * then remaining quantity, then colour. decOrderQty has no setter logic, so it has to be in place
 * before the pack quantity is assigned. The colour is left out of JSON and is rebuilt whenever a
 * remaining quantity is set.
 */
using System;
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class PackingItemOutputModel : BindableBase
    {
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

        private long _intInvID;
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

        /// <summary>
        /// Held as a decimal, so fractional pack quantities such as 2.5 are accepted.
        /// </summary>
        private decimal _intPackQty;
        public decimal intPackQty
        {
            get
            {
                return _intPackQty;
            }
            set
            {
                // Remaining = order − packed, rounded down to a long. For
                // example, 10 − 2.5 gives 7, and 2 − 2.5 gives -1, which shows red. decOrderQty
                // must be set first, because changing it later does not recompute this.
                SetProperty(ref _intPackQty, value);

                // Assigns through the property rather than the field so that the colour rule in
                // its setter runs; a difference outside the long range makes the cast throw
                // OverflowException.
                intRemainQty = (long)Math.Floor(decOrderQty - _intPackQty);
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
                // shows red; for example, 3 gives orange and -1 gives red.
                if (intRemainQty > 0)
                    varItemStatusColor = Color.Orange;
                else if (intRemainQty == 0)
                    varItemStatusColor = Color.Green;
                else
                    varItemStatusColor = Color.Red;
            }
        }

        /// <summary>
        /// Stored only; setting the pack quantity neither reads nor updates it.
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
        /// Holds the default Color until a remaining quantity is assigned, and is neither written
        /// to nor read from JSON.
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
