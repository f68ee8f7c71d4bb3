/*
 * Builds, in code, the status area of the sales order items view. It stacks three parts: a
 * centered spinner with a loading label that shows while ParentVM.IsPageSearching is true, a
 * message that shows while ParentVM.IsItemsEmpty is true, and a fixed spacer. Visibility comes
 * only from bindings resolved against the inherited binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Daltelor.MCore.Helpers;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SalesOrderDetailsItemsContentView : ContentView
    {
        
        /// <summary>
        /// Each call builds new views, so the returned layout can have only one parent.
        /// </summary>
        private View LoadItemsStatusTemplate()
        {
            StackLayout rootLayout = new StackLayout();
            {
                StackLayout searchingLayout = new StackLayout();
                searchingLayout.Padding = new Thickness(20);
                // If the binding context lacks this path, the binding fails quietly and the block
                // keeps its default visibility of true.
                searchingLayout.SetBinding(VisualElement.IsVisibleProperty, "ParentVM.IsPageSearching");
                {
                    StackLayout loadingRow = new StackLayout();
                    loadingRow.Orientation = StackOrientation.Horizontal;
                    loadingRow.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    {
                        ActivityIndicator loadingIndicator = new ActivityIndicator();
                        // The spinner runs all the time and is hidden only through its parent's
                        // visibility.
                        loadingIndicator.IsRunning = true;
                        loadingIndicator.HeightRequest = 30;
                        loadingIndicator.HorizontalOptions = LayoutOptions.Center;
                        loadingIndicator.VerticalOptions = LayoutOptions.Center;
                        loadingRow.Children.Add(loadingIndicator);
                    }
                    {
                        Label loadingLabel = new Label();
                        loadingLabel.Text = "Loading...";
                        loadingLabel.HorizontalOptions = LayoutOptions.Center;
                        loadingLabel.VerticalOptions = LayoutOptions.Center;
                        loadingRow.Children.Add(loadingLabel);
                    }
                    searchingLayout.Children.Add(loadingRow);
                }
                rootLayout.Children.Add(searchingLayout);
            }
            {
                StackLayout emptyLayout = new StackLayout();
                emptyLayout.Padding = new Thickness(20);
                // This block binds separately from the searching block, so if both flags are true,
                // both messages show, stacked.
                emptyLayout.SetBinding(VisualElement.IsVisibleProperty, "ParentVM.IsItemsEmpty");
                {
                    Label emptyLabel = new Label();
                    emptyLabel.Text = "No item found";
                    emptyLabel.HorizontalOptions = LayoutOptions.Center;
                    emptyLabel.VerticalOptions = LayoutOptions.Center;
                    emptyLayout.Children.Add(emptyLabel);
                }
                rootLayout.Children.Add(emptyLayout);
            }
            {
                // The spacer is always visible and keeps 20 units of space even when both status
                // blocks are hidden.
                StackLayout spacer = new StackLayout();
                spacer.HeightRequest = 20;
                rootLayout.Children.Add(spacer);
            }
            return rootLayout;
        }
    }
}
