/*
 * Builds a data template that shows a spinner with "Loading..." while a search runs and a "No item
 * found" message when there are no items. LoadDataTemplate wraps the view construction in a
 * factory, and each of the two panels binds its visibility to a property on the inherited binding
 * context, so whatever sets that context decides which panel appears.
 */
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class InventoryListingPage: ContentPage
    {
        private DataTemplate LoadDataTemplate()
        {
            // The factory lambda runs each time the template is instantiated, so every instance
            // gets its own layouts and bindings instead of sharing one view tree.
            var template = new DataTemplate(() =>
            {
                var searchingLayout = new StackLayout
                {
                    Padding = 20,

                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,

                            Children =
                            {
                                new ActivityIndicator
                                {
                                    // The indicator always spins; it is shown or hidden only
                                    // through the parent panel's IsVisible binding.
                                    IsRunning = true,

                                    HeightRequest = 30,
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.Center,
                                },

                                new Label
                                {
                                    Text = "Loading...",

                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.Center,
                                },
                            }
                        },
                    }
                };
                // The path is resolved by name against the binding context; if that object lacks
                // IsPageSearching, the panel keeps its default visibility of true.
                searchingLayout.SetBinding(VisualElement.IsVisibleProperty, "IsPageSearching");

                var emptyLayout = new StackLayout
                {
                    Padding = 20,

                    Children =
                    {
                        new Label
                        {
                            Text = "No item found",
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                        },
                    }
                };
                // The two panels are bound independently, so if both properties are true, both
                // show, stacked in this order.
                emptyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsItemsEmpty");

                return new StackLayout
                {
                    Children =
                    {
                        searchingLayout,
                        emptyLayout,
                    },
                };
            });

            return template;
        }
    }
}
