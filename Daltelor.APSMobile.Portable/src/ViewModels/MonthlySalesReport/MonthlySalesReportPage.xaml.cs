/*
 * Drives a monthly sales comparison chart. LoadData fills two chart models, one with the current
 * year's points and one with every other point, and ApplyData then derives the subtitle, series
 * palette mode and palette colors from them, so ApplyData must run after LoadData has finished. In
 * demo mode both models come from fixed twelve-month data; otherwise a single API response is
 * split by year. IsPageSearching keeps overlapping loads from running, and the constructor's
 * two-color palette serves until ApplyData replaces it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Chart;
using Daltelor.JALDARA.APIModels.OutputModels.Report;
using System.Threading.Tasks;
using Daltelor.JALDARA.APIModels.OutputModels.Report.MonthlySales;
using System.Linq;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable.ViewModels.MonthlySalesReport
{
    public class MonthlySalesReportPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Set for the duration of LoadData and doubles as its re-entry guard, so a second call
        /// during a load returns at once.
        /// </summary>
        private bool _isPageSearching;
        /// <summary>
        /// In live mode holds only current-year points; ApplyData reads its points for per-point
        /// colors and its chart color for the first series entry.
        /// </summary>
        private MonthlySalesChartOutputModel _year1ChartModel;
        /// <summary>
        /// In live mode holds every point whose year differs from the current one, not just one
        /// other year.
        /// </summary>
        private MonthlySalesChartOutputModel _year2ChartModel;
        /// <summary>
        /// ApplyData sets both modes together in every call: DataPoint when either chart asks for
        /// per-point colors, Series otherwise.
        /// </summary>
        private SeriesPaletteMode _paletteMode1;
        private SeriesPaletteMode _paletteMode2;
        private ChartPalette _chartPalette;

        public bool IsPageSearching
        {
            get { return _isPageSearching; }
            set { SetProperty(ref _isPageSearching, value); }
        }

        public MonthlySalesChartOutputModel Year1ChartModel
        {
            get { return _year1ChartModel; }
            set { SetProperty(ref _year1ChartModel, value); }
        }

        public MonthlySalesChartOutputModel Year2ChartModel
        {
            get { return _year2ChartModel; }
            set { SetProperty(ref _year2ChartModel, value); }
        }

        public SeriesPaletteMode PaletteMode1
        {
            get { return _paletteMode1; }
            set { SetProperty(ref _paletteMode1, value); }
        } 

        public SeriesPaletteMode PaletteMode2
        {
            get { return _paletteMode2; }
            set { SetProperty(ref _paletteMode2, value); }
        } 

        public ChartPalette ChartPalette
        {
            get { return _chartPalette; }
            set { SetProperty(ref _chartPalette, value); }
        }

        public MonthlySalesReportPageViewModel()
        {
            // Blue then red, written to the backing field so no change notification is raised;
            // ApplyData later replaces it with a new palette.
            var palette = new ChartPalette();
            palette.Entries.Add(new PaletteEntry() { FillColor = Color.Blue });
            palette.Entries.Add(new PaletteEntry() { FillColor = Color.Red });
            _chartPalette = palette;
        }

        public async Task LoadData()
        {
            // A call made while a load is running is dropped rather than queued, so that caller's
            // await completes with no new data.
            if (!IsPageSearching)
            {
                IsPageSearching = true;
                IsPageBusy = true;

                try
                {
                    // Demo values: the first chart rises from 1000 to 6000 and falls back, the
                    // second is its mirror image, and IsUseDetailsColor is false on both, so
                    // ApplyData takes the Series branch with each chart's own color.
                    if (AppHelper.IsDemoApp)
                    {
                        Year1ChartModel = new MonthlySalesChartOutputModel()
                        {
                            IsUseDetailsColor = false,
                            decMultiplier = 1000.00m,
                            varColorRGB = "12, 104, 250",
                            varYear = "2019",
                            DataModel = new System.Collections.ObjectModel.ObservableCollection<MonthlySalesDataOutputModel>()
                            {
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "JAN",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 1000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "FEB",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 2000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "MAC",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 3000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "APR",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 4000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "MAY",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 5000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "JUN",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 6000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "JUL",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 6000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "AUG",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 5000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "SEP",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 4000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "OCT",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 3000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "NOV",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 2000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "DEC",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 1000.00m
                                },
                            }
                        };

                        Year2ChartModel = new MonthlySalesChartOutputModel()
                        {
                            IsUseDetailsColor = false,
                            decMultiplier = 1000.00m,
                            varColorRGB = "250, 12, 60",
                            varYear = "2020",
                            DataModel = new System.Collections.ObjectModel.ObservableCollection<MonthlySalesDataOutputModel>()
                            {
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "JAN",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 6000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "FEB",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 5000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "MAC",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 4000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "APR",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 3000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "MAY",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 2000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "JUN",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 1000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "JUL",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 1000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "AUG",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 2000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "SEP",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 3000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "OCT",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 4000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "NOV",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 5000.00m
                                },
                                new MonthlySalesDataOutputModel()
                                {
                                    varMonth = "DEC",
                                    varColorRGB = "12, 250, 87",
                                    decSalesAmt = 6000.00m
                                },
                            }
                        };
                    }
                    else
                    {
                        if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                        {
                            // Thrown inside the try, so an offline server gets the standard error
                            // alert. The chart models are not touched, which leaves them null on a
                            // first load.
                            throw new NotSupportedException("Offline Mode has not been implemented yet.");
                        }
                        else
                        {
                            // Fresh empty models are assigned through the properties before the
                            // request. Bindings drop old points at once, and if the request fails
                            // these empty models remain.
                            Year1ChartModel = new MonthlySalesChartOutputModel()
                            {
                                DataModel = new System.Collections.ObjectModel.ObservableCollection<MonthlySalesDataOutputModel>()
                            };

                            Year2ChartModel = new MonthlySalesChartOutputModel()
                            {
                                DataModel = new System.Collections.ObjectModel.ObservableCollection<MonthlySalesDataOutputModel>()
                            };

                            // One response carries both years' points plus the shared multiplier
                            // and color flag. A null response throws on the next lines and is
                            // reported by the catch.
                            var dataModel = await ApiHelper.GetAsync<MonthlySalesChartOutputModel>("api/v1.0/Report/GetMonthlySalesChart");

                            // These writes go through the backing fields into models already
                            // assigned above, so this view model raises no property change for
                            // them. ApplyData is what pushes the derived subtitle and palette to
                            // the view.
                            _year1ChartModel.decMultiplier = dataModel.decMultiplier;
                            _year1ChartModel.IsUseDetailsColor = dataModel.IsUseDetailsColor;
                            
                            _year2ChartModel.decMultiplier = dataModel.decMultiplier;
                            _year2ChartModel.IsUseDetailsColor = dataModel.IsUseDetailsColor;

                            foreach (var item in dataModel.DataModel)
                            {
                                // Split rule: an item whose varYear string equals the device's
                                // current year as text goes to the first chart. Any other value,
                                // including null, an earlier year or a later one, goes to the
                                // second.
                                if (item.varYear == DateTime.Now.Year.ToString())
                                    _year1ChartModel.DataModel.Add(item);
                                else
                                    _year2ChartModel.DataModel.Add(item);
                            }

                            // Each chart takes its color and year label from its first point. With
                            // no points both become null, and the null year then adds nothing to
                            // the subtitle in ApplyData.
                            _year1ChartModel.varColorRGB = _year1ChartModel.DataModel.FirstOrDefault()?.varColorRGB;
                            _year1ChartModel.varYear = _year1ChartModel.DataModel.FirstOrDefault()?.varYear;

                            _year2ChartModel.varColorRGB = _year2ChartModel.DataModel.FirstOrDefault()?.varColorRGB;
                            _year2ChartModel.varYear = _year2ChartModel.DataModel.FirstOrDefault()?.varYear;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reports any failure, including the offline case. The finally still clears
                    // both flags, so the next LoadData call is accepted.
                    ErrorHelper.LogAndAlert(ex);
                }
                finally
                {
                    IsPageBusy = false;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Requires both chart models to be non-null, so it throws if LoadData failed before
        /// assigning them, as in offline mode on a first load.
        /// </summary>
        public void ApplyData()
        {
            // The second chart's label comes first; in live mode that is the non-current year,
            // followed by the current year.
            SubTitle = Year2ChartModel.varYear + " vs " + Year1ChartModel.varYear;
            // Either flag alone switches both series to per-point coloring.
            if (Year1ChartModel.IsUseDetailsColor || Year2ChartModel.IsUseDetailsColor)
            {
                PaletteMode1 = SeriesPaletteMode.DataPoint;
                PaletteMode2 = SeriesPaletteMode.DataPoint;
                ChartPalette palette = new ChartPalette();
                // The single palette gets one entry per first-chart point, in point order, so
                // twelve monthly points give twelve entries.
                foreach (var item in Year1ChartModel.DataModel)
                {
                    // Each varColorRGB is a comma-separated string such as "12, 250, 87", which
                    // ColorHelper converts to a Color.
                    palette.Entries.Add(new PaletteEntry(ColorHelper.RGBStringToColor(item.varColorRGB)));
                }
                ChartPalette = palette;
            }
            else
            {
                PaletteMode1 = SeriesPaletteMode.Series;
                PaletteMode2 = SeriesPaletteMode.Series;

                // Series mode uses two entries in chart order, the first chart's color then the
                // second's, each taken from the chart-level varColorRGB.
                ChartPalette = new ChartPalette()
                {
                    Entries =
                {
                    new PaletteEntry(ColorHelper.RGBStringToColor(Year1ChartModel.varColorRGB)),
                    new PaletteEntry(ColorHelper.RGBStringToColor(Year2ChartModel.varColorRGB))
                }
                };
            }
        }
    }
}
