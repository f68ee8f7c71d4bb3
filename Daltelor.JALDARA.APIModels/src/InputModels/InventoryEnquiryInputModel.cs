/*
 * Bindable criteria for an inventory enquiry: free input text, an item code, an order quantity, a
 * running number and a satellite warehouse ID. Every property stores its value through
 * SetProperty. None of the setters validates or links one property to another.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class InventoryEnquiryInputModel : BindableBase
    {
        private string _varInput = string.Empty;
        public string varInput
        {
            get { return _varInput; }
            set { SetProperty(ref _varInput, value); }
        }

        private string _charItemCode = string.Empty;
        public string charItemCode
        {
            get { return _charItemCode; }
            set { SetProperty(ref _charItemCode, value); }
        }

        /// <summary>
        /// Starts at 0 and has no lower bound, unlike the clamped quantity in
        /// AddItemToPOBInputModel.
        /// </summary>
        private decimal _decOrderQty;
        public decimal decOrderQty
        {
            get { return _decOrderQty; }
            set { SetProperty(ref _decOrderQty, value); }
        }

        /// <summary>
        /// Defaults to 0. It is an int, while the ID fields in these models are long.
        /// </summary>
        private int _intRunningNo;
        public int intRunningNo
        {
            get { return _intRunningNo; }
            set { SetProperty(ref _intRunningNo, value); }
        }

        /// <summary>
        /// Defaults to 0 because no initializer is given.
        /// </summary>
        private long _intSatelliteWarehouseID;
        public long intSatelliteWarehouseID
        {
            get { return _intSatelliteWarehouseID; }
            set { SetProperty(ref _intSatelliteWarehouseID, value); }
        }
    }
}
