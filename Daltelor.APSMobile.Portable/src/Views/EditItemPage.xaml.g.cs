namespace Daltelor.APSMobile.Portable.Views {
    
    
    public partial class EditItemPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        
        private sealed partial class SuggestedPriceStatusTemplate {
            
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.StackLayout __rootElement = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Internals.NameScope __namescope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(__rootElement, __namescope);
                // Create an instance of StackLayout.
                global::Xamarin.Forms.StackLayout __StackLayout_1 = new global::Xamarin.Forms.StackLayout();
                __StackLayout_1.Padding = new global::Xamarin.Forms.Thickness(20, 20, 20, 20);
                __StackLayout_1.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, "IsPageSearching");
                // Create an instance of StackLayout.
                global::Xamarin.Forms.StackLayout __StackLayout_2 = new global::Xamarin.Forms.StackLayout();
                __StackLayout_2.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
                __StackLayout_2.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
                // Create an instance of ActivityIndicator.
                global::Xamarin.Forms.ActivityIndicator __ActivityIndicator_1 = new global::Xamarin.Forms.ActivityIndicator();
                __ActivityIndicator_1.IsRunning = true;
                __ActivityIndicator_1.HeightRequest = 30;
                __ActivityIndicator_1.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                __ActivityIndicator_1.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                __StackLayout_2.Children.Add(__ActivityIndicator_1);
                // Create an instance of Label.
                global::Xamarin.Forms.Label __Label_2 = new global::Xamarin.Forms.Label();
                __Label_2.Text = "Loading...";
                __Label_2.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                __Label_2.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                __StackLayout_2.Children.Add(__Label_2);
                __StackLayout_1.Children.Add(__StackLayout_2);
                __rootElement.Children.Add(__StackLayout_1);
                // Create an instance of StackLayout.
                global::Xamarin.Forms.StackLayout __StackLayout_3 = new global::Xamarin.Forms.StackLayout();
                __StackLayout_3.Padding = new global::Xamarin.Forms.Thickness(20, 20, 20, 20);
                __StackLayout_3.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, "IsSuggestedPricesEmpty");
                // Create an instance of Label.
                global::Xamarin.Forms.Label __Label_3 = new global::Xamarin.Forms.Label();
                __Label_3.Text = "No suggested price available";
                __Label_3.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                __Label_3.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                __StackLayout_3.Children.Add(__Label_3);
                __rootElement.Children.Add(__StackLayout_3);
                return __rootElement;
            }
        }
    }
}
