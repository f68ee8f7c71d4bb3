using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable
{
  public partial class App : Application
  {
    private sealed partial class l
    {
      /// <summary>
      /// Builds the shared page frame as a control template: a header row sized to its content
      /// above a content row that takes the remaining height. Returns the root grid as object so it
      /// can serve as template content.
      /// </summary>
      internal object LoadDataTemplate()
      {
        // Fetched once and shared by the back spacer and the cart badge bindings; the key must
        // exist in the application resources or the cast throws.
        IValueConverter invertedBooleanConverter = l.Resource<IValueConverter>("InvertedBooleanConverter");

        Grid rootGrid = new Grid();
        rootGrid.RowSpacing = 0.0;
        rootGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
        rootGrid.RowDefinitions.Add(new RowDefinition());

        Grid headerGrid = new Grid();
        headerGrid.SetValue(Grid.RowProperty, (object) 0);
        headerGrid.RowSpacing = 0.0;
        headerGrid.BackgroundColor = l.Resource<Color>("PrimaryColor");
        headerGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(56.0) });
        headerGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

        StackLayout headerBar = new StackLayout();
        headerBar.SetValue(Grid.RowProperty, (object) 0);
        headerBar.Orientation = StackOrientation.Horizontal;
        headerBar.Padding = new Thickness(0.0);
        headerBar.Spacing = 0.0;
        // The header bar takes the templated page's binding context, so every path below (Title,
        // IsBackVisible, Cart.ItemCount) resolves against the page's view model rather than the
        // template.
        headerBar.SetBinding(BindableObject.BindingContextProperty, (BindingBase) new TemplateBinding("BindingContext"));
        headerBar.VerticalOptions = LayoutOptions.Start;

        StackLayout titleBar = new StackLayout();
        titleBar.Spacing = 0.0;
        titleBar.Orientation = StackOrientation.Horizontal;
        titleBar.HorizontalOptions = LayoutOptions.Start;
        titleBar.VerticalOptions = LayoutOptions.FillAndExpand;

        // Holds the title's left indent when there is no back button: the inverted binding shows
        // this spacer exactly when IsBackVisible is false, so the title does not jump when the
        // button appears.
        Label backSpacer = new Label();
        backSpacer.HeightRequest = 56.0;
        backSpacer.WidthRequest = 20.0;
        backSpacer.SetBinding(VisualElement.IsVisibleProperty, (BindingBase) new Binding("IsBackVisible", converter: invertedBooleanConverter)
        {
          // Fallback strings are converted to bool by the binding; an unresolved path leaves this
          // spacer hidden.
          FallbackValue = (object) "False"
        });
        titleBar.Children.Add((View) backSpacer);
        titleBar.Children.Add((View) l.HeaderButton("PageBackButtonStyle", "IsBackVisible", "BackCommand"));

        StackLayout titleTexts = new StackLayout();
        titleTexts.Spacing = 0.0;

        Label titleLabel = new Label();
        titleLabel.VerticalOptions = LayoutOptions.EndAndExpand;
        titleLabel.Style = l.Resource<Style>("SubTitleLabelStyle");
        titleLabel.SetBinding(Label.TextProperty, "Title");
        titleLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label));
        titleLabel.TextColor = Color.White;
        titleTexts.Children.Add((View) titleLabel);

        Label subTitleLabel = new Label();
        subTitleLabel.VerticalOptions = LayoutOptions.StartAndExpand;
        subTitleLabel.Style = l.Resource<Style>("HeaderTitleStyle");
        subTitleLabel.SetBinding(Label.TextProperty, "SubTitle");
        subTitleLabel.LineBreakMode = LineBreakMode.TailTruncation;
        subTitleLabel.FontSize = Device.GetNamedSize(NamedSize.Large, typeof (Label));
        subTitleLabel.TextColor = Color.White;
        titleTexts.Children.Add((View) subTitleLabel);

        titleBar.Children.Add((View) titleTexts);
        headerBar.Children.Add((View) titleBar);

        StackLayout actionBar = new StackLayout();
        actionBar.Spacing = 0.0;
        actionBar.Orientation = StackOrientation.Horizontal;
        // EndAndExpand takes the leftover width of the horizontal header bar and pushes the action
        // buttons to the right edge.
        actionBar.HorizontalOptions = LayoutOptions.EndAndExpand;
        actionBar.VerticalOptions = LayoutOptions.FillAndExpand;
        actionBar.Margin = new Thickness(0.0, 0.0, 10.0, 0.0);

        actionBar.Children.Add((View) l.HeaderButton("PageLinearViewButton", "IsLinearViewVisible", "LinearViewCommand"));
        actionBar.Children.Add((View) l.HeaderButton("PageGridViewButton", "IsGridViewVisible", "GridViewCommand"));
        actionBar.Children.Add((View) l.HeaderButton("PageNewButtonStyle", "IsNewVisible", "NewCommand"));

        AbsoluteLayout filterLayout = new AbsoluteLayout();
        filterLayout.SetBinding(VisualElement.IsVisibleProperty, (BindingBase) new Binding("IsFilterVisible")
        {
          FallbackValue = (object) "False"
        });
        filterLayout.VerticalOptions = LayoutOptions.CenterAndExpand;

        RadButton filterButton = new RadButton();
        filterButton.Style = l.Resource<Style>("PageFilterButtonStyle");
        // Bounds (0,0,1,1) with All flags stretch the button over the whole absolute layout, so
        // the overlay label can sit on top of it.
        filterButton.SetValue(AbsoluteLayout.LayoutBoundsProperty, (object) new Rectangle(0.0, 0.0, 1.0, 1.0));
        filterButton.SetValue(AbsoluteLayout.LayoutFlagsProperty, (object) AbsoluteLayoutFlags.All);
        filterButton.SetBinding(Button.CommandProperty, "FilterCommand");
        filterButton.TextColor = Color.White;
        filterLayout.Children.Add((View) filterButton);

        // Added after the button so it draws above it; it marks that a filter is active.
        Label filterAppliedLabel = new Label();
        filterAppliedLabel.Style = l.Resource<Style>("FilterAppliedLabelStyle");
        // Width and height of -1 mean the label keeps its own size, while 0.7/0.3 place it
        // proportionally toward the upper right of the filter button.
        filterAppliedLabel.SetValue(AbsoluteLayout.LayoutBoundsProperty, (object) new Rectangle(0.7, 0.3, -1.0, -1.0));
        filterAppliedLabel.SetValue(AbsoluteLayout.LayoutFlagsProperty, (object) AbsoluteLayoutFlags.PositionProportional);
        filterAppliedLabel.SetBinding(VisualElement.IsVisibleProperty, (BindingBase) new Binding("IsFilterApplied")
        {
          FallbackValue = (object) "False"
        });
        filterLayout.Children.Add((View) filterAppliedLabel);
        actionBar.Children.Add((View) filterLayout);

        AbsoluteLayout cartLayout = new AbsoluteLayout();
        cartLayout.SetBinding(VisualElement.IsVisibleProperty, (BindingBase) new Binding("IsCartVisible")
        {
          FallbackValue = (object) "False"
        });
        cartLayout.VerticalOptions = LayoutOptions.CenterAndExpand;

        RadButton cartButton = new RadButton();
        cartButton.Style = l.Resource<Style>("PageCartButtonStyle");
        cartButton.SetValue(AbsoluteLayout.LayoutBoundsProperty, (object) new Rectangle(0.0, 0.0, 1.0, 1.0));
        cartButton.SetValue(AbsoluteLayout.LayoutFlagsProperty, (object) AbsoluteLayoutFlags.All);
        cartButton.SetBinding(Button.CommandProperty, "CartCommand");
        cartButton.TextColor = Color.White;
        cartLayout.Children.Add((View) cartButton);

        RadBorder cartBadge = new RadBorder();
        cartBadge.Style = l.Resource<Style>("CartCountBadgeStyle");
        // Placed proportionally at (0.8, 0.2), nearer the corner than the filter marker, and sized
        // to its content.
        cartBadge.SetValue(AbsoluteLayout.LayoutBoundsProperty, (object) new Rectangle(0.8, 0.2, -1.0, -1.0));
        cartBadge.SetValue(AbsoluteLayout.LayoutFlagsProperty, (object) AbsoluteLayoutFlags.PositionProportional);
        cartBadge.SetBinding(VisualElement.IsVisibleProperty, (BindingBase) new Binding("Cart.IsItemsEmpty", converter: invertedBooleanConverter)
        {
          // When the path cannot be resolved the badge stays visible and the label falls back to
          // "0", so a missing cart shows a zero badge rather than no badge.
          FallbackValue = (object) "True"
        });

        Label cartCountLabel = new Label();
        cartCountLabel.Style = l.Resource<Style>("CartCountBadgeLabelStyle");
        cartCountLabel.SetBinding(Label.TextProperty, (BindingBase) new Binding("Cart.ItemCount")
        {
          FallbackValue = (object) "0"
        });
        cartBadge.SetValue(ContentView.ContentProperty, (object) cartCountLabel);
        cartLayout.Children.Add((View) cartBadge);
        actionBar.Children.Add((View) cartLayout);

        // Save is added last, so it is always the rightmost action.
        actionBar.Children.Add((View) l.HeaderButton("PageSaveButtonStyle", "IsSaveVisible", "SaveCommand"));

        headerBar.Children.Add((View) actionBar);
        headerGrid.Children.Add((View) headerBar);
        rootGrid.Children.Add((View) headerGrid);

        // Row 1 receives the page's own content; FillAndExpand lets it occupy everything below the
        // header.
        ContentPresenter contentPresenter = new ContentPresenter();
        contentPresenter.SetValue(Grid.RowProperty, (object) 1);
        contentPresenter.VerticalOptions = LayoutOptions.FillAndExpand;
        rootGrid.Children.Add((View) contentPresenter);
        return (object) rootGrid;
      }

      /// <summary>
      /// Creates a header button that stays hidden unless the bound visibility flag is true; with a
      /// missing path the "False" fallback hides it.
      /// </summary>
      private static RadButton HeaderButton(string styleKey, string isVisiblePath, string commandPath)
      {
        RadButton button = new RadButton();
        button.Style = l.Resource<Style>(styleKey);
        button.SetBinding(VisualElement.IsVisibleProperty, (BindingBase) new Binding(isVisiblePath)
        {
          FallbackValue = (object) "False"
        });
        button.SetBinding(Button.CommandProperty, commandPath);
        button.TextColor = Color.White;
        return button;
      }

      /// <summary>
      /// Looks up only the application-level dictionary; a missing key or a value of another type
      /// throws, so each key used here must be defined there with the expected type.
      /// </summary>
      private static T Resource<T>(string key)
      {
        return (T) Application.Current.Resources[key];
      }
    }
  }
}
