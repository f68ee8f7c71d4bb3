/*
 * Builds the visual tree for a tab header: a white grid holding a thin four-colour bar and a
 * centred caption in the same cell. The bar and caption bind through TemplateBinding, so the
 * templated parent must expose IsSelected and Text. The caption style is read from the
 * application's resources, so "DefaultBoldTextLabelStyle" must be defined there.
 */
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable
{
    public partial class App : Application
    {
        #region fields

        #endregion fields

        #region properties

        /// <summary>
        /// Each read returns a new ControlTemplate wrapping CreateTabHeader, which runs again for
        /// every control the template is applied to.
        /// </summary>
        internal ControlTemplate TabHeaderTemplate => new ControlTemplate(CreateTabHeader);

        #endregion properties

        #region constructors

        #endregion constructors

        #region methods

        private View CreateTabHeader()
        {
            var root = new Grid
            {
                BackgroundColor = Color.White
            };

            // The four default columns share the width equally, so each colour band is a quarter
            // of the header wide. End alignment keeps the six-unit bar along the bottom edge.
            var selectionBar = new Grid
            {
                HeightRequest = 6,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.End
            };
            // The bar is shown only while the templated parent's IsSelected is true.
            selectionBar.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsSelected"));
            selectionBar.ColumnDefinitions.Add(new ColumnDefinition());
            selectionBar.ColumnDefinitions.Add(new ColumnDefinition());
            selectionBar.ColumnDefinitions.Add(new ColumnDefinition());
            selectionBar.ColumnDefinitions.Add(new ColumnDefinition());

            var darkest = new BoxView { BackgroundColor = Color.FromHex("#7B2023") };
            Grid.SetColumn(darkest, 0);
            selectionBar.Children.Add(darkest);

            var dark = new BoxView { BackgroundColor = Color.FromHex("#AA2D31") };
            Grid.SetColumn(dark, 1);
            selectionBar.Children.Add(dark);

            var light = new BoxView { BackgroundColor = Color.FromHex("#DC3F44") };
            Grid.SetColumn(light, 2);
            selectionBar.Children.Add(light);

            var lightest = new BoxView { BackgroundColor = Color.FromHex("#F9888B") };
            Grid.SetColumn(lightest, 3);
            selectionBar.Children.Add(lightest);

            root.Children.Add(selectionBar);

            var caption = new Label
            {
                HeightRequest = 44
            };
            caption.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
            // The ResourceDictionary indexer throws if the key is absent. The local FontSize and
            // alignments set after this take precedence over any values the style sets.
            caption.Style = (Style)Resources["DefaultBoldTextLabelStyle"];
            caption.FontSize = 13;
            caption.HorizontalTextAlignment = TextAlignment.Center;
            caption.VerticalTextAlignment = TextAlignment.Center;

            // Added after the bar, so the label is drawn over it in the same grid cell.
            root.Children.Add(caption);

            return root;
        }

        #endregion methods
    }
}
