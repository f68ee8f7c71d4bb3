using System;

namespace Daltelor.Standard.Library
{
    /// <summary>
    /// Auto Up Model
    /// </summary>
    public class AutoUpModel
    {
        /// <summary>
        /// Auto Up ID Number.
        /// </summary>
        public long intAutoUpID { get; set; }

        /// <summary>
        /// Auto Up Name (autoup.exe). For shell launching purpose.
        /// </summary>
        public string varAutoUpNm { get; set; }

        /// <summary>
        /// Auto Up Script. Used for command line.
        /// </summary>
        public string varAutoUpScript { get; set; }

        /// <summary>
        /// Auto Up security URL path
        /// </summary>
        public string varAutoUPURL { get; set; }

        /// <summary>
        /// MD5 hash.
        /// </summary>
        public string varMD5 { get; set; }

        /// <summary>
        /// Upgrade ID Number
        /// </summary>
        public long intUpgradeID { get; set; }

        /// <summary>
        /// Auto Up Status
        /// </summary>
        public int intAutoUpStatusID { get; set; }

        /// <summary>
        /// Publish Date
        /// </summary>
        public DateTime dtPublishDate { get; set; }
    }
}
