namespace Daltelor.Standard.Library
{
    /// <summary>
    /// Company Model
    /// </summary>
    public class CompanyModel
    {
        /// <summary>
        /// Registration No.
        /// </summary>
        public string charRegNo { get; set; }

        /// <summary>
        /// Company Name.
        /// </summary>
        public string varCompanyNm { get; set; }

        /// <summary>
        /// Company Short Name
        /// </summary>
        public string varCompanyShortNm { get; set; }

        /// <summary>
        /// Database Name
        /// </summary>
        public string charDataBaseNm { get; set; }

        /// <summary>
        /// Address 1
        /// </summary>
        public string charAddr1 { get; set; }

        /// <summary>
        /// Address 2
        /// </summary>
        public string charAddr2 { get; set; }

        /// <summary>
        /// Address 3
        /// </summary>
        public string charAddr3 { get; set; }

        /// <summary>
        /// Postcode
        /// </summary>
        public string charPostCode { get; set; }

        /// <summary>
        /// City
        /// </summary>
        public string varCity { get; set; }

        /// <summary>
        /// State No.
        /// </summary>
        public string intStateID { get; set; }

        /// <summary>
        /// Country No.
        /// </summary>
        public string intCountryID { get; set; }
    }
}
