// Stand-in written for this project for Plugin.Permissions (IPermissions, Permission, PermissionStatus); not the vendor's code.
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new();

        Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new();

        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
    }

    /// <summary>The app names this type only as a parameter; it asks for no particular permission.</summary>
    public enum Permission
    {
    }

    public enum PermissionStatus
    {
        Granted,
        Disabled,
        Restricted
    }
}
