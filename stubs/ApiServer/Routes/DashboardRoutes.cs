// The company-server stand-in of this project: the dashboard's groups and components, whose values are
// worked out on each request from the store's sales (invoices and cash sales) and the customers'
// ledgers (the same ones the ledger card, the customer aging and the aging report show).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Daltelor.JALDARA.APIModels.OutputModels;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;

namespace ApiServer.Routes
{
    public static class DashboardRoutes
    {
        // Gauge ranges: below half the scale, up to 80 percent, and the rest.
        private const string LowRGB = "232,76,61";
        private const string MidRGB = "243,156,18";
        private const string HighRGB = "39,174,96";

        public static void Map(WebApplication app, Store store)
        {
            // GET api/v1/Dashboard/GetDashboardGroups: the group headings (1001 info values, 1002
            // comparisons, 1003 gauges).
            app.MapGet("api/v1/Dashboard/GetDashboardGroups", () =>
            {
                lock (store.Lock)
                {
                    return Json.Reply(store.DashboardGroups.OrderBy(g => g.intMDashGrpID).ToList());
                }
            });

            // GET api/v1/Dashboard/GetDashboardComponentsData: the components enabled for mobile and not
            // deleted, each with varDataJson a list of the app's widget data (type 4 info value, 5
            // versus, 3 gauge) holding the values of its measure as of today.
            app.MapGet("api/v1/Dashboard/GetDashboardComponentsData", () =>
            {
                lock (store.Lock)
                {
                    var reply = new List<DashboardComponentsOutputModel>();
                    foreach (var rec in store.DashboardComponents
                        .Where(r => r.Component != null && r.Component.BitIsMobileEnabled && !r.Component.BitIsDelete)
                        .OrderBy(r => r.Component.intAutoIncrementNo).ThenBy(r => r.Component.intDashboardComponentID))
                    {
                        var comp = JsonConvert.DeserializeObject<DashboardComponentsOutputModel>(JsonConvert.SerializeObject(rec.Component));
                        comp.varDataJson = JsonConvert.SerializeObject(DataOf(store, rec, Store.Today));
                        reply.Add(comp);
                    }
                    return Json.Reply(reply);
                }
            });
        }

        /// <summary>The widget data of a component: one item for a known measure, none otherwise.</summary>
        private static List<object> DataOf(Store store, DashboardComponentRecord rec, DateTime today)
        {
            var comp = rec.Component;
            var monthStart = new DateTime(today.Year, today.Month, 1);
            var lastMonthStart = monthStart.AddMonths(-1);
            string thisMonth = monthStart.ToString("MMM yyyy", CultureInfo.InvariantCulture);
            string lastMonth = lastMonthStart.ToString("MMM yyyy", CultureInfo.InvariantCulture);

            switch ((comp.varMobileSource ?? "").Trim().ToUpperInvariant())
            {
                case "SALES_TODAY":
                    return InfoValue(rec, store.SalesBetween(today, today.AddDays(1)), today.ToString("dd MMM yyyy", CultureInfo.InvariantCulture));
                case "SALES_THIS_MONTH":
                    return InfoValue(rec, store.SalesBetween(monthStart, today.AddDays(1)), thisMonth);
                case "SALES_LAST_MONTH":
                    return InfoValue(rec, store.SalesBetween(lastMonthStart, monthStart), lastMonth);
                case "AR_OUTSTANDING":
                    decimal outstanding = store.Customers.Sum(c => store.CustomerAging(c, today).Total);
                    return InfoValue(rec, outstanding, "as at " + today.ToString("dd MMM yyyy", CultureInfo.InvariantCulture));

                case "SALES_MONTH_VS_LAST_MONTH":
                    decimal now = store.SalesBetween(monthStart, today.AddDays(1));
                    decimal before = store.SalesBetween(lastMonthStart, monthStart);
                    return Versus(rec, thisMonth, now, lastMonth, before, Percent(now, before));
                case "CS_VS_DI_THIS_MONTH":
                    decimal cs = store.SalesBetween(monthStart, today.AddDays(1), "CS");
                    decimal di = store.SalesBetween(monthStart, today.AddDays(1), "IV");
                    return Versus(rec, "Cash Sales", cs, "Invoices", di, Percent(cs, cs + di));

                case "SALES_MONTH_TARGET":
                    decimal sales = store.SalesBetween(monthStart, today.AddDays(1));
                    return Gauge(rec, sales, Money(sales), 2, thisMonth);
                case "AR_COLLECTED_PERCENT":
                    decimal invoiced = store.SalesEntries().Where(s => s.charType == "IV" && s.dtDate <= today).Sum(s => s.decAmt);
                    decimal outstandingNow = store.Customers.Sum(c => store.CustomerAging(c, today).Total);
                    decimal collected = Math.Round(Percent(invoiced - outstandingNow, invoiced), 1);
                    return Gauge(rec, collected, collected.ToString("0.0", CultureInfo.InvariantCulture) + "%", 1, "as at " + today.ToString("dd MMM yyyy", CultureInfo.InvariantCulture));

                default:
                    return new List<object>();
            }
        }

