using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Daltelor.APSMobile.Portable.Views {

    public partial class InventoryListingPage : ContentPage {

        private sealed partial class ItemSwipeContentTemplateLoader {

            internal object[] parentValues;

            internal object LoadDataTemplate() {
                var rootGrid = new Grid {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                NameScope.SetNameScope(rootGrid, new NameScope());
                rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });

                var thisPage = FindByName("thisPage");

                var buttonLayout = new StackLayout {
                    BackgroundColor = Color.FromHex("#3497FD"),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(buttonLayout, 1);

                var proModeTrigger = new DataTrigger(typeof(StackLayout)) {
                    Binding = new Binding("BindingContext.IsProMode", source: thisPage),
                    Value = "false"
                };
                proModeTrigger.Setters.Add(new Setter {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.FromHex("#d8d8d8")
                });
                buttonLayout.Triggers.Add(proModeTrigger);

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AddToPOBCommand", source: thisPage));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                buttonLayout.GestureRecognizers.Add(tapGesture);

                var textGrid = new Grid {
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                textGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                textGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                var titleLabel = new Label {
                    Text = "Add to POB",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(titleLabel, 0);
                textGrid.Children.Add(titleLabel);

                var iconLabel = new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                Grid.SetRow(iconLabel, 1);
                iconLabel.FontFamily = (string)FindResource("FAProSolidFont");
                iconLabel.Text = (string)FindResource("ShoppingBasketIcon");
                iconLabel.TextColor = Color.White;
                iconLabel.HorizontalTextAlignment = TextAlignment.Center;
                iconLabel.VerticalTextAlignment = TextAlignment.Start;
                textGrid.Children.Add(iconLabel);

                buttonLayout.Children.Add(textGrid);
                rootGrid.Children.Add(buttonLayout);
                return rootGrid;
            }

            private object FindByName(string name) {
                foreach (var value in parentValues) {
                    if (value is BindableObject bindable) {
                        var scope = NameScope.GetNameScope(bindable);
                        var found = scope?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            private object FindResource(string key) {
                foreach (var value in parentValues) {
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appResource))
                    return appResource;
                return null;
            }
        }
    }
}
