using Xamarin.Forms;

namespace Daltelor.MCore.Controls
{
    /// <summary>
    /// The label that App.xaml's templates use for values.
    /// </summary>
    public class EnhancedLabel : Label
    {
    }
}
