/*
 * Wraps one 64-bit record count, with no logic.
 */
namespace Daltelor.APSMobile.Portable.Models
{
    public class RecordCount
    {
        #region Properties

        public long intRecordCount { get; set; }

        #endregion
    }
}
