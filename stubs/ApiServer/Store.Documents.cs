// The company-server stand-in of this project: the store's documents, each a general part with its
// item lines in the app's own models (filled by a later issue).
using System.Collections.Generic;
using Daltelor.JALDARA.APIModels.OutputModels;

namespace ApiServer
{
    public partial class Store
    {
        public List<SalesOrderOutputModel> SalesOrders { get; set; } = new List<SalesOrderOutputModel>();
        public List<DeliveryOrderOutputModel> DeliveryOrders { get; set; } = new List<DeliveryOrderOutputModel>();
        public List<CashSalesOutputModel> CashSales { get; set; } = new List<CashSalesOutputModel>();
        public List<DirectInvoiceOutputModel> DirectInvoices { get; set; } = new List<DirectInvoiceOutputModel>();
    }
}
