/*
 * Holds one row of a user listing with the same members as the user details model. The numeric
 * intUserID and the string charUserID are independent fields, and nothing here converts or checks
 * the status and type codes.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class UserListingOutputModel : BindableBase
    {
        private long _intUserID;
        private string _charUserID;
        private string _varUserNm;
        private string _charEmail;
        private string _charStatus;
        private string _charType;

        public long intUserID { get => _intUserID; set => SetProperty(ref _intUserID, value); }
        public string charUserID { get => _charUserID; set => SetProperty(ref _charUserID, value); }
        public string varUserNm { get => _varUserNm; set => SetProperty(ref _varUserNm, value); }
        public string charEmail { get => _charEmail; set => SetProperty(ref _charEmail, value); }
        public string charStatus { get => _charStatus; set => SetProperty(ref _charStatus, value); }
        public string charType { get => _charType; set => SetProperty(ref _charType, value); }
    }
}
