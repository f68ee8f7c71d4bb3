/*
 * Names upgrade states with fixed, gapped values; zero, the enum default, names no state.
 */
using System;

namespace Daltelor.Standard.Library.Enumerations
{
    /// <summary>Enum UpgradeStatus.</summary>
    public enum UpgradeStatus
    {
        Pending = 001,
        Retry = 002,
        /// <summary>
        /// C# has no octal literals, so this equals twenty.
        /// </summary>
        Downloading = 020,
        Ignored = 030,
        Completed = 100,
        Fail = 444
    }
}
