// The company-server stand-in of this project: the sales charts (per day, month and year) and the
// customer aging report, worked out from the store's sales and the customers' ledgers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.JALDARA.APIModels.OutputModels.Report;
using Daltelor.JALDARA.APIModels.OutputModels.Report.MonthlySales;
using Daltelor.JALDARA.APIModels.OutputModels.Report.YearlySales;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static ApiServer.Routes.RouteHelpers;

namespace ApiServer.Routes
{
    public static class ReportRoutes
    {
        private const string DayRGB = "84,130,53";
        private const string TodayRGB = "255,192,0";
        private const string ThisYearRGB = "12,104,250";
        private const string LastYearRGB = "250,12,60";
        private static readonly string[] YearRGBs = { "255,201,201", "255,135,135", "255,59,59", "200,20,20", "120,7,7" };

        public static void Map(WebApplication app, Store store)
        {
            // GET api/v1.0/Report/GetDailySalesChart: sales of each of the last seven days up to today
            // (today in its own colour), zero for a day without sales.
            app.MapGet("api/v1.0/Report/GetDailySalesChart", () =>
            {
                var today = Store.Today;
                lock (store.Lock)
                {
                    var sales = store.SalesEntries();
                    var days = new ObservableCollection<DailySalesListingOutputModel>();
                    for (var day = today.AddDays(-6); day <= today; day = day.AddDays(1))
                    {
                        days.Add(new DailySalesListingOutputModel
                        {
                            dtDate = day,
                            decSalesAmt = sales.Where(s => s.dtDate == day).Sum(s => s.decAmt),
                            charCurrCode = Store.BaseCurrCode,
                            varColorRGB = day == today ? TodayRGB : DayRGB,
                        });
                    }
                    return Json.Reply(days);
                }
            });

            // GET api/v1.0/Report/GetMonthlySalesChart: sales of each month of last year and of this
            // year (the app puts this year's rows in one series and the rest in the other).
            app.MapGet("api/v1.0/Report/GetMonthlySalesChart", () =>
            {
                int year = Store.Today.Year;
                lock (store.Lock)
                {
                    var sales = store.SalesEntries();
                    var chart = new MonthlySalesChartOutputModel
                    {
                        varColorRGB = ThisYearRGB,
                        IsUseDetailsColor = false,
                        varYear = year.ToString(CultureInfo.InvariantCulture),
                        decMultiplier = 1m,
                        DataModel = new ObservableCollection<MonthlySalesDataOutputModel>(),
                    };
                    foreach (int y in new[] { year - 1, year })
                    {
                        for (int m = 1; m <= 12; m++)
                        {
                            chart.DataModel.Add(new MonthlySalesDataOutputModel
                            {
                                varYear = y.ToString(CultureInfo.InvariantCulture),
                                intMonth = m,
                                varMonth = new DateTime(y, m, 1).ToString("MMM", CultureInfo.InvariantCulture).ToUpperInvariant(),
                                decSalesAmt = sales.Where(s => s.dtDate.Year == y && s.dtDate.Month == m).Sum(s => s.decAmt),
                                varColorRGB = y == year ? ThisYearRGB : LastYearRGB,
                            });
                        }
                    }
                    return Json.Reply(chart);
                }
            });

            // GET api/v1.0/Report/GetYearlySalesChart: sales of each of the last five years up to this
            // one, each year in its own shade.
            app.MapGet("api/v1.0/Report/GetYearlySalesChart", () =>
            {
                int year = Store.Today.Year;
                lock (store.Lock)
                {
                    var sales = store.SalesEntries();
                    var chart = new YearlySalesChartOutputModel
                    {
                        varColorRGB = YearRGBs[YearRGBs.Length - 1],
                        IsUseDetailsColor = true,
                        decMultiplier = 1m,
                        DataModel = new ObservableCollection<YearlySalesDataOutputModel>(),
                    };
                    for (int i = 0; i < YearRGBs.Length; i++)
                    {
                        int y = year - (YearRGBs.Length - 1) + i;
                        chart.DataModel.Add(new YearlySalesDataOutputModel
                        {
                            varYear = y.ToString(CultureInfo.InvariantCulture),
                            decSalesAmt = sales.Where(s => s.dtDate.Year == y).Sum(s => s.decAmt),
                            varColorRGB = YearRGBs[i],
                        });
                    }
                    return Json.Reply(chart);
                }
            });

            // POST api/v1.0/Customer/GetCustomerAgingReport (CustomerAgingReportInputModel): one row per
            // customer owing money or holding post-dated cheques, by name; varKeywords matches the
            // name or code; paged by intCurrentPageNo and intCountPerPage; every row carries the
            // count of all matching rows. Worked out from the customer's ledger as the customer
            // aging is, as at today: decSubTotal the balance, decTotalDueAmt the part past the
            // payment term, varDueMth how many months (of 30 days, begun) the oldest of those is
            // overdue, decTTLChqAmt the cheques not yet due.
            app.MapPost("api/v1.0/Customer/GetCustomerAgingReport", async (HttpContext ctx) =>
            {
                if (Refused(ctx, "charCustAging", "You are not allowed to view customer aging.") is IResult refused) return refused;
                var input = await Json.ReadAsync<CustomerAgingReportInputModel>(ctx.Request) ?? new CustomerAgingReportInputModel();
                string keywords = (input.varKeywords ?? "").Trim();
                var today = Store.Today;

                lock (store.Lock)
                {
                    var rows = store.Customers
                        .Select(c => AgingRow(store, c, today))
                        .Where(r => r.decSubTotal != 0 || r.decTTLChqAmt != 0)
                        .Where(r => Has(r.varCustShortNm, keywords) || Has(r.charRef, keywords))
                        .OrderBy(r => r.varCustShortNm, StringComparer.OrdinalIgnoreCase).ThenBy(r => r.intCustID)
                        .ToList();
                    foreach (var row in rows)
                        row.intRecordCount = rows.Count;
                    return Json.Reply(Page(rows, input.intCurrentPageNo, input.intCountPerPage).ToList());
                }
            });
        }

        private static CustomerAgingReportOutputModel AgingRow(Store store, CustomerRecord customer, DateTime today)
        {
            var info = customer.Info;
            var aging = store.CustomerAging(customer, today);
            int dueMonths = aging.OldestDue == null ? 0 : ((today - aging.OldestDue.Value).Days + 29) / 30;
            return new CustomerAgingReportOutputModel
            {
                intCustID = customer.intCustID,
                varCustShortNm = info.varCustShortNm ?? "",
                charRef = info.charRef ?? "",
                varSalMan = store.OptionText("SALESMAN_ALL", customer.intSalManID) ?? info.varSalManNm ?? "",
                varOfficePhone = customer.Addresses?.varOfficePhone ?? "",
                decSubTotal = aging.Total,
                decTotalDueAmt = aging.Overdue,
                decTTLChqAmt = store.OpenCheques(customer).Sum(q => q.decAmt),
                varDueMth = dueMonths.ToString(CultureInfo.InvariantCulture),
            };
        }
    }
}
