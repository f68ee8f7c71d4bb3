/*
 * Builds in code the control template for a page with a large subtitle header. The result is a
 * two-row grid: the top row is a colored header bar and the bottom row is a ContentPresenter that
 * shows the page's own content. LoadDataTemplate assembles the tree and calls HeaderButton for
 * each plain button that only needs a style, a visibility flag and a command. Resource pulls
 * styles, colors and a converter from the application resources. Header elements bind to Title,
 * SubTitle, the Is...Visible flags and the ...Command properties of the binding context, which the
 * header bar takes from the templated page through a TemplateBinding.
 */
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable
{
  public partial class App : Application
  {
    private sealed partial class BigSubTitlePageTemplateLoader
    {
      /// <summary>
      /// Returns the root Grid as an object. Row 0 is Auto, so it sizes to the header, and row 1
      /// keeps the default star height, so it takes the rest of the page.
      /// </summary>
      internal object LoadDataTemplate()
      {
        // One converter serves two inversions: it shows the spacer when the back button is hidden,
        // and it shows the cart badge when the cart is not empty.
        IValueConverter invertedBooleanConverter = Resource<IValueConverter>("InvertedBooleanConverter");

        Grid rootGrid = new Grid();
        rootGrid.RowSpacing = 0.0;
        rootGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
        rootGrid.RowDefinitions.Add(new RowDefinition());

        Grid headerGrid = new Grid();
        headerGrid.SetValue(Grid.RowProperty, 0);
        headerGrid.RowSpacing = 0.0;
        headerGrid.BackgroundColor = Resource<Color>("PrimaryColor");
        // The fixed 56-unit first row matches the spacer's HeightRequest, so the header keeps one
        // height whether or not the back button shows.
        headerGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(56.0) });
        headerGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

        StackLayout headerBar = new StackLayout();
        headerBar.SetValue(Grid.RowProperty, 0);
        headerBar.Orientation = StackOrientation.Horizontal;
        headerBar.Padding = new Thickness(0.0);
        headerBar.Spacing = 0.0;
        // The TemplateBinding hands the header bar the templated page's BindingContext, so every
        // relative path below resolves against that context.
        headerBar.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));
        headerBar.VerticalOptions = LayoutOptions.Start;

        StackLayout titleBar = new StackLayout();
        titleBar.Spacing = 0.0;
        titleBar.Orientation = StackOrientation.Horizontal;
        titleBar.HorizontalOptions = LayoutOptions.Start;
        titleBar.VerticalOptions = LayoutOptions.FillAndExpand;

        Label backSpacer = new Label();
        backSpacer.HeightRequest = 56.0;
        backSpacer.WidthRequest = 20.0;
        // The spacer is visible only while IsBackVisible is false, so the title keeps a 20-unit
        // left inset when no back button takes that place. The fallback hides it if the path
        // cannot be resolved.
        backSpacer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBackVisible", converter: invertedBooleanConverter)
        {
          FallbackValue = "False"
        });
        titleBar.Children.Add(backSpacer);
        titleBar.Children.Add(HeaderButton("PageBackButtonStyle", "IsBackVisible", "BackCommand"));

        StackLayout titleTexts = new StackLayout();
        titleTexts.Spacing = 0.0;

        Label titleLabel = new Label();
        // EndAndExpand on the title and StartAndExpand on the subtitle push the two lines toward
        // each other around the middle of the header.
        titleLabel.VerticalOptions = LayoutOptions.EndAndExpand;
        titleLabel.Style = Resource<Style>("SubTitleLabelStyle");
        titleLabel.SetBinding(Label.TextProperty, "Title");
        titleLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label));
        titleLabel.TextColor = Color.White;
        titleTexts.Children.Add(titleLabel);

        Label subTitleLabel = new Label();
        subTitleLabel.VerticalOptions = LayoutOptions.StartAndExpand;
        subTitleLabel.Style = Resource<Style>("HeaderTitleStyle");
        subTitleLabel.SetBinding(Label.TextProperty, "SubTitle");
        // Long subtitles are cut with a trailing ellipsis instead of wrapping into more lines.
        subTitleLabel.LineBreakMode = LineBreakMode.TailTruncation;
        subTitleLabel.FontSize = Device.GetNamedSize(NamedSize.Large, typeof (Label));
        subTitleLabel.TextColor = Color.White;
        titleTexts.Children.Add(subTitleLabel);

        titleBar.Children.Add(titleTexts);
        headerBar.Children.Add(titleBar);

        StackLayout actionBar = new StackLayout();
        actionBar.Spacing = 0.0;
        actionBar.Orientation = StackOrientation.Horizontal;
        // EndAndExpand pushes the action buttons to the right edge, and the margin keeps them 10
        // units from it.
        actionBar.HorizontalOptions = LayoutOptions.EndAndExpand;
        actionBar.VerticalOptions = LayoutOptions.FillAndExpand;
        actionBar.Margin = new Thickness(0.0, 0.0, 10.0, 0.0);

        // The order of these Children calls sets the left-to-right order of the action buttons.
        actionBar.Children.Add(HeaderButton("PageLinearViewButton", "IsLinearViewVisible", "LinearViewCommand"));
        actionBar.Children.Add(HeaderButton("PageGridViewButton", "IsGridViewVisible", "GridViewCommand"));
        actionBar.Children.Add(HeaderButton("PageNewButtonStyle", "IsNewVisible", "NewCommand"));

        AbsoluteLayout filterLayout = new AbsoluteLayout();
        filterLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilterVisible")
        {
          FallbackValue = "False"
        });
        filterLayout.VerticalOptions = LayoutOptions.CenterAndExpand;

        RadButton filterButton = new RadButton();
        filterButton.Style = Resource<Style>("PageFilterButtonStyle");
        // Bounds of (0,0,1,1) with All flags make the button fill its AbsoluteLayout, so the
        // indicator below sits over it.
        filterButton.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.0, 0.0, 1.0, 1.0));
        filterButton.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);
        filterButton.SetBinding(Button.CommandProperty, "FilterCommand");
        filterButton.TextColor = Color.White;
        filterLayout.Children.Add(filterButton);

        Label filterAppliedLabel = new Label();
        filterAppliedLabel.Style = Resource<Style>("FilterAppliedLabelStyle");
        // A size of -1 lets the label use its own size. A proportional position places it at 0.7
        // of the free space: in a 40-wide layout with a 10-wide label, x = 0.7 × (40 − 10) = 21.
        filterAppliedLabel.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.7, 0.3, -1.0, -1.0));
        filterAppliedLabel.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.PositionProportional);
        filterAppliedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilterApplied")
        {
          FallbackValue = "False"
        });
        filterLayout.Children.Add(filterAppliedLabel);
        actionBar.Children.Add(filterLayout);

        AbsoluteLayout cartLayout = new AbsoluteLayout();
        cartLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCartVisible")
        {
          FallbackValue = "False"
        });
        cartLayout.VerticalOptions = LayoutOptions.CenterAndExpand;

        RadButton cartButton = new RadButton();
        cartButton.Style = Resource<Style>("PageCartButtonStyle");
        cartButton.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.0, 0.0, 1.0, 1.0));
        cartButton.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);
        cartButton.SetBinding(Button.CommandProperty, "CartCommand");
        cartButton.TextColor = Color.White;
        cartLayout.Children.Add(cartButton);

        RadBorder cartBadge = new RadBorder();
        cartBadge.Style = Resource<Style>("CartCountBadgeStyle");
        // The badge uses the same auto-size rule as the filter indicator, but sits further toward
        // the top-right corner at (0.8, 0.2).
        cartBadge.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.8, 0.2, -1.0, -1.0));
        cartBadge.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.PositionProportional);
        // The badge shows only when Cart.IsItemsEmpty is false. Unlike the other visibility
        // bindings here, its fallback is "True", so the badge shows when the Cart path cannot be
        // resolved.
        cartBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("Cart.IsItemsEmpty", converter: invertedBooleanConverter)
        {
          FallbackValue = "True"
        });

        Label cartCountLabel = new Label();
        cartCountLabel.Style = Resource<Style>("CartCountBadgeLabelStyle");
        // The fallback shows "0" in the badge if Cart or ItemCount cannot be resolved.
        cartCountLabel.SetBinding(Label.TextProperty, new Binding("Cart.ItemCount")
        {
          FallbackValue = "0"
        });
        cartBadge.SetValue(ContentView.ContentProperty, cartCountLabel);
        cartLayout.Children.Add(cartBadge);
        actionBar.Children.Add(cartLayout);

        actionBar.Children.Add(HeaderButton("PageSaveButtonStyle", "IsSaveVisible", "SaveCommand"));

        headerBar.Children.Add(actionBar);
        headerGrid.Children.Add(headerBar);
        rootGrid.Children.Add(headerGrid);

        ContentPresenter contentPresenter = new ContentPresenter();
        // Row 1 has star height, so the presented page content fills everything under the header.
        contentPresenter.SetValue(Grid.RowProperty, 1);
        contentPresenter.VerticalOptions = LayoutOptions.FillAndExpand;
        rootGrid.Children.Add(contentPresenter);
        return rootGrid;
      }

      /// <summary>
      /// Builds each simple header button: it takes a style by key, binds visibility to
      /// isVisiblePath with a hidden fallback, binds Command to commandPath, and sets white text.
      /// Both paths resolve against the binding context inherited from the header bar.
      /// </summary>
      private static RadButton HeaderButton(string styleKey, string isVisiblePath, string commandPath)
      {
        RadButton button = new RadButton();
        button.Style = Resource<Style>(styleKey);
        button.SetBinding(VisualElement.IsVisibleProperty, new Binding(isVisiblePath)
        {
          FallbackValue = "False"
        });
        button.SetBinding(Button.CommandProperty, commandPath);
        button.TextColor = Color.White;
        return button;
      }

      private static T Resource<T>(string key)
      {
        // The direct cast throws if the entry has another type, and indexing the dictionary throws
        // if the key is missing, so every key used above must exist in
        // Application.Current.Resources.
        return (T) Application.Current.Resources[key];
      }
    }
  }
}
