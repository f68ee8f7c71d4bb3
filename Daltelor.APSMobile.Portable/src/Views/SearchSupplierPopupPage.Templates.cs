/*
 * Builds in code the header, item and footer views of the page's supplier list. Each template
 * class holds the page in root so that FindStyle can resolve named styles from the page's
 * resources first and the application's second. The header shows a formatted supplier count. Each
 * item shows a short name above a "type | reference" line, with a coloured status at its right.
 * The footer stacks a loading panel and a no-result panel, each shown or hidden by its own bound
 * flag. Each LoadDataTemplate call builds a new view tree and shares nothing between calls except
 * root.
 */
#pragma warning disable CC0021
namespace Daltelor.APSMobile.Portable.Views
{
    using Telerik.XamarinForms.DataControls.ListView;
    using Xamarin.Forms;

    public partial class SearchSupplierPopupPage : global::Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Looks up key in the page's own resources before the application's. A key found on the
        /// page that holds a non-Style value yields null and does not fall back to the application.
        /// Null is also returned when page is null or neither dictionary has the key.
        /// </summary>
        private static Style FindStyle(SearchSupplierPopupPage page, string key)
        {
            object value;
            if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            return null;
        }

        private sealed class SupplierCountTemplate
        {
            /// <summary>
            /// Owning page, set where the template is created and used only for style lookup; when
            /// it is null, FindStyle goes straight to the application resources.
            /// </summary>
            internal SearchSupplierPopupPage root;

            internal object LoadDataTemplate()
            {
                var countLabel = new Label();
                // N0 groups thousands and shows no decimals, so a SupplierCount of 1234 shows as
                // "1,234 found" under a culture that uses commas.
                countLabel.SetBinding(Label.TextProperty, new Binding("SupplierCount", stringFormat: "{0:N0} found"));
                countLabel.Style = FindStyle(root, "DefaultTextLabelStyle");

                var layout = new StackLayout
                {
                    Padding = new Thickness(20, 10)
                };
                layout.Children.Add(countLabel);
                return layout;
            }
        }

        private sealed class SupplierItemTemplate
        {
            internal SearchSupplierPopupPage root;

            internal object LoadDataTemplate()
            {
                var itemLayout = new StackLayout
                {
                    Style = FindStyle(root, "ListViewItemLayoutStyle")
                };

                // Two rows: row 0 holds the supplier name and row 1 the detail line. Each child's
                // row is assigned with Grid.SetRow before it is added.
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition());

                var nameLabel = new Label();
                Grid.SetRow(nameLabel, 0);
                nameLabel.SetBinding(Label.TextProperty, "varSuppShortNm");
                nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
                nameLabel.Style = FindStyle(root, "DefaultBoldTextLabelStyle");
                // Because it is set directly on the label, this size takes precedence over any
                // font size in DefaultBoldTextLabelStyle.
                nameLabel.FontSize = 16;
                grid.Children.Add(nameLabel);

                var detailLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetRow(detailLayout, 1);

                // Fills the spare width so the status label is pushed to the right end of the row,
                // and tail truncation cuts long type and reference text instead of wrapping it.
                var detailLabel = new Label
                {
                    Style = FindStyle(root, "DefaultSubTextLabelStyle"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };

                // The three spans render type "A" with ref "R1" as "A | R1"; a missing value
                // leaves only the separator on that side.
                var typeSpan = new Span();
                typeSpan.SetBinding(Span.TextProperty, new Binding("charSuppType", stringFormat: "{0}"));
                var separatorSpan = new Span
                {
                    Text = " | "
                };
                var refSpan = new Span();
                refSpan.SetBinding(Span.TextProperty, new Binding("charRef", stringFormat: "{0}"));

                var formattedText = new FormattedString();
                formattedText.Spans.Add(typeSpan);
                formattedText.Spans.Add(separatorSpan);
                formattedText.Spans.Add(refSpan);
                detailLabel.FormattedText = formattedText;
                detailLayout.Children.Add(detailLabel);

                var statusLabel = new Label();
                statusLabel.SetBinding(Label.TextProperty, "varStatus");
                // The colour is bound per item, so each row can colour its own status, and the
                // binding takes precedence over any colour in the style.
                statusLabel.SetBinding(Label.TextColorProperty, "varStatusColor");
                statusLabel.HorizontalOptions = LayoutOptions.End;
                statusLabel.Style = FindStyle(root, "DefaultSubTextLabelStyle");
                detailLayout.Children.Add(statusLabel);

                grid.Children.Add(detailLayout);
                itemLayout.Children.Add(grid);

                // Unlike the header and footer, which return bare layouts, each item is wrapped in
                // a ListViewTemplateCell.
                return new ListViewTemplateCell
                {
                    View = itemLayout
                };
            }
        }

        private sealed class SupplierStatusTemplate
        {
            internal SearchSupplierPopupPage root;

            internal object LoadDataTemplate()
            {
                var layout = new StackLayout();

                var searchingLayout = new StackLayout
                {
                    Padding = new Thickness(20)
                };
                // The loading panel is visible only while IsPageSearching is true.
                searchingLayout.SetBinding(VisualElement.IsVisibleProperty, "IsPageSearching");

                var indicatorLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                indicatorLayout.Children.Add(new ActivityIndicator
                {
                    IsRunning = true,
                    HeightRequest = 30D,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                });
                indicatorLayout.Children.Add(new Label
                {
                    Text = "Loading...",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                });
                searchingLayout.Children.Add(indicatorLayout);
                layout.Children.Add(searchingLayout);

                var emptyLayout = new StackLayout
                {
                    Padding = new Thickness(20)
                };
                // The two panels are bound independently. If IsPageSearching and IsSuppliersEmpty
                // are both true, the loading and no-result messages show together, and neither
                // shows when both are false.
                emptyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsSuppliersEmpty");
                emptyLayout.Children.Add(new Label
                {
                    Text = "No supplier found",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                });
                layout.Children.Add(emptyLayout);

                return layout;
            }
        }
    }
}
