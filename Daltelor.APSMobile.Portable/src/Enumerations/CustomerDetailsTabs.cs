/*
 * Names the six customer detail tabs, numbered zero to five in declaration order.
 */
namespace Daltelor.APSMobile.Portable.Enumerations
{
    public enum CustomerDetailsTabs
    {
        Info,
        Ledger,
        Aging,
        Addresses,
        Branches,
        Extra
    }
}
