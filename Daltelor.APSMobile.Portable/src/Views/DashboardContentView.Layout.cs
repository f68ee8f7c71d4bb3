/*
 * Builds the dashboard view in code: local styles, a new view model as binding context, and
 * refresh, scroll and grid layers whose sections show or hide by view-model flags.
 */
using System.Collections.Generic;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Controls;
using Rg.Plugins.Popup.Pages;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardContentView : ContentView
    {
        /// <summary>
        /// Resources must be assigned before "BoldSectionTitleLabelStyle" is looked up.
        /// </summary>
        private void InitializeComponent()
        {
            thisContentView = this;
            gridGroup1 = new Grid();

            var resources = new ResourceDictionary();

            var menuItemIconStyle = new Style(typeof(Label));
            menuItemIconStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetResource("FAProSolidFont") });
            menuItemIconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            menuItemIconStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            menuItemIconStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d });
            menuItemIconStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource("PrimaryColor") });
            menuItemIconStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label)) });
            menuItemIconStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = GetResource("BoxesIcon") });
            resources.Add("MenuItemIconStyle", menuItemIconStyle);

            var boldSectionTitleLabelStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)GetResource("DefaultBoldTextLabelStyle")
            };
            boldSectionTitleLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label)) });
            resources.Add("BoldSectionTitleLabelStyle", boldSectionTitleLabelStyle);

            var shortcutLayoutStyle = new Style(typeof(StackLayout));
            shortcutLayoutStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 10d, 10d) });
            resources.Add("ShortcutLayoutStyle", shortcutLayoutStyle);

            var shortcutButtonStyle = new Style(typeof(RadButton));
            shortcutButtonStyle.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 12 });
            shortcutButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            shortcutButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 70d });
            shortcutButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 70d });
            shortcutButtonStyle.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(0d) });
            shortcutButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetResource("PrimaryColor") });
            shortcutButtonStyle.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = GetResource("FAProSolidFont") });
            shortcutButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(RadButton)) });
            shortcutButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            shortcutButtonStyle.Setters.Add(new Setter { Property = Button.TextProperty, Value = GetResource("BoxesIcon") });
            resources.Add("ShortcutButtonStyle", shortcutButtonStyle);

            var shortcutTitleStyle = new Style(typeof(Label));
            shortcutTitleStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            shortcutTitleStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = new TextAlignmentConverter().ConvertFromInvariantString("12") });
            shortcutTitleStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
            resources.Add("ShortcutTitleStyle", shortcutTitleStyle);

            Resources = resources;
            ControlTemplate = (ControlTemplate)GetResource("FrontPageTemplate");
            Style = (Style)GetResource("PageContentStyle");

            BindingContext = new DashboardContentViewModel
            {
                Title = "Dashboard",
                ThisContentView = this,
                GridGroup1 = gridGroup1,
                TitleFontSize = 45d
            };

            var invertedBooleanConverter = (IValueConverter)GetResource("InvertedBooleanConverter");
            var safeAreaPadding = (Thickness)GetResource("DashboardSafeAreaPadding");

            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

            var scrollView = new ScrollView();
            scrollView.SetBinding(ScrollView.ScrollXProperty, "PageScrollX");
            scrollView.SetBinding(ScrollView.ScrollYProperty, "PageScrollY");

            var mainGrid = new Grid();

            // Shown instead of the dashboard in lite or offline mode
            var hiddenContentsLayout = new StackLayout
            {
                Spacing = 15d,
                Padding = safeAreaPadding
            };
            hiddenContentsLayout.SetBinding(VisualElement.IsVisibleProperty, "IsHideContents");

            var liteModeCard = new CardView();
            liteModeCard.SetBinding(VisualElement.IsVisibleProperty, "IsLiteMode");
            liteModeCard.Content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 2d,
                Children =
                {
                    new Label { Style = (Style)GetResource("SubHeaderTitleStyle"), Text = "Lite Mode" },
                    new Label { Style = (Style)GetResource("SubTitleLabelStyle"), Text = "This feature is not supported in Lite Mode" }
                }
            };
            hiddenContentsLayout.Children.Add(liteModeCard);

            var offlineModeCard = new CardView();
            offlineModeCard.SetBinding(VisualElement.IsVisibleProperty, "IsOfflineMode");
            offlineModeCard.Content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 2d,
                Children =
                {
                    new Label { Style = (Style)GetResource("SubHeaderTitleStyle"), Text = "Offline Mode" },
                    new Label { Style = (Style)GetResource("SubTitleLabelStyle"), Text = "Dashboard is not available in Offline Mode" }
                }
            };
            hiddenContentsLayout.Children.Add(offlineModeCard);

            mainGrid.Children.Add(hiddenContentsLayout);

            var contentsLayout = new StackLayout
            {
                Spacing = 15d,
                Padding = safeAreaPadding
            };
            contentsLayout.SetBinding(VisualElement.IsVisibleProperty, "IsShowContents");

            // Group 2
            var group2TitleLabel = new Label { Style = (Style)GetResource("BoldSectionTitleLabelStyle") };
            group2TitleLabel.SetBinding(Label.TextProperty, "GroupDesc2");
            group2TitleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGroup2Empty", converter: invertedBooleanConverter) { FallbackValue = "True" });
            contentsLayout.Children.Add(group2TitleLabel);

            var group2Layout = new StackLayout { Margin = new Thickness(0d, 0d, 0d, 30d) };
            group2Layout.SetBinding(BindableLayout.ItemsSourceProperty, "GroupItems2");
            group2Layout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGroup2Empty", converter: invertedBooleanConverter) { FallbackValue = "True" });
            var group2ItemTemplate = new DataTemplate();
            var group2ItemTemplateLoader = new Group2ItemTemplateLoader
            {
                parentValues = new object[] { group2ItemTemplate, group2Layout, contentsLayout, mainGrid, scrollView, refreshView, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)group2ItemTemplate).LoadTemplate = group2ItemTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(group2Layout, group2ItemTemplate);
            contentsLayout.Children.Add(group2Layout);

            // Group 3
            var group3TitleLabel = new Label { Style = (Style)GetResource("BoldSectionTitleLabelStyle") };
            group3TitleLabel.SetBinding(Label.TextProperty, "GroupDesc3");
            group3TitleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGroup3Empty", converter: invertedBooleanConverter) { FallbackValue = "True" });
            contentsLayout.Children.Add(group3TitleLabel);

            var group3Layout = new FlexLayout
            {
                Margin = new Thickness(-5d, 0d, -5d, 30d),
                FlowDirection = FlowDirection.LeftToRight,
                Wrap = FlexWrap.Wrap
            };
            group3Layout.SetBinding(BindableLayout.ItemsSourceProperty, "GroupItems3");
            group3Layout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGroup3Empty", converter: invertedBooleanConverter) { FallbackValue = "True" });
            var group3ItemTemplate = new DataTemplate();
            var group3ItemTemplateLoader = new Group3ItemTemplateLoader
            {
                parentValues = new object[] { group3ItemTemplate, group3Layout, contentsLayout, mainGrid, scrollView, refreshView, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)group3ItemTemplate).LoadTemplate = group3ItemTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(group3Layout, group3ItemTemplate);
            contentsLayout.Children.Add(group3Layout);

            // Group 1
            var group1TitleLabel = new Label { Style = (Style)GetResource("BoldSectionTitleLabelStyle") };
            group1TitleLabel.SetBinding(Label.TextProperty, "GroupDesc1");
            group1TitleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGroup1Empty", converter: invertedBooleanConverter) { FallbackValue = "True" });
            contentsLayout.Children.Add(group1TitleLabel);

            gridGroup1.Margin = new Thickness(0d, 0d, 0d, 30d);
            gridGroup1.SetBinding(BindableLayout.ItemsSourceProperty, "GroupItems1");
            gridGroup1.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGroup1Empty", converter: invertedBooleanConverter) { FallbackValue = "True" });
            gridGroup1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
            gridGroup1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
            var group1ItemTemplate = new DataTemplate();
            var group1ItemTemplateLoader = new Group1ItemTemplateLoader
            {
                parentValues = new object[] { group1ItemTemplate, gridGroup1, contentsLayout, mainGrid, scrollView, refreshView, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)group1ItemTemplate).LoadTemplate = group1ItemTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(gridGroup1, group1ItemTemplate);
            contentsLayout.Children.Add(gridGroup1);

            mainGrid.Children.Add(contentsLayout);
            scrollView.Content = mainGrid;
            refreshView.Content = scrollView;
            Content = refreshView;
        }

        /// <summary>
        /// Searches this view's dictionary, then the application's; a key missing from both throws
        /// instead of returning null.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
