/*
 * Builds the footer template for the cash sales items list as a vertical stack with three rows: a
 * loading row with a running spinner, a "No item found" message, and a 20-unit spacer. The first
 * two rows bind their visibility to flags reached through ParentVM on the footer's binding
 * context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CashSalesDetailsItemsContentView : ContentView
    {
        private static DataTemplate CreateItemsFooterTemplate()
        {
            // The factory lambda runs each time the template is inflated, so each footer gets its
            // own fresh views.
            return new DataTemplate(() =>
            {
                var footerLayout = new StackLayout();

                var searchingLayout = new StackLayout
                {
                    Padding = new Thickness(20d)
                };
                // The path is resolved against the footer's BindingContext, so that context must
                // expose ParentVM.
                searchingLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ParentVM.IsPageSearching"));

                var searchingContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                searchingContent.Children.Add(new ActivityIndicator
                {
                    IsRunning = true,
                    HeightRequest = 30d,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                });
                searchingContent.Children.Add(new Label
                {
                    Text = "Loading...",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                });
                searchingLayout.Children.Add(searchingContent);
                footerLayout.Children.Add(searchingLayout);

                var emptyLayout = new StackLayout
                {
                    Padding = new Thickness(20d)
                };
                // This flag is independent of IsPageSearching, so the loading row and this message
                // show together when both are true.
                emptyLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ParentVM.IsItemsEmpty"));
                emptyLayout.Children.Add(new Label
                {
                    Text = "No item found",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                });
                footerLayout.Children.Add(emptyLayout);

                // This empty stack adds fixed bottom spacing after the last visible row.
                footerLayout.Children.Add(new StackLayout
                {
                    HeightRequest = 20d
                });

                return footerLayout;
            });
        }
    }
}
