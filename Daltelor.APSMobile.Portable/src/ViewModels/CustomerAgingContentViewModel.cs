/*
 * Loads and shows one customer's aging balances, bucketed by month. It also offers two actions:
 * viewing post-dated cheque details and dialling the customer. Setting CustID copies the id into
 * SearchFilters. Search and the cheque request both read SearchFilters. Search fills Data from one
 * of three sources: fixed demo values, a local offline table, or the web API. Assigning Data
 * refreshes the call caption, and assigning varOfficePhone rebuilds the phone list.
 * IsFilterApplied is mirrored onto ParentVM so the hosting page's filter indicator matches this
 * content.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Helpers.Enumerations;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public partial class CustomerAgingContentViewModel : SearchPageViewModelBase
    {
        #region COMMANDS

        /// <summary>
        /// Built with the base CanExecute, and re-evaluated around the cheque request so it cannot
        /// be started twice while the page is busy.
        /// </summary>
        public ICommand ViewPDChqDetailsCommand { get; private set; }
        /// <summary>
        /// Takes the number to dial as its command parameter, usually one entry of OfficePhoneList.
        /// </summary>
        public ICommand CallCustomerCommand { get; private set; }

        #endregion

        /// <summary>
        /// Read from the current server on every get rather than cached, so it follows whatever
        /// server is active at the time.
        /// </summary>
        public bool IsOfflineMode
        {
            get
            {
                return AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;
            }
        }

        #region PROPERTIES

        private long _custID;
        /// <summary>
        /// Besides storing the id, the setter narrows it to int in SearchFilters. That narrowed
        /// value is what the API, the offline query and the cheque request actually use.
        /// </summary>
        public long CustID
        {
            set
            {
                SetProperty(ref this._custID, value);
                SearchFilters.intCustID = (int)value;
            }
            get
            {
                return this._custID;
            }
        }

        PageViewModelBase _parentVM = null;
        public PageViewModelBase ParentVM
        {
            set
            {
                SetProperty(ref this._parentVM, value);
            }
            get
            {
                return this._parentVM;
            }
        }

        /// <summary>
        /// Writes go to the base and then to ParentVM when one is set. With no parent, only this
        /// view model's flag changes.
        /// </summary>
        public override bool IsFilterApplied
        {
            get
            {
                return base.IsFilterApplied;
            }
            set
            {
                base.IsFilterApplied = value;

                if (ParentVM != null)
                    ParentVM.IsFilterApplied = value;
            }
        }

        private string _customerCallNm;
        public string CustomerCallNm
        {
            set
            {
                this.SetProperty(ref this._customerCallNm, value);
            }
            get
            {
                return this._customerCallNm;
            }
        }

        private ObservableCollection<string> _officePhoneList;
        public ObservableCollection<string> OfficePhoneList
        {
            set
            {
                this.SetProperty(ref this._officePhoneList, value);
            }
            get
            {
                return this._officePhoneList;
            }
        }

        private string _varOfficePhone;
        /// <summary>
        /// Each assignment splits the raw phone string with PhoneHelper. It then replaces
        /// OfficePhoneList with a new collection instead of editing the old one, so bindings see a
        /// fresh list.
        /// </summary>
        public string varOfficePhone
        {
            set
            {
                SetProperty(ref this._varOfficePhone, value);
                OfficePhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(value));
            }
            get
            {
                return this._varOfficePhone;
            }
        }

        /// <summary>
        /// Defaults to the first day of the current month one year back through the last day of the
        /// current month. This is the same preset the aging filter page uses.
        /// </summary>
        private CustomerAgingInputModel _searchFilters = new CustomerAgingInputModel()
        {
            dtTrxDateFrom = FilterHelper.GetFirstDayOfCurrentMonthButLastYear(),
            dtTrxDateTo = FilterHelper.GetLastDayOfCurrentMonthAndYear()
        };
        public CustomerAgingInputModel SearchFilters
        {
            set
            {
                this.SetProperty(ref this._searchFilters, value);
            }
            get
            {
                return this._searchFilters;
            }
        }

        private CustomerAgingOutputModel _data = new CustomerAgingOutputModel();
        /// <summary>
        /// Assigning Data also sets the call button caption to "Call " followed by the new customer
        /// short name.
        /// </summary>
        public CustomerAgingOutputModel Data
        {
            set
            {
                SetProperty(ref this._data, value);

                CustomerCallNm = "Call " + Data.varCustShortNm;
            }
            get
            {
                return this._data;
            }
        }

        /// <summary>
        /// The aging buckets are labelled by calendar month rather than day ranges. The month name
        /// and year text follow the current culture.
        /// </summary>
        public string Label30Days
        {
            get
            {
                return DateTime.Today.ToString("MMM yyyy");
            }
        }

        /// <summary>
        /// One month before the current month. If the current month is M, this shows M-1.
        /// </summary>
        public string Label60Days
        {
            get
            {
                return DateTime.Today.AddMonths(-1).ToString("MMM yyyy");
            }
        }

        public string Label90Days
        {
            get
            {
                return DateTime.Today.AddMonths(-2).ToString("MMM yyyy");
            }
        }

        public string Label120Days
        {
            get
            {
                return DateTime.Today.AddMonths(-3).ToString("MMM yyyy");
            }
        }

        public string Label150Days
        {
            get
            {
                return DateTime.Today.AddMonths(-4).ToString("MMM yyyy");
            }
        }

        /// <summary>
        /// Five months back plus a trailing "+". If the current month is M, this shows M-5 followed
        /// by "+", covering everything older.
        /// </summary>
        public string LabelMoreThan150Days
        {
            get
            {
                return DateTime.Today.AddMonths(-5).ToString("MMM yyyy") + "+";
            }
        }

        #endregion

        public CustomerAgingContentViewModel()
        {
            InitCommands();
        }

        protected override void InitCommands()
        {
            ViewPDChqDetailsCommand = new Command(OnViewPostDatedChequeCommand, CanExecute);
            CallCustomerCommand = new Command<string>(OnCallCustomerCommand);
        }

        private void OnCallCustomerCommand(string phoneNumber)
        {
            PhoneHelper.DialNumber(phoneNumber);
        }

        #region METHODS

        /// <summary>
        /// A void wrapper so callers that cannot await can start Search. Search handles its own
        /// exceptions, so nothing escapes here.
        /// </summary>
        public virtual async void LoadData()
        {
            await Search();
        }

        /// <summary>
        /// Marks the page busy and refreshes FilterCommand and this command so their CanExecute is
        /// re-evaluated. The finally block undoes both whatever happens.
        /// </summary>
        private async void OnViewPostDatedChequeCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(FilterCommand, ViewPDChqDetailsCommand);

                var result = "";

                // Demo mode shows a single "-" bullet. In offline mode the toast is shown and
                // result stays empty, so the code then falls through to the "- No Record -" alert
                // as well.
                if (AppHelper.IsDemoApp)
                {
                    result = "-";
                }
                else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    DependencyService.Get<IToastMessageService>().LongAlert("PDC Info is not available in offline mode.");
                }
                else
                {
                    // The response body is taken as raw text. Entries are separated by "|".
                    var httpRespMsg = await ApiHelper.UniversalCallApiAsync(RequestMethod.Get, string.Format("api/v1.0/Customer/GetCustomerPDChqDetails/{0}", SearchFilters.intCustID), null);
                    result = await httpRespMsg.Content.ReadAsStringAsync();
                }

                // An empty or whitespace-only result ends the command here, after showing the
                // no-record alert.
                if (string.IsNullOrWhiteSpace(result))
                {
                    await Application.Current.MainPage.DisplayAlert("Post Dated Chq Details", "- No Record -", "Ok");
                    return;
                }

                string[] separatingStrings = { "|" };
                // StringSplitOptions.None keeps empty pieces, so "A||B" gives three bullets, the
                // middle one blank.
                string[] words = result.Split(separatingStrings, System.StringSplitOptions.None);

                var formattedResult = string.Empty;
                foreach (string word in words)
                {
                    // Each piece is trimmed and bulleted with a blank line after it. For example,
                    // "A | B" becomes "• A\n\n• B\n\n".
                    formattedResult = formattedResult + "• " + word.Trim() + "\n\n";
                }

                await Application.Current.MainPage.DisplayAlert("Post Dated Chq Details", formattedResult, "Ok");
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to get Customer Post Dated Cheque details.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(FilterCommand, ViewPDChqDetailsCommand);
            }
        }

        public virtual async Task Search()
        {
            // Guards against overlapping searches. A call made while one is running returns at
            // once and is not queued.
            if (IsPageSearching)
                return;

            try
            {
                IsPageSearching = true;

                //handle demo app
                if (AppHelper.IsDemoApp)
                {
                    // Demo mode uses fixed sample figures and skips both offline storage and the
                    // network.
                    Data = new CustomerAgingOutputModel
                    {
                        decTotalAmt = -20.79M,
                        decTotalOverdueAmt = 300.00M,
                        dec0 = 0.00M,
                        dec30 = -20.79M,
                        dec60 = 0.00M,
                        dec90 = 0.00M,
                        dec120 = 0.00M,
                        dec150 = 0.00M,
                        decMoreThan150 = 0.00M,
                        varCustShortNm = "customer's name"
                    };
                    return;
                }

                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    // In offline mode Data comes from the local table and may be null when no row
                    // matches the customer.
                    Data = await GetOfflineCustomerAgingAsync();
                    return;
                }

                // The date filters are formatted as yyyy-MM-dd in the query string, together with
                // the narrowed customer id.
                Data = await ApiHelper.GetAsync<CustomerAgingOutputModel>(string.Format("api/v1.0/Customer/GetCustomerAging?intCustID={0}&dtTrxDateFrom={1:yyyy-MM-dd}&dtTrxDateTo={2:yyyy-MM-dd}", SearchFilters.intCustID, SearchFilters.dtTrxDateFrom, SearchFilters.dtTrxDateTo));
            }
            catch (Exception ex)
            {
                // A timeout shows its own message. Every other failure gets the generic
                // load-failure text.
                if (ex is TimeoutException)
                    ErrorHelper.LogAndAlert(ex.Message, ex);
                else
                    ErrorHelper.LogAndAlert("Failed to load aging of this customer.", ex);
            }
            finally
            {
                // Runs after the demo and offline early returns too, so the next Search is never
                // blocked.
                IsPageSearching = false;
            }
        }

        async Task<CustomerAgingOutputModel> GetOfflineCustomerAgingAsync()
        {
            // Looks up the customer by the "?" placeholder bound to SearchFilters.intCustID. The
            // two expiry dates are aliased to *String column names so those model properties are
            // filled from the same values.
            var results = await OfflineDataHelper.SharedOfflineQueryAsync<CustomerAgingOutputModel>(
            "SELECT *" +
             "\n, dtAdtnCreditLimitExpDate AS dtAdtnCreditLimitExpDateString" +
             "\n, dtAdtnPayTermExpDate AS dtAdtnPayTermExpDateString" +
            "\nFROM mvwSal_CustomerAgingForOfflineTbl" + "\n"
            + "WHERE intCustID = ?",
            SearchFilters.intCustID
            );

            // Returns the first matching row, or null when the query returns nothing or null.
            if (results != null && results.Count > 0)
                return results.FirstOrDefault();

            return null;
        }

        #endregion
    }
}
