/*
 * Builds the image list page and sizes each grid cell so the columns exactly fill the main page's
 * width.
 */
using Xamarin.Forms;
using Daltelor.MCore.Controls;

namespace Daltelor.APSMobile.Portable.Views
{
	public partial class StockImagePage : ContentPage
	{
		public StockImagePage()
		{
			InitializeComponent();


			// The cast throws if the list's layout is not a grid layout.
			var itemSpan = ((Telerik.XamarinForms.DataControls.ListView.ListViewGridLayout)lstImages.LayoutDefinition).SpanCount;
			// For example, width 360, spacing 10 and span 3 give (360 − 20) / 3 ≈ 113.3 per item.
			lstImages.LayoutDefinition.ItemLength = (Application.Current.MainPage.Width - (lstImages.LayoutDefinition.HorizontalItemSpacing * (itemSpan - 1))) / itemSpan;
		}

	}
}
