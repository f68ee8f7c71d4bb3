/*
 * Defines an enum with two named styles, Default and Primary.
 */
namespace Daltelor.MCore.Controls
{
    public enum VersusViewStyle
    {
        Default,
        Primary
    }
}
