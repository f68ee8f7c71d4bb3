/*
 * Named choices for a layout style and a request method.
 */
namespace Daltelor.MCore.Helpers.Enumerations
{
    public enum LayoutType
    {
        Linear,
        Grid
    }
    public enum RequestMethod
    {
        Get,
        Post,
        Put,
        Delete
    }
}
