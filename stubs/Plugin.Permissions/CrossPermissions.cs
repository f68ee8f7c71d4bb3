// Stand-in written for this project for Plugin.Permissions (CrossPermissions): every permission is granted on this machine; not the vendor's code.
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new GrantedPermissions();
    }
}
