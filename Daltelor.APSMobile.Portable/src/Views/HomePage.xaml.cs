/*
 * Home screen whose footer of five buttons switches which of five content views is visible. The
 * constructor gathers the footer icon labels, caption labels and views into lists, shows the
 * dashboard and highlights its button. Each click handler hides every view but its own and calls
 * SetButtonsColor to highlight that button and dim the others. OnAppearing does one-time loading
 * guarded by IsLoaded flags on the view models, while settings data also refreshes on every
 * appearance.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : ContentPage
	{
		/// <summary>
		/// Filled in the constructor; SetButtonsColor restyles every entry except the label passed
		/// in.
		/// </summary>
		private List<Label> _buttonLabels = new List<Label>();
		private List<Label> _buttonCaptions = new List<Label>();
		/// <summary>
		/// Order does not matter here: every handler picks the visible view by reference
		/// comparison, not by index.
		/// </summary>
		private List<ContentView> _views = new List<ContentView>();

		public HomePage()
		{
			try
			{
				InitializeComponent();

				_buttonLabels.AddRange(new List<Label> { lblSearchIcon, lblTrxIcon, lblDashboardIcon, lblReportsIcon, lblSettingsIcon });
				_buttonCaptions.AddRange(new List<Label> { lblSearch, lblTrx, lblDashboard, lblReports, lblSettings });
				_views.AddRange(new List<ContentView> { cvDashboard, cvReports, cvSearch, cvSettings, cvTransactions });

				foreach (ContentView view in _views)
					view.IsVisible = view == cvDashboard ? true : false;
				
				// Highlights the dashboard button so the footer matches the view shown at start.
				SetButtonsColor(lblDashboardIcon, lblDashboard);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		private void SetButtonsColor(Label iconLabel, Label textLabel)
		{
			// Colors and fonts are looked up by resource key on each call, so a missing key or a
			// value of another type makes the call throw.
			iconLabel.TextColor = (Color)Application.Current.Resources["FooterIconButtonHighlightColor"];
			iconLabel.FontSize = 22;
			iconLabel.FontFamily = (string)Application.Current.Resources["FAProSolidFont"];
			textLabel.TextColor = (Color)Application.Current.Resources["FooterIconButtonHighlightColor"];

			// Except compares by reference, so only the chosen icon keeps the solid font and the
			// highlight color; every other icon gets the light font and the plain color.
			foreach (Label label in _buttonLabels.Except(new List<Label> { iconLabel, textLabel }))
			{
				label.TextColor = (Color)Application.Current.Resources["FooterIconButtonColor"];
				label.FontSize = 22;
				label.FontFamily = (string)Application.Current.Resources["FAProLightFont"];
			}

			foreach (Label label in _buttonCaptions.Except(new List<Label> { iconLabel, textLabel }))
			{
				label.TextColor = (Color)Application.Current.Resources["FooterIconButtonColor"];
			}
		}

		private void BtnSearch_Clicked(object sender, EventArgs e)
		{
			foreach (ContentView view in _views)
				view.IsVisible = view == cvSearch ? true : false;

			SetButtonsColor(lblSearchIcon, lblSearch);
		}

		private void BtnTransaction_Clicked(object sender, EventArgs e)
		{
			foreach (ContentView view in _views)
				view.IsVisible = view == cvTransactions ? true : false;
			
			SetButtonsColor(lblTrxIcon, lblTrx);
		}

		private void BtnDashboard_Clicked(object sender, EventArgs e)
		{
			foreach (ContentView view in _views)
				view.IsVisible = view == cvDashboard ? true : false;
			
			SetButtonsColor(lblDashboardIcon, lblDashboard);
		}

		private void BtnReports_Clicked(object sender, EventArgs e)
		{
			foreach (ContentView view in _views)
				view.IsVisible = view == cvReports ? true : false;
			
			SetButtonsColor(lblReportsIcon, lblReports);
		}

		private void BtnSettings_Clicked(object sender, EventArgs e)
		{
			foreach (ContentView view in _views)
				view.IsVisible = view == cvSettings ? true : false;
			
			SetButtonsColor(lblSettingsIcon, lblSettings);

			// IsLoaded is set before LoadData, so neither this handler nor OnAppearing loads
			// settings a second time.
			if (cvSettings.BindingContext is SettingsContentViewModel settings)
			{
				if (!settings.IsLoaded)
				{
					settings.IsLoaded = true;
					settings.LoadData();
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The flag limits the cart count reads to the first appearance; .Result waits
			// synchronously for the stored cart.
			if (BindingContext is HomePageViewModel homePage)
			{
				if (!homePage.IsLoaded)
				{
					homePage.IsLoaded = true;

					foreach (ContentView view in _views)
					{
						if (view.BindingContext is PageViewModelBase baseView)
						{
							if (baseView.IsCartVisible)
								baseView.CartItemsCount = CartHelper.GetCartFromSecureStorage().Result.Items.Count;
						}
					}
				}
			}

			if (cvDashboard.BindingContext is DashboardContentViewModel dashboard)
			{
				if (!dashboard.IsLoaded)
				{
					dashboard.IsLoaded = true;
					cvDashboard.OnAppearing();
				}
			}

			if (cvSettings.BindingContext is SettingsContentViewModel settings)
			{
				if (!settings.IsLoaded)
				{
					settings.IsLoaded = true;
					settings.LoadData();
				}

				// Runs on every appearance, unlike the guarded LoadData above.
				settings.AlwaysLoadData();
			}
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the back press as handled, so the hardware back button does not
			// leave this page.
			return true;
		}
	}
}
