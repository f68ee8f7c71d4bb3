/*
 * Carries a customer's identity, currency, terms, credit and monthly figures alongside the
 * server's current date and time, as plain properties with no logic.
 */
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CustomerForAccessRightInfoOutputModel
    {
        public long intCustID { get; set; }
        public string varCustNm { get; set; }
        public string charRef { get; set; }
        public string charCurrCode { get; set; }
        public decimal decCurrRate { get; set; }
        public int intOverDueFromToday { get; set; }
        public long intAdtnPayTermID { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue when not supplied.
        /// </summary>
        public DateTime dtAdtnPayTermExpDate { get; set; }
        public decimal decCreditLimit { get; set; }
        public decimal decCurrentBalance { get; set; }
        public decimal decMthlyLimit { get; set; }
        public decimal decMonthlyBalance { get; set; }
        public decimal decUnIVAmt { get; set; }
        public long intCreditTermGracePeriod { get; set; }
        public DateTime dtCurrentServerDateTime { get; set; }
    }
}
