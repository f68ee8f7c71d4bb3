// The company-server stand-in of this project: sign-in.
using System.Linq;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ApiServer.Routes
{
    public static class LoginRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // Checks the login and password (by hash) and hands out a new login token with the
            // user's access rights. A wrong login or password answers 401, which the app shows as
            // "Invalid username or password.".
            app.MapPost("api/v1.0/login/TryLogin", async (HttpRequest request) =>
            {
                var input = await Json.ReadAsync<TryLoginInputModel>(request);
                if (input == null || string.IsNullOrWhiteSpace(input.charUserID) || string.IsNullOrEmpty(input.varPassword))
                    return Json.Error(400, "Please enter the user ID and the password.");

                var user = store.FindUser(input.charUserID.Trim(), input.varPassword);
                if (user == null)
                    return Json.Error(401, "Invalid user ID or password.");

                return Json.Reply(new TryLoginOutputModel
                {
                    User = new UserLoginModel
                    {
                        charUserID = user.charUserID,
                        intUserID = user.intUserID,
                        charEmail = user.charEmail,
                        varLoginToken = store.NewToken(user),
                    },
                    UserAccessRight = user.AccessRights
                        .Select(r => new UserAccessRightModel { varKeys = r.Key, blnHasAR = r.Value })
                        .ToList(),
                });
            });
        }
    }
}
