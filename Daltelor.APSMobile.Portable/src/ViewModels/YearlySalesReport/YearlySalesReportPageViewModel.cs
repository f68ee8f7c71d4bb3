/*
 * Backs a yearly sales chart page. LoadData fills ChartModel, either with built-in sample figures
 * in the demo app or from a server API call. ApplyData then turns that model into the palette mode
 * and colour palette the Telerik chart binds to. IsPageSearching keeps LoadData from running twice
 * at once, and every property raises change notifications through SetProperty. ApplyData reads
 * ChartModel.IsUseDetailsColor first, so ChartModel has to be set, normally by LoadData, before
 * ApplyData is called.
 */
using Daltelor.JALDARA.APIModels.OutputModels.Report;
using Daltelor.JALDARA.APIModels.OutputModels.Report.YearlySales;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

using System.Threading.Tasks;

using Telerik.XamarinForms.Chart;

namespace Daltelor.APSMobile.Portable.ViewModels.YearlySalesReport
{
    public class YearlySalesReportPageViewModel : PageViewModelBase
    {
        #region Fields

        /// <summary>
        /// Busy flag for LoadData: it is set true at the start and cleared in the finally block.
        /// </summary>
        private bool _isPageSearching;
        private YearlySalesChartOutputModel chartModel;
        /// <summary>
        /// Tells the chart whether palette entries apply per data point or per whole series;
        /// ApplyData sets it.
        /// </summary>
        private SeriesPaletteMode _paletteMode;
        private ChartPalette _chartPalette;

        #endregion Fields

        #region -- Public properties --

        public bool IsPageSearching
        {
            get { return _isPageSearching; }
            set { SetProperty(ref _isPageSearching, value); }
        }

        public YearlySalesChartOutputModel ChartModel
        {
            get { return chartModel; }
            set { SetProperty(ref chartModel, value); }
        }

        public SeriesPaletteMode PaletteMode
        {
            get { return _paletteMode; }
            set { SetProperty(ref _paletteMode, value); }
        }

        public ChartPalette ChartPalette
        {
            get { return _chartPalette; }
            set { SetProperty(ref _chartPalette, value); }
        }

        #endregion -- Public properties --

        public YearlySalesReportPageViewModel()
        {
            // Starting palette of two entries, blue then red, which stays in use until ApplyData
            // replaces it.
            _chartPalette = new ChartPalette
            {
                Entries =
                {
                    new PaletteEntry
                    {
                        FillColor = Xamarin.Forms.Color.Blue
                    },
                    new PaletteEntry
                    {
                        FillColor = Xamarin.Forms.Color.Red
                    }
                }
            };
        }

        #region -- Public helper methods --

        public async Task LoadData()
        {
            // A call made while a load is still running returns at once and loads nothing.
            if (IsPageSearching)
                return;

            IsPageSearching = true;

            try
            {
                // The demo branch returns before any API call, and the finally block still clears
                // the busy flag.
                if (AppHelper.IsDemoApp)
                {
                    // IsUseDetailsColor is true here, so ApplyData colours each year from its own
                    // varColorRGB. Sales double every year, from 10000 in 2014 to 640000 in 2020.
                    ChartModel = new YearlySalesChartOutputModel
                    {
                        varColorRGB = "0,0,0",
                        IsUseDetailsColor = true,
                        DataModel = new System.Collections.ObjectModel.ObservableCollection<YearlySalesDataOutputModel>()
                        {
                            new YearlySalesDataOutputModel
                            {
                                varYear = "2014",
                                varColorRGB = "255, 201, 201",
                                decSalesAmt = 10000.00m
                            },
                            new YearlySalesDataOutputModel
                            {
                                varYear = "2015",
                                varColorRGB = "255, 176, 176",
                                decSalesAmt = 20000.00m
                            },
                            new YearlySalesDataOutputModel
                            {
                                varYear = "2016",
                                varColorRGB = "255, 135, 135",
                                decSalesAmt = 40000.00m
                            },
                            new YearlySalesDataOutputModel
                            {
                                varYear = "2017",
                                varColorRGB = "255, 94, 94",
                                decSalesAmt = 80000.00m
                            },
                            new YearlySalesDataOutputModel
                            {
                                varYear = "2018",
                                varColorRGB = "255, 59, 59",
                                decSalesAmt = 160000.00m
                            },
                            new YearlySalesDataOutputModel
                            {
                                varYear = "2019",
                                varColorRGB = "252, 38, 38",
                                decSalesAmt = 320000.00m
                            },
                            new YearlySalesDataOutputModel
                            {
                                varYear = "2020",
                                varColorRGB = "120, 7, 7",
                                decSalesAmt = 640000.00m
                            },
                        }
                    };

                    return;
                }

                // Offline servers throw here; the catch below alerts the user, and ChartModel
                // keeps its previous value.
                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    throw new System.NotImplementedException("Offline Mode has not been implemented yet.");
                }

                var resultObj = await ApiHelper.GetAsync<YearlySalesChartOutputModel>("api/v1.0/Report/GetYearlySalesChart");
                ChartModel = resultObj;
            }
            catch (System.Exception ex)
            {
                // Any failure is logged and shown to the user and is not rethrown, so an awaiting
                // caller continues normally.
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                // Runs after success, after the demo return and after a failure, so the page never
                // stays in the searching state.
                IsPageSearching = false;
            }
        }

        public void ApplyData()
        {
            // Per-point colouring adds one palette entry for each data item, in collection order,
            // so the nth year gets the nth colour; the demo's 2014 point gets "255, 201, 201".
            if(ChartModel.IsUseDetailsColor)
            {
                PaletteMode = SeriesPaletteMode.DataPoint;

                var chartPalette = new ChartPalette();
                foreach (var item in ChartModel.DataModel)
                {
                    // ColorHelper parses the "R, G, B" text, and the result is cast to a
                    // Xamarin.Forms colour for the palette entry.
                    chartPalette.Entries.Add(new PaletteEntry((Xamarin.Forms.Color)ColorHelper.RGBStringToColor(item.varColorRGB)));
                }

                // The palette is assigned only after it is fully built, so the chart is notified
                // once, with every entry present.
                ChartPalette = chartPalette;
            }
            else
            {
                // Series mode paints the whole series in the single colour taken from the model's
                // top-level varColorRGB.
                PaletteMode = SeriesPaletteMode.Series;
                ChartPalette = new ChartPalette
                {
                    Entries =
                    {
                        new PaletteEntry((Xamarin.Forms.Color)ColorHelper.RGBStringToColor(this.ChartModel.varColorRGB))
                    }
                };
            }
        }

        #endregion -- Public helper methods --
    }
}
