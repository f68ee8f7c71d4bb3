/*
 * Builds a DataTemplate for the suggested-prices footer of this popup page. Each view it creates
 * stacks two panels: a spinner with a loading label, and an empty-state message. Each panel's
 * visibility comes from its own boolean binding on the view's binding context, so the footer
 * follows the page state as those values change.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class InventoryAddToCartPage : PopupPage
    {
        /// <summary>
        /// Static because it reads no instance state; everything the footer shows is decided by
        /// bindings resolved after the template is instantiated.
        /// </summary>
        private static DataTemplate CreateSuggestedPricesTemplate()
        {
            // The lambda runs each time the template is instantiated, so every created footer gets
            // its own controls rather than shared instances.
            return new DataTemplate(() =>
            {
                // Loading indicator
                StackLayout loadingLayout = new StackLayout()
                {
                    Padding = 20,
                    Children =
                    {
                        new StackLayout(){
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            Children = {
                                new ActivityIndicator
                                {
                                    IsRunning = true,HeightRequest = 30,
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.Center
                                },
                                new Label
                                {
                                    Text = "Loading...",
                                    HorizontalOptions = LayoutOptions.Center,VerticalOptions=LayoutOptions.Center
                                }
                            }
                        }
                    }
                };
                // The path is a plain string, so it must match the property name on the binding
                // context exactly, or this panel no longer follows the search state.
                loadingLayout.SetBinding(VisualElement.IsVisibleProperty, "IsPageSearching");

                // No suggested prices
                Label noSuggestedPricesLabel = new Label
                {
                    Text = "No suggested price available",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions =LayoutOptions.Center
                };
                StackLayout noSuggestedPricesLayout = new StackLayout
                {
                    Padding = 20,
                    Children =
                    {
                        noSuggestedPricesLabel
                    }
                };
                // This binding is independent of IsPageSearching, so if both values are true, the
                // spinner and the message show together.
                noSuggestedPricesLayout.SetBinding(VisualElement.IsVisibleProperty, "IsSuggestedPricesEmpty");

                // The order of the children fixes the layout: the loading panel always sits above
                // the empty-state message.
                var mainContainer = new StackLayout
                {
                    Children =
                    {
                        loadingLayout,
                        noSuggestedPricesLayout
                    }
                };
                return mainContainer;
            });
        }
    }
}
