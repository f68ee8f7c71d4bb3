/*
 * Names six supplier detail tabs, matching the customer tab members one for one.
 */
namespace Daltelor.APSMobile.Portable.Enumerations
{
    public enum SupplierDetailsTabs
    {
        Info,
        Ledger,
        Aging,
        Addresses,
        Branches,
        Extra
    }
}
