namespace Daltelor.APSLicense.APIModels
{
    /// <summary>
    /// A device as the licence server registers it.
    /// </summary>
    public class RegisterDeviceModel
    {
        public string varUniqueNo { get; set; }
        public string varDeviceNm { get; set; }
        public string varModel { get; set; }
        public string varPhoneNo { get; set; }
    }
}
