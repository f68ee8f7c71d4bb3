/*
 * Holds the descriptive details of one item as bindable properties: one long identifier and many
 * strings, each stored unchanged through the inherited SetProperty. There is no computation,
 * parsing or validation, so names, dimensions and locations appear exactly as supplied. Every
 * string reads as null until assigned.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemInfoOutputModel : BindableBase
    {
        #region Variable
        /// <summary>
        /// intInvID is the only numeric field, and it stays 0 for an object that was never filled.
        /// </summary>
        private long _intInvID;
        private string _charItemCode;
        private string _varDesc;
        /// <summary>
        /// Short and long forms of the description and model are held in separate fields. Nothing
        /// here fills one from the other, so a caller that wants a fallback must apply it itself.
        /// </summary>
        private string _varLongDesc;
        private string _varModel;
        private string _varLongModel;
        private string _varOENo;
        private string _varCategory;
        private string _varGrpNm;
        private string _varItemTypeNm;
        /// <summary>
        /// charPricingType is free text; the class does not restrict it to any set of codes.
        /// </summary>
        private string _charPricingType;
        private string _varBrandNm;
        private string _varStockUnitNm;
        /// <summary>
        /// The assembly type is held as varAssemblyType here, while the enquiry and listing models
        /// use charAssemblyType. Copying values between these models by property name will not
        /// carry it across.
        /// </summary>
        private string _varAssemblyType;
        private string _charSuppItemCode;
        private string _charOEM;
        private string _varNote;
        /// <summary>
        /// Size and the diameters and height are strings, not numbers. Any units or formatting in
        /// the supplied text are kept, and no arithmetic or comparison can be done on them without
        /// parsing first.
        /// </summary>
        private string _varSize;
        private string _varInnerDiameter;
        private string _varOuterDiameter;
        private string _varHeight;
        /// <summary>
        /// varWeight and varLeadTime follow the same rule: they are stored as text with no parsing
        /// or unit handling.
        /// </summary>
        private string _varWeight;
        private string _varLeadTime;
        /// <summary>
        /// The seven numbered location slots are independent. None is required, none is checked
        /// against another, and duplicate locations are stored as given.
        /// </summary>
        private string _charLocation1;
        private string _charLocation2;
        private string _charLocation3;
        private string _charLocation4;
        private string _charLocation5;
        private string _charLocation6;
        private string _charLocation7;
        #endregion
        #region Property
        /// <summary>
        /// Each property below has the same shape: a getter returning the field and a setter
        /// passing the field by reference to SetProperty. Any change handling that BindableBase
        /// provides therefore applies to every field alike.
        /// </summary>
        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }

        public string charItemCode
        {
            get { return _charItemCode; }
            set { SetProperty(ref _charItemCode, value); }
        }

        public string varDesc
        {
            get { return _varDesc; }
            set { SetProperty(ref _varDesc, value); }
        }

        public string varLongDesc
        {
            get { return _varLongDesc; }
            set { SetProperty(ref _varLongDesc, value); }
        }

        public string varModel
        {
            get { return _varModel; }
            set { SetProperty(ref _varModel, value); }
        }

        public string varLongModel
        {
            get { return _varLongModel; }
            set { SetProperty(ref _varLongModel, value); }
        }

        public string varOENo
        {
            get { return _varOENo; }
            set { SetProperty(ref _varOENo, value); }
        }

        public string varCategory
        {
            get { return _varCategory; }
            set { SetProperty(ref _varCategory, value); }
        }

        public string varGrpNm
        {
            get { return _varGrpNm; }
            set { SetProperty(ref _varGrpNm, value); }
        }

        public string varItemTypeNm
        {
            get { return _varItemTypeNm; }
            set { SetProperty(ref _varItemTypeNm, value); }
        }

        public string charPricingType
        {
            get { return _charPricingType; }
            set { SetProperty(ref _charPricingType, value); }
        }

        public string varBrandNm
        {
            get { return _varBrandNm; }
            set { SetProperty(ref _varBrandNm, value); }
        }

        public string varStockUnitNm
        {
            get { return _varStockUnitNm; }
            set { SetProperty(ref _varStockUnitNm, value); }
        }

        public string varAssemblyType
        {
            get { return _varAssemblyType; }
            set { SetProperty(ref _varAssemblyType, value); }
        }

        public string charSuppItemCode
        {
            get { return _charSuppItemCode; }
            set { SetProperty(ref _charSuppItemCode, value); }
        }

        public string charOEM
        {
            get { return _charOEM; }
            set { SetProperty(ref _charOEM, value); }
        }

        /// <summary>
        /// varNote is stored as given, with no trimming or length limit applied in this class.
        /// </summary>
        public string varNote
        {
            get { return _varNote; }
            set { SetProperty(ref _varNote, value); }
        }

        public string varSize
        {
            get { return _varSize; }
            set { SetProperty(ref _varSize, value); }
        }

        public string varInnerDiameter
        {
            get { return _varInnerDiameter; }
            set { SetProperty(ref _varInnerDiameter, value); }
        }

        public string varOuterDiameter
        {
            get { return _varOuterDiameter; }
            set { SetProperty(ref _varOuterDiameter, value); }
        }

        public string varHeight
        {
            get { return _varHeight; }
            set { SetProperty(ref _varHeight, value); }
        }

        public string varWeight
        {
            get { return _varWeight; }
            set { SetProperty(ref _varWeight, value); }
        }

        public string varLeadTime
        {
            get { return _varLeadTime; }
            set { SetProperty(ref _varLeadTime, value); }
        }

        public string charLocation1
        {
            get { return _charLocation1; }
            set { SetProperty(ref _charLocation1, value); }
        }

        public string charLocation2
        {
            get { return _charLocation2; }
            set { SetProperty(ref _charLocation2, value); }
        }

        public string charLocation3
        {
            get { return _charLocation3; }
            set { SetProperty(ref _charLocation3, value); }
        }

        public string charLocation4
        {
            get { return _charLocation4; }
            set { SetProperty(ref _charLocation4, value); }
        }

        public string charLocation5
        {
            get { return _charLocation5; }
            set { SetProperty(ref _charLocation5, value); }
        }

        public string charLocation6
        {
            get { return _charLocation6; }
            set { SetProperty(ref _charLocation6, value); }
        }

        public string charLocation7
        {
            get { return _charLocation7; }
            set { SetProperty(ref _charLocation7, value); }
        }
        #endregion Property
    }
}
