/*
 * A BoxView that, after loading its XAML, applies the style stored as "DefaultStyle" in its own
 * resources, if that entry exists and is a Style.
 */
using Xamarin.Forms;

namespace Daltelor.MCore.Controls
{
    public partial class Separator : BoxView
    {
        public Separator()
        {
            InitializeComponent();

            if (Resources.TryGetValue("DefaultStyle", out var style))
            {
                var _style = style as Style;
                if (_style != null)
                {
                    this.Style = _style;
                }
            }
        }
    }
}
