using Daltelor.MCore.ViewModels;

namespace Daltelor.APSLicense.APIModels
{
    /// <summary>
    /// A device as the licence server registers it; setters notify, so the register page shows the
    /// device fields once they are read.
    /// </summary>
    public class RegisterDeviceModel : BindableBase
    {
        private string _varUniqueNo;
        private string _varDeviceNm;
        private string _varModel;
        private string _varPhoneNo;

        public string varUniqueNo { get { return _varUniqueNo; } set { SetProperty(ref _varUniqueNo, value); } }
        public string varDeviceNm { get { return _varDeviceNm; } set { SetProperty(ref _varDeviceNm, value); } }
        public string varModel { get { return _varModel; } set { SetProperty(ref _varModel, value); } }
        public string varPhoneNo { get { return _varPhoneNo; } set { SetProperty(ref _varPhoneNo, value); } }
    }
}
