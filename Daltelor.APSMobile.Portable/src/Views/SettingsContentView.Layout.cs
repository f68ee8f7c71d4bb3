/*
 * Builds the settings screen in code. InitializeComponent registers two label styles in the view's
 * own resources, sets a SettingsContentViewModel as the binding context, and stacks six cards
 * inside a ScrollView whose scroll position is bound. CreateMenuCard assembles each card from an
 * icon, a title, a description and an optional chevron. It pulls styles through FindResource,
 * which checks local resources before the application's. The styles must be added before any card
 * is created, because cards look them up by key.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SettingsContentView : ContentView
    {
        private void InitializeComponent()
        {
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            ControlTemplate = (ControlTemplate)FindResource("FrontPageTemplate");

            var menuItemIconStyle = new Style(typeof(Label));
            menuItemIconStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource("FAProSolidFont") });
            menuItemIconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            menuItemIconStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            menuItemIconStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d });
            menuItemIconStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("PrimaryColor") });
            menuItemIconStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label)) });
            Resources.Add("MenuItemIconStyle", menuItemIconStyle);

            var arrowIconStyle = new Style(typeof(Label));
            arrowIconStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource("FAProSolidFont") });
            arrowIconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
            arrowIconStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            arrowIconStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = FindResource("ChevronRightIcon") });
            Resources.Add("ArrowIconStyle", arrowIconStyle);

            BindingContext = new SettingsContentViewModel
            {
                Title = "Settings",
                TitleFontSize = 45d
            };

            var scrollView = new ScrollView();
            scrollView.SetBinding(ScrollView.ScrollXProperty, "PageScrollX");
            scrollView.SetBinding(ScrollView.ScrollYProperty, "PageScrollY");

            var menuStack = new StackLayout
            {
                Spacing = 10d,
                Padding = (Thickness)FindResource("DashboardSafeAreaPadding")
            };

            var userNameLabel = new Label();
            userNameLabel.SetBinding(Label.TextProperty, "UserName");
            menuStack.Children.Add(CreateMenuCard("UserTieIcon", userNameLabel, "Currently logged in", false));

            var switchServerCard = CreateMenuCard("RepeatAltIcon", CreateTitleLabel("Switch Server"), "Switch to another server", true);
            switchServerCard.GestureRecognizers.Add(CreateTapGesture("SwitchServerCommand"));
            menuStack.Children.Add(switchServerCard);

            var clearCacheCard = CreateMenuCard("TrashIcon", CreateTitleLabel("Clear Cache"), "Clear cache of the app", true);
            clearCacheCard.GestureRecognizers.Add(CreateTapGesture("ClearCacheCommand"));
            menuStack.Children.Add(clearCacheCard);

            var offlineCard = CreateMenuCard("WifiSlashIcon", CreateTitleLabel("Download"), "Offline Database", true);
            offlineCard.SetBinding(VisualElement.IsVisibleProperty, "IsAllowGetOfflineData");
            offlineCard.GestureRecognizers.Add(CreateTapGesture("OfflineModeCommand"));
            menuStack.Children.Add(offlineCard);

            var aboutCard = CreateMenuCard("InfoCircleIcon", CreateTitleLabel("About"), "About this app and Galrelio", true);
            aboutCard.GestureRecognizers.Add(CreateTapGesture("AboutCommand"));
            menuStack.Children.Add(aboutCard);

            var logoutCard = CreateMenuCard("SignOutAltIcon", CreateTitleLabel("Log Out"), "Go back to the login screen", true);
            logoutCard.GestureRecognizers.Add(CreateTapGesture("LogoutCommand"));
            menuStack.Children.Add(logoutCard);

            scrollView.Content = menuStack;
            Content = scrollView;
        }

        private CardView CreateMenuCard(string iconKey, Label titleLabel, string description, bool hasArrow)
        {
            var grid = new Grid
            {
                ColumnSpacing = 0d,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The Auto column fits the icon label, which MenuItemIconStyle asks to be 40 wide, and
            // the default star column takes the rest.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            var iconLabel = new Label
            {
                Style = (Style)FindResource("MenuItemIconStyle"),
                Text = (string)FindResource(iconKey)
            };
            Grid.SetColumn(iconLabel, 0);
            grid.Children.Add(iconLabel);

            var textStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 2d
            };
            Grid.SetColumn(textStack, 1);

            // The caller's label is restyled here, replacing any style it had; only its text or
            // binding is kept.
            titleLabel.Style = (Style)FindResource("SubHeaderTitleStyle");
            textStack.Children.Add(titleLabel);
            textStack.Children.Add(new Label
            {
                Style = (Style)FindResource("DefaultSubTextLabelStyle"),
                Text = description,
                LineBreakMode = LineBreakMode.TailTruncation
            });
            grid.Children.Add(textStack);

            var rowStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5d
            };
            rowStack.Children.Add(grid);

            // Only the logged-in user card passes false, so it alone shows no chevron.
            if (hasArrow)
            {
                rowStack.Children.Add(new Label { Style = (Style)FindResource("ArrowIconStyle") });
            }

            return new CardView { Content = rowStack };
        }

        private static Label CreateTitleLabel(string text)
        {
            return new Label
            {
                Text = text,
                LineBreakMode = LineBreakMode.TailTruncation
            };
        }

        private static TapGestureRecognizer CreateTapGesture(string commandPath)
        {
            var tapGesture = new TapGestureRecognizer();
            // The path resolves against the inherited view model, so it must expose a command
            // property with this exact name.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tapGesture;
        }

        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out object value))
            {
                return value;
            }

            // The indexer throws when the key exists in neither dictionary.
            return Application.Current.Resources[key];
        }
    }
}
