using Xamarin.Forms;

namespace Daltelor.MCore.Controls
{
    /// <summary>
    /// The linear gradient background that EditItemPage.xaml names, with its stops.
    /// </summary>
    public class CustomLinearGradientBrush : LinearGradientBrush
    {
    }

    public class GradientStop : Xamarin.Forms.GradientStop
    {
    }
}
