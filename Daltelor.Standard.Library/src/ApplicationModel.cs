using System;

namespace Daltelor.Standard.Library
{
    /// <summary>
    /// Application Model
    /// </summary>
    public class ApplicationModel
    {
        /// <summary>
        /// Client PC Name
        /// </summary>
        public string ClientPCName { get; set; }

        /// <summary>
        /// Current Version
        /// </summary>
        public string CurrentVersion { get; set; }

        /// <summary>
        /// Server Base Board No
        /// </summary>
        public string ServerBaseBoardNo { get; set; }

        /// <summary>
        /// Type
        /// </summary>
        public Enumerations.AppType Type { get; set; }
    }
}
