/*
 * Names the six dashboard shortcuts, numbered zero to five in declaration order.
 */
using Daltelor.APSMobile.Portable.Enumerations;

using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public enum DashboardShortcuts
    {
        Inventory,
        Customers,
        Suppliers,
        SalesOrders,
        DeliveryOrders,
        CashSales
    }
}
