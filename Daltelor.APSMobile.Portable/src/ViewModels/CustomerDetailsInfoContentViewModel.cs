/*
 * Loads one customer's general account details, such as name, type, bank, limits, payment terms
 * and salesman, into Data. LoadData uses a fixed sample record in the demo app, a local query when
 * the current server is offline, or the web API otherwise. Errors are logged and alerted, and Data
 * keeps whatever value it had when the error happened. Unlike the sibling detail view models,
 * LoadData returns a Task, so callers can await the load. CustID must be set first, and
 * IsPageSearching blocks overlapping loads.
 */
using System.Linq;
using System.Threading.Tasks;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Controls;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CustomerDetailsInfoContentViewModel : SearchPageViewModelBase
    {
        #region Fields

        private long _custID;
        private CustomerDetailsInfoOutputModel _data;

        #endregion

        #region Properties

        public long CustID
        {
            get => _custID;
            set => SetProperty(ref _custID, value, nameof(CustID));
        }

        public CustomerDetailsInfoOutputModel Data
        {
            get => _data;
            set => SetProperty(ref _data, value, nameof(Data));
        }
        #endregion

        #region Data Loaders
        /// <summary>
        /// Virtual and Task-returning, so a subclass can replace the load and a caller can wait
        /// until Data is set.
        /// </summary>
        public virtual async Task LoadData()
        {
            // A call made while a load is running returns a completed task at once and does not
            // load again.
            if (IsPageSearching)
                return;

            try
            {
                IsPageSearching = true;

                if (AppHelper.IsDemoApp)
                {
                    Data = new CustomerDetailsInfoOutputModel
                    {
                        charStatus = "I",
                        varCustNm = "SAMPLE TRADING COMPANY",
                        varCustShortNm = "SAMPLE",
                        charRef = "S002",
                        charCustType = "CR | Credit Sales",
                        varRegNo = "N/A",
                        varTax = "N/A",
                        varBank = "MAYBANK",
                        varBankAccNo = "00000000000",
                        decMthlyLimit = 0M,
                        decCreditLimit = 10000M,
                        varAreaNm = "LOCAL | KLANG VALLEY",
                        varCustGrpNm = "OTH",
                        charPayTerm = "Cash",
                        charCurrCode = "MYR",
                        varStatementType = "Normal / Balance Forward XXXXXX XXXXXX",
                        varSalManNm = "SALESMAN | SALESMAN",
                        varAdtnPayTerm = "CASH",
                        dtAdtnPayTermExpDate = new System.DateTime(2020, 1, 1),
                        decAdtnCreditLimit = 0M,
                        dtAdtnCreditLimitExpDate = new System.DateTime(2020, 1, 1)
                    };
                }
                else
                {
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        // The offline result is assigned directly, so Data becomes null when no
                        // row matches.
                        var result = await GetOfflineCustomerInfoAsync();

                        Data = result;
                    }
                    else
                    {
                        var result = await ApiHelper.GetAsync<CustomerDetailsInfoOutputModel>(
                            $"api/v1.0/Customer/GetCustomerDetailsInfo/{CustID}");

                        Data = result;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, from the network or the query, is logged and alerted with this one
                // message. IsPageSearching is still reset in the finally block.
                ErrorHelper.LogAndAlert("Failed to load customer info.", ex);
            }
            finally
            {
                IsPageSearching = false;
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// LEFT JOINs keep the customer when its bank, area, payment term, currency, group or
        /// statement type has no match, with IFNULL giving '-' for the bank name. The INNER JOIN to
        /// the user table, however, drops the customer when its salesman has no matching row. The
        /// || operator joins a code and its description with ' | ', so an area code and its
        /// description become one string. Both expiry dates are aliased to names ending in String,
        /// not to the date property names set in the demo record. Returns the first row, or null
        /// when there is none.
        /// </summary>
        protected virtual async Task<CustomerDetailsInfoOutputModel> GetOfflineCustomerInfoAsync()
        {
            var result = await OfflineDataHelper.SharedOfflineQueryAsync<CustomerDetailsInfoOutputModel>(
                $@"SELECT 
c.charStatus
, c.varCustNm
, c.varCustShortNm
, c.charRef
, c.charCustType
, c.varRegNo
, c.varTax
, IFNULL(ib.varLongDesc, '-') AS varBank
, c.varBankAccNo
, c.decMthlyLimit
, c.decCreditLimit
, a.varAreaCodeNm || ' | ' || a.varAreaCodeDesc AS varAreaNm
, cg.varCustGrpNm
, pt.charPayTerm
, cu.charCurrCode
, cu.decCurrRate
, st.varNm AS varStatementType
, S.charUserID || ' | ' || S.varUserNm AS varSalManNm
, pt.charPayTerm AS varAdtnPayTerm
, c.decAdtnCreditLimit
, c.dtAdtnPayTermExpDate AS dtAdtnPayTermExpDateString
, c.dtAdtnCreditLimitExpDate AS dtAdtnCreditLimitExpDateString
FROM mvwSal_CustomerForOfflineTbl c
LEFT JOIN mvwActiveAdm_IssuingBankTbl ib ON c.intBankAccCode = ib.intIssuingBankNo
LEFT JOIN mvwSal_AreaCodeForOfflineTbl a ON c.intAreaCodeID = a.intAreaCodeID
LEFT JOIN mvwActiveSal_PaymentTermTbl pt ON c.intPayTermID = pt.intPayTermID
LEFT JOIN Adm_CurrencyTbl cu ON c.intCurrID = cu.intCurrID
LEFT JOIN mvwSal_CustGroupForOfflineTbl cg ON c.intCustGrpId = cg.intCustGrpId
LEFT JOIN mvwSal_StatementTypeTbl st ON c.charStatDisplayType = st.varValue
INNER JOIN Adm_UserTbl s ON c.intSalManID = s.intUserID
" +
                @"WHERE c.intCustID = ?", CustID);

            if (result != null && result.Count > 0)
            {
                return result.FirstOrDefault();
            }

            return null;
        }
        #endregion
    }
}
