/*
 * Transaction modes numbered Add = 1 up to None = 5; zero matches no member.
 */
namespace Daltelor.APSMobile.Portable.Enumerations
{
    public enum TrxStatus
    {
        Add = 1,
        Edit,
        Delete,
        View,
        None
    }
}
