/*
 * Builds, in code, the row view for a parent node: a horizontal bar showing the node's bold text
 * and a caret that points right, turning down while the bound item is expanded; NodeItemTemplate
 * carries the same root and parentValues fields.
 */
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable
{
    public partial class App : Xamarin.Forms.Application
    {
        private sealed class ParentNodeTemplate
        {
            internal object[] parentValues;
            internal App root;

            /// <summary>
            /// root must be assigned before this is called, since every style, font and icon comes
            /// from its Resources and each key must exist there; the layout's bindings resolve
            /// against whatever BindingContext the host later gives it.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    BackgroundColor = new Color(0.886274516582489, 0.8941176533699036, 0.9215686321258545, 1d),
                    Padding = new Thickness(20d, 10d, 20d, 10d),
                    Orientation = StackOrientation.Horizontal
                };

                var textLabel = new Label
                {
                    Style = (Style)root.Resources["DefaultBoldTextLabelStyle"],
                    VerticalOptions = LayoutOptions.Center
                };
                textLabel.SetBinding(Label.TextProperty, "ParentNodeItem.Text");
                layout.Children.Add(textLabel);

                var caretLabel = new Label
                {
                    Style = (Style)root.Resources["DefaultTextLabelStyle"],
                    FontFamily = (string)root.Resources["FAProSolidFont"],
                    Text = (string)root.Resources["CaretRightIcon"],
                    VerticalOptions = LayoutOptions.Center
                };

                // Only Text is swapped; when IsExpanded stops matching, the trigger reverts the
                // label to the CaretRightIcon text set above.
                var expandedTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsExpanded"),
                    Value = "True"
                };
                expandedTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextProperty,
                    Value = root.Resources["CaretDownIcon"]
                });
                caretLabel.Triggers.Add(expandedTrigger);

                layout.Children.Add(caretLabel);
                return layout;
            }
        }

        private sealed partial class NodeItemTemplate
        {
            internal object[] parentValues;
            internal App root;
        }
    }
}
