/*
 * Carries one item line for an add request: inventory ID, quantity, remarks and login token, with
 * a quantity setter that never stores anything below one.
 */
using System;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class AddItemToPOBInputModel : BindableBase
    {
        public long intInvID { get; set; }

        private decimal _decQty;
        public decimal decQty
        {
            get { return _decQty; }
            set
            {
                // Any value under one is replaced by exactly 1, so 0.5, 0 and -3 all store 1,
                // while 2.5 is kept. OnPropertyChanged is called here even when the field already
                // held 1, so a bound view is told to re-read the clamped value instead of keeping
                // the rejected entry.
                if (value < Decimal.One)
                {
                    _decQty = Decimal.One;
                    this.OnPropertyChanged(nameof(decQty));
                }
                else SetProperty(ref _decQty, value);
            }

        }

        public string varRemarks { get; set; }
        public string varLoginToken { get; set; }
    }
}
