/*
 * Checks a runtime permission and asks for it when it is not yet granted, telling the user through
 * alerts on the given page. The generic type T drives the status check and the request, while the
 * permission argument only drives the rationale check, so both must name the same permission.
 */
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Helper
{
    public static class PermissionHelper
    {
        public async static Task<bool> AskFor<T>(Permission permission, Page currentPage) where T : BasePermission, new()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync<T>();
            if (status != PermissionStatus.Granted)
            {
                // The rationale alert appears only when the platform says one should be shown, and
                // it runs before the request.
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permission))
                {
                    await currentPage.DisplayAlert("Require " + typeof(T).Name + " Permission", "This feature require " + typeof(T).Name + " Permission. Please click allow to enable this permission.", "OK");
                }

                status = await CrossPermissions.Current.RequestPermissionAsync<T>();
            }

            if (status == PermissionStatus.Granted)
            {
                return true;
            }
            else if (status == PermissionStatus.Disabled)
            {
                await currentPage.DisplayAlert("Premission Disabled", "The " + typeof(T).Name + " permission is disabled and cannot be granted.", "OK");

                return false;
            }
            else if (status == PermissionStatus.Restricted)
            {
                await currentPage.DisplayAlert("Premission Restricted", "The " + typeof(T).Name + " permission is restricted and cannot be granted.", "OK");

                return false;
            }
            else
            {
                // Any other final status, such as Denied or Unknown, reaches this branch.
                await currentPage.DisplayAlert("Premission request failed", "Failed to grant " + typeof(T).Name + " permission. This feature will not run.", "OK");

                return false;
            }
        }
    }
}
