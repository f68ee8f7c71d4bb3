/*
 * Loads daily sales chart data and turns it into display rows. Demo apps get seven fixed rows.
 * Offline servers raise an error that is logged and alerted. Other servers return rows from the
 * report API. After Data is set, BackendToFrontEndModelMapper rebuilds FrontEndModel, converting
 * each row's RGB text into a Color. The constructor loads nothing, so the page must call LoadData.
 */
using Daltelor.JALDARA.APIModels.OutputModels.Report;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ResourceDictionaries;
using Daltelor.MCore.ViewModels;
using System;
using System.Drawing;
using System.Collections.ObjectModel;

namespace Daltelor.APSMobile.Portable.ViewModels.DailySalesReport
{
    public class DailySalesReportPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Data holds the rows as received. FrontEndModel holds the converted rows that the page
        /// binds to.
        /// </summary>
        ObservableCollection<DailySalesListingOutputModel> data;
        ObservableCollection<DailySalesFrontendModel> frontEndModel;

        public ObservableCollection<DailySalesListingOutputModel> Data
        {
            get => data;
            set => SetProperty(ref data, value);
        }

        public ObservableCollection<DailySalesFrontendModel> FrontEndModel
        {
            get => frontEndModel;
            set => SetProperty(ref frontEndModel, value);
        }
        public DailySalesReportPageViewModel()
        {

        }

        /// <summary>
        /// This is async void, so callers cannot await it. Every exception is caught here and
        /// alerted, and the busy flag is cleared in finally.
        /// </summary>
        public async void LoadData()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    this.IsPageBusy = true;

                    // AddDays 0 through 6 gives seven consecutive days with equal amounts. Only
                    // the last row uses a different colour string, which also contains spaces. No
                    // currency code is set, so charCurrCode stays null.
                    Data = new ObservableCollection<DailySalesListingOutputModel>()
                    {
                        new DailySalesListingOutputModel()
                        {
                            dtDate = new DateTime(2020,9,28).AddDays(0),
                            decSalesAmt = (decimal)5512345.54,
                            varColorRGB = "84,130,53"
                        },
                        new DailySalesListingOutputModel()
                        {
                            dtDate = new DateTime(2020,9,28).AddDays(1),
                            decSalesAmt = (decimal)5512345.54,
                            varColorRGB = "84,130,53"
                        },
                        new DailySalesListingOutputModel()
                        {
                            dtDate = new DateTime(2020,9,28).AddDays(2),
                            decSalesAmt = (decimal)5512345.54,
                            varColorRGB = "84,130,53"
                        },
                        new DailySalesListingOutputModel()
                        {
                            dtDate = new DateTime(2020,9,28).AddDays(3),
                            decSalesAmt = (decimal)5512345.54,
                            varColorRGB = "84,130,53"
                        },
                        new DailySalesListingOutputModel()
                        {
                            dtDate = new DateTime(2020,9,28).AddDays(4),
                            decSalesAmt = (decimal)5512345.54,
                            varColorRGB = "84,130,53"
                        },
                        new DailySalesListingOutputModel()
                        {
                            dtDate = new DateTime(2020,9,28).AddDays(5),
                            decSalesAmt = (decimal)5512345.54,
                            varColorRGB = "84,130,53"
                        },
                        new DailySalesListingOutputModel()
                        {
                            dtDate = new DateTime(2020,9,28).AddDays(6),
                            decSalesAmt = (decimal)5512345.54,
                            varColorRGB = "255, 192, 0"
                        },
                    };
                }
                else
                {
                    // The exception skips the mapper, so FrontEndModel keeps whatever the previous
                    // load produced.
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        this.IsPageBusy = true;

                        throw new NotImplementedException("Offline Mode has not been implemented yet.");
                    }
                    else
                    {
                        this.IsPageBusy = true;
                        // The response replaces Data as a whole, rather than being merged into the
                        // existing rows.
                        var response = await ApiHelper.GetAsync<ObservableCollection<DailySalesListingOutputModel>>("api/v1.0/Report/GetDailySalesChart");
                        
                        Data = response;
                    }
                    
                }
                // Mapping runs only after Data has been set without an exception.
                BackendToFrontEndModelMapper();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                // The busy flag is cleared on success, on error and on the offline path alike.
                IsPageBusy = false;
            }
        }

        /// <summary>
        /// Creates a new FrontEndModel collection on each call, then adds one converted row for
        /// each item in Data, in the same order. The date, amount and currency code are copied
        /// unchanged.
        /// </summary>
        private void BackendToFrontEndModelMapper()
        {
            FrontEndModel = new ObservableCollection<DailySalesFrontendModel>();
            foreach (DailySalesListingOutputModel item in Data)
            {
                FrontEndModel.Add(new DailySalesFrontendModel()
                {
                    dtDate = item.dtDate,
                    dayColor = ColorHelper.RGBStringToColor(item.varColorRGB),
                    decSalesAmt = item.decSalesAmt,
                    charCurrCode = item.charCurrCode
                });
            }
        }

    }

    /// <summary>
    /// A bindable display row for one day of sales. The colour comes from the backend RGB string.
    /// </summary>
    public class DailySalesFrontendModel : BindableBase
    {
        private DateTime _dtDate;
        /// <summary>
        /// This is System.Drawing.Color, following the System.Drawing import, not the Xamarin.Forms
        /// Color.
        /// </summary>
        private Color _dayColor;
        private string _charCurrCode;
        private decimal _decSalesAmt;

        public DateTime dtDate
        {
            get => _dtDate;
            set => SetProperty(ref _dtDate, value);
        }

        public Color dayColor
        {
            get => _dayColor;
            set => SetProperty(ref _dayColor, value);
        }

        public string charCurrCode
        {
            get => _charCurrCode;
            set => SetProperty(ref _charCurrCode, value);
        }

        public decimal decSalesAmt
        {
            get => _decSalesAmt;
            set => SetProperty(ref _decSalesAmt, value);
        }
    }
}