        private static List<object> InfoValue(DashboardComponentRecord rec, decimal amount, string period)
        {
            var comp = rec.Component;
            return new List<object>
            {
                new
                {
                    varComponentTitle = comp.varComponentTitle,
                    varTitle = comp.varComponentTitle,
                    varValue = Money(amount),
                    varRGB = rec.varRGB,
                    varTooltipHeader = comp.varComponentTitle,
                    varTooltipDesc = comp.varDesc + " (" + period + ")",
                }
            };
        }

        private static List<object> Versus(DashboardComponentRecord rec, string desc1, decimal value1, string desc2, decimal value2, decimal percent)
        {
            var comp = rec.Component;
            percent = Math.Round(percent, 1);
            return new List<object>
            {
                new
                {
                    varTitle = comp.varComponentTitle,
                    varDesc1 = desc1,
                    varValue1 = Money(value1),
                    varDesc2 = desc2,
                    varValue2 = Money(value2),
                    varGaugeValue = percent.ToString("0.0", CultureInfo.InvariantCulture) + "%",
                    intGaugePercent = percent,
                    varRGB = rec.varRGB,
                    varTooltipHeader = comp.varComponentTitle,
                    varTooltipDesc = comp.varDesc,
                }
            };
        }

        private static List<object> Gauge(DashboardComponentRecord rec, decimal value, string display, int places, string period)
        {
            var comp = rec.Component;
            decimal target = rec.decTarget > 0 ? rec.decTarget : 100m;
            return new List<object>
            {
                new
                {
                    decMinValue = 0m,
                    decMaxValue = Math.Max(target, value),
                    decValue = value,
                    varDisplayValue = display,
                    decRange1Start = 0m,
                    decRange1End = target * 0.5m,
                    varRGBRange1 = LowRGB,
                    decRange2Start = target * 0.5m,
                    decRange2End = target * 0.8m,
                    varRGBRange2 = MidRGB,
                    decRange3Start = target * 0.8m,
                    decRange3End = Math.Max(target, value),
                    varRGBRange3 = HighRGB,
                    varTitle = comp.varComponentTitle,
                    varTooltipHeader = comp.varComponentTitle,
                    varTooltipDesc = comp.varDesc + " (" + period + ")",
                    decDisplayValDecimalPlaces = places,
                }
            };
        }

        /// <summary>part as a percentage of whole; 0 when whole is 0.</summary>
        private static decimal Percent(decimal part, decimal whole)
        {
            return whole != 0 ? part * 100m / whole : 0m;
        }

        private static string Money(decimal amount)
        {
            return Store.BaseCurrCode + " " + amount.ToString("N2", CultureInfo.InvariantCulture);
        }
    }
}
