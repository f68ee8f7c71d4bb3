/*
 * Holds one item line with its ID, code, description, model and order quantity, with each write
 * routed through SetProperty.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class MDTItemOutputModel:BindableBase
    {
        private long _intInvID;
        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }

        /// <summary>
        /// The three strings start as string.Empty rather than null, so a fresh instance's string
        /// members can be used without a null check. Assigning null later still stores null.
        /// </summary>
        private string _charItemCode = string.Empty;
        public string charItemCode
        {
            get { return _charItemCode; }
            set { SetProperty(ref _charItemCode, value); }
        }

        private string _varDesc = string.Empty;
        public string varDesc
        {
            get { return _varDesc; }
            set { SetProperty(ref _varDesc, value); }
        }

        private string _varModel = string.Empty;
        public string varModel
        {
            get { return _varModel; }
            set { SetProperty(ref _varModel, value); }
        }

        private decimal _decOrderQty;
        public decimal decOrderQty
        {
            get { return _decOrderQty; }
            set { SetProperty(ref _decOrderQty, value); }
        }
    }
}
