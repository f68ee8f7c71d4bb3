// Stand-in written for this project for Plugin.Permissions (BasePermission): the base of the permission types the app asks for; not the vendor's code.
namespace Plugin.Permissions
{
    public abstract class BasePermission
    {
    }
}
