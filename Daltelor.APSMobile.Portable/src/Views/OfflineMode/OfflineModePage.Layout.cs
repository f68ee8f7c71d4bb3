/*
 * Builds the offline-data download page in code. It sets page options, adds a chevron label style,
 * and assigns a new OfflineModePageViewModel as the binding context. It then stacks cards and
 * buttons whose visibility is bound to view-model flags, so each one shows only while its flag is
 * true. Resources come from FindResource, which looks in the page's resources first and then in
 * the application's.
 */
using System.Collections.Generic;
using Daltelor.APSMobile.Portable.ViewModels.OfflineMode;
using Daltelor.MCore.Controls;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views.OfflineMode
{
	public partial class OfflineModePage : ContentPage
	{
		private ContentPage thisPage;

		private void InitializeComponent()
		{
			thisPage = this;
			SetValue(global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			NavigationPage.SetHasNavigationBar(this, false);
			Style = (Style)FindResource("PageStyle");
			SetBinding(TitleProperty, new Binding("Title"));
			ControlTemplate = (ControlTemplate)FindResource("ContentPageTemplate");

			var arrowIconStyle = new Style(typeof(Label));
			arrowIconStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource("FAProSolidFont") });
			arrowIconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
			arrowIconStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			arrowIconStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = FindResource("ChevronRightIcon") });
			Resources.Add("ArrowIconStyle", arrowIconStyle);

			BindingContext = new OfflineModePageViewModel
			{
				Title = "Download",
				ThisPage = this,
				IsBackVisible = true
			};

			var content = new StackLayout
			{
				Padding = (Thickness)FindResource("SafeAreaPadding"),
				Spacing = 18
			};

			content.Children.Add(CreateCard("IsCheckingUpdate",
				CreateDetails(
					CreateLabel("SubHeaderTitleStyle", "Checking for update"),
					CreateLabel("DefaultTextLabelStyle", "Looking for latest version of offline data...")),
				new ActivityIndicator { IsRunning = true }));

			content.Children.Add(CreateCard("IsUpdateAvailable",
				CreateDetails(
					CreateLabel("SubHeaderTitleStyle", "Update available!"),
					CreateLabel("DefaultTextLabelStyle", "Latest offline data found. Download now to use the latest data in offline mode!"),
					new Label(),
					CreateVersionLabel("CurrentOfflineData", "Current version: v{0}"),
					CreateVersionLabel("LatestOfflineData", "Latest version: v{0}"))));

			var downloadHeader = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			downloadHeader.Children.Add(CreateLabel("SubHeaderTitleStyle", "Downloading"));
			var percentageLabel = CreateLabel("SubHeaderTitleStyle");
			percentageLabel.SetBinding(Label.TextProperty, new Binding("DownloadPercentage", stringFormat: "{0:N0}%"));
			percentageLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
			downloadHeader.Children.Add(percentageLabel);

			var progressBar = new ProgressBar();
			progressBar.SetBinding(ProgressBar.ProgressProperty, new Binding("DownloadProgress"));
			progressBar.ProgressColor = (Color)FindResource("PrimaryColor");

			content.Children.Add(CreateCard("IsDownloading",
				CreateDetails(
					downloadHeader,
					progressBar,
					CreateLabel("DefaultTextLabelStyle", "Downloading data for offline mode. You may continue to use the app, but please do not log out, switch server, or close the app. It may interrupt the download."),
					new Label(),
					CreateVersionLabel("LatestOfflineData", "Downloading version: v{0}"))));

			var allSetDateLabel = CreateLabel("DefaultTextLabelStyle");
			allSetDateLabel.SetBinding(Label.TextProperty, new Binding("LastUpdatedDate"));
			content.Children.Add(CreateCard("IsAllSet",
				CreateDetails(
					CreateLabel("SubHeaderTitleStyle", "All set!"),
					CreateLabel("DefaultTextLabelStyle", "Latest version was updated successful! You can now switch to offline server in Settings > Switch Server."),
					new Label(),
					CreateVersionLabel("CurrentOfflineData", "Current version: v{0}"),
					allSetDateLabel)));

			var notFoundDateLabel = CreateLabel("DefaultTextLabelStyle");
			notFoundDateLabel.SetBinding(Label.TextProperty, new Binding("LastUpdatedDate"));
			content.Children.Add(CreateCard("IsNotFound",
				CreateDetails(
					CreateLabel("SubHeaderTitleStyle", "No available offline data"),
					CreateLabel("DefaultTextLabelStyle", "Offline Data not found. Please create a copy of Offline Data to start using Offline Mode."),
					notFoundDateLabel)));

			content.Children.Add(CreateButton("Refresh", "IsUpdateAvailable", "CheckForUpdateCommand"));
			content.Children.Add(CreateButton("Download Offline Data", "IsUpdateAvailable", "DownloadOfflineDataCommand"));
			content.Children.Add(CreateButton("Cancel", "IsDownloading", "CancelDownloadCommand"));
			content.Children.Add(CreateButton("Check For Update", "IsAllSet", "CheckForUpdateCommand"));
			content.Children.Add(CreateButton("Delete Local Data", "IsAllSet", "DeleteLocalDataCommand"));
			content.Children.Add(CreateButton("Refresh", "IsNotFound", "CheckForUpdateCommand"));

			Content = content;
		}

		private object FindResource(string key)
		{
			if (Resources.TryGetValue(key, out var value))
				return value;
			// If neither dictionary holds the key, the method throws, so a misspelled key fails
			// while the page is being built.
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}

		private CardView CreateCard(string visibilityPath, StackLayout details, View accessory = null)
		{
			var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5 };
			row.Children.Add(details);
			// The accessory is optional; in this page only the update-checking card passes one, a
			// running activity indicator.
			if (accessory != null)
				row.Children.Add(accessory);

			var card = new CardView();
			card.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath));
			card.Content = row;
			return card;
		}

		private static StackLayout CreateDetails(params View[] children)
		{
			var details = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 2 };
			foreach (var child in children)
				details.Children.Add(child);
			return details;
		}

		private Label CreateLabel(string styleKey, string text = null)
		{
			var label = new Label { Style = (Style)FindResource(styleKey) };
			if (text != null)
				label.Text = text;
			return label;
		}

		private Label CreateVersionLabel(string dataPath, string format)
		{
			var label = CreateLabel("DefaultTextLabelStyle");
			label.SetBinding(VisualElement.IsVisibleProperty, new Binding(dataPath, converter: (IValueConverter)FindResource("NotNullToTrueConverter")));
			// The format is applied to varVersion, so a varVersion of 3 with "Current version:
			// v{0}" shows "Current version: v3".
			label.SetBinding(Label.TextProperty, new Binding(dataPath + ".varVersion", stringFormat: format));
			return label;
		}

		private RadButton CreateButton(string text, string visibilityPath, string commandPath)
		{
			var button = new RadButton { Style = (Style)FindResource("PrimaryButtonStyle"), Text = text };
			button.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath));
			button.SetBinding(Button.CommandProperty, new Binding(commandPath));
			return button;
		}
	}
}
