/*
 * Holds a credit and a debit account code with two matching strings, all as plain settable
 * properties.
 */
namespace Daltelor.JALDARA.APIModels
{
    public class DoubleEntryAccountSettingModel
    {
        public string varCRAccCodeDataBaseFieldNm { get; set; }
        public string varDRAccCodeDataBaseFieldNm { get; set; }
        public long intCRAccCode { get; set; }
        public long intDRAccCode { get; set; }
    }
}
