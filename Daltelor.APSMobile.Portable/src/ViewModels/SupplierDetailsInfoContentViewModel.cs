/*
 * Loads the general record of one supplier, such as names, tax and bank details, credit limit and
 * currency, into Data. LoadData uses a fixed sample in demo mode, a local SQL query when the
 * current server is offline, or an HTTP GET keyed by SuppID otherwise. Unlike the sibling loaders
 * it returns a Task, so callers can await it, and it is virtual.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SupplierDetailsInfoContentViewModel : SearchPageViewModelBase
    {
        #region Properties

        private long _suppID;
        public long SuppID
        {
            get { return _suppID; }
            set { SetProperty(ref _suppID, value); }
        }

        private SupplierDetailsInfoOutputModel _data;
        public SupplierDetailsInfoOutputModel Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value); }
        }

        #endregion

        /// <summary>
        /// A call made while a load is running returns at once without reloading. Exceptions from
        /// fetching are caught here rather than passed to the awaiting caller.
        /// </summary>
        public virtual async Task LoadData()
        {
            if (IsPageSearching)
                return;

            try
            {
                IsPageSearching = true;

                if (AppHelper.IsDemoApp)
                {
                    Data = new SupplierDetailsInfoOutputModel
                    {
                        charStatus = "I",
                        varSuppNm = "SAMPLE PARTS & ACCESSORIES",
                        varSuppShortNm = "SAMPLE",
                        charRef = "K002",
                        charSuppType = "CR | Credit Sales",
                        varRegNo = "N/A",
                        varTax = "N/A",
                        varBank = "MAYBANK",
                        varBankAccNo = "00000000000",
                        decCreditLimit = 10000,
                        varAreaNm = "LOCAL | KLANG VALLEY",
                        varSuppGrpNm = "OTH",
                        charPayTerm = "Cash",
                        charCurrCode = "MYR",
                        varStatementType = "Normal / Balance Forward",
                        varSalManNm = "SALESMAN | SALESMAN"
                    };

                    return;
                }

                SupplierDetailsInfoOutputModel result;

                // If the offline query finds no matching row, Data becomes null.
                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    result = await GetOfflineSupplierInfoAsync();

                    Data = result;
                }
                else
                {
                    result = await ApiHelper.GetAsync<SupplierDetailsInfoOutputModel>($"api/v1.0/Supplier/GetSupplierDetailsInfo/{SuppID}");

                    Data = result;
                }
            }
            catch (Exception ex)
            {
                // The alert shows the exception's own message, not fixed text.
                ErrorHelper.LogAndAlert(ex.Message, ex);
            }
            finally
            {
                IsPageSearching = false;
            }
        }

        /// <summary>
        /// Protected virtual so a subclass can replace the offline source. The LEFT JOINs keep the
        /// supplier row when its bank, payment term, currency or group has no match. Only the bank
        /// name is replaced by '-'; the other joined columns come back null.
        /// </summary>
        protected virtual async Task<SupplierDetailsInfoOutputModel> GetOfflineSupplierInfoAsync()
        {
            string query = $@"SELECT 
s.charStatus
, s.varSuppNm
, s.varSuppShortNm
, s.charRef
, s.charSuppType
, s.varRegNo
, s.varTax
, IFNULL(ib.varLongDesc, '-') AS varBank
, s.varBankAccNo
, s.decCreditLimit
, cg.varSuppGrpNm
, pt.charPayTerm
, cu.charCurrCode
, cu.decCurrRate
FROM mvwPur_SupplierForOfflineTbl s
LEFT JOIN mvwActiveAdm_IssuingBankTbl ib ON s.intBankAccCode = ib.intIssuingBankNo
LEFT JOIN mvwActiveSal_PaymentTermTbl pt ON s.intPayTermID = pt.intPayTermID
LEFT JOIN Adm_CurrencyTbl cu ON s.intCurrID = cu.intCurrID
LEFT JOIN mvwActivePur_SupplierGroupTbl cg ON s.intSuppGrpId = cg.intSuppGrpId
" + $"WHERE s.intSuppID = {SuppID}";

            List<SupplierDetailsInfoOutputModel> result = await OfflineDataHelper.SharedOfflineQueryAsync<SupplierDetailsInfoOutputModel>(query);

            // No rows or a null list gives null; otherwise the first row is used.
            if (result != null && result.Count > 0)
            {
                return result.FirstOrDefault();
            }
            else
            {
                return null;
            }
        }
    }
}
