/*
 * A login result that pairs the user record with its list of access rights, both as plain
 * properties.
 */
using System.Collections.Generic;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class TryLoginOutputModel
    {
        public UserLoginModel User { get; set; }
        public List<UserAccessRightModel> UserAccessRight { get; set; }
    }
}
