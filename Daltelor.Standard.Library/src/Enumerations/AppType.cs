/*
 * Names two application kinds, Windows valued zero and Mobile valued one.
 */
using System;

namespace Daltelor.Standard.Library.Enumerations
{
    /// <summary>Enum AppType.</summary>
    public enum AppType
    {
        Windows = 000,
        Mobile = 001,
    }
}
