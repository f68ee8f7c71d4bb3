/*
 * Names the eight item detail tabs, numbered zero to seven in declaration order.
 */
namespace Daltelor.APSMobile.Portable.Enumerations
{
    public enum ItemDetailsTabs
    {
        Info,
        PriceQty,
        Extra,
        BOM,
        Related,
        Sales,
        Purchase,
        Ledger
    }
}
