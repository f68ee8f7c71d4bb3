namespace Daltelor.JALDARA.APIModels
{
    /// <summary>
    /// A display text paired with its value, both kept as strings.
    /// </summary>
    public class ExtraFieldModel
    {
        /// <summary>
        /// Display
        /// </summary>
        public string varDisplay { get; set; }
        /// <summary>
        /// Value
        /// </summary>
        public string varValue { get; set; }
    }
}
