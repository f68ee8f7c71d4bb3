/*
 * Carries one combo box entry: an untyped value, display text and default flag.
 */
namespace Daltelor.Core.APIModels.OutputModels
{
    public class ComboBoxOutputModel
    {
        public object varValueField { get; set; }

        public string varDisplayField { get; set; }

        /// <summary>
        /// Entries are not the default unless a caller sets this to true.
        /// </summary>
        public bool bitIsDefault { get; set; } = false;

    }
}
