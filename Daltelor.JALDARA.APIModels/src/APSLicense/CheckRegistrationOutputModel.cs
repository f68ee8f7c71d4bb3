namespace Daltelor.APSLicense.APIModels
{
    /// <summary>
    /// The licence server's answer for a registered device: whether it is approved and whether the
    /// licence is Pro.
    /// </summary>
    public class CheckRegistrationOutputModel
    {
        public string varUniqueNo { get; set; }
        public string varDeviceNm { get; set; }
        public string varModel { get; set; }
        public string varPhoneNo { get; set; }
        public bool bitApproveStatus { get; set; }
        public bool bitIsPro { get; set; }
    }
}
