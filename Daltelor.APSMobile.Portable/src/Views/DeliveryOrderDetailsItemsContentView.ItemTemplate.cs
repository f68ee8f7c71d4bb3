/*
 * Builds, in code, the row cell a Telerik list view uses for each order line item. The left column
 * shows the item code, description, model and brand. The right column holds a tappable quantity
 * and unit price badge above a block of discounts and nett amount. Styles are looked up by key
 * through FindStyle. Row labels bind to the row's own item, while the second column width and the
 * edit command bind through the BindingContext of lvItem.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
	public partial class DeliveryOrderDetailsItemsContentView : ContentView
	{
		/// <summary>
		/// Checks this view's Resources before the application's, so a local entry overrides an
		/// application-wide one with the same key. Returns null when neither dictionary has the key
		/// or the stored value is not a Style.
		/// </summary>
		private Style FindStyle (string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue (key, out value))
				return value as Style;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
				return value as Style;
			return null;
		}

		/// <summary>
		/// Each call builds a new, separate view tree, and the row data arrives only through the
		/// bindings set up here.
		/// </summary>
		private ListViewTemplateCell CreateItemTemplateCell ()
		{
			var itemLayout = new StackLayout { Style = FindStyle ("ListViewItemLayoutStyle") };

			// Four auto-height rows hold code, description, model and brand on the left, and the
			// star column takes whatever width the bound second column leaves.
			var itemGrid = new Grid { RowSpacing = 2d, ColumnSpacing = 5d };
			itemGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			itemGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			itemGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			itemGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			itemGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
			var secondColumn = new ColumnDefinition ();
			// The width comes from ListView2ndColumnWidth on lvItem's BindingContext rather than
			// the row item, so every cell built here reads the same shared value.
			secondColumn.SetBinding (ColumnDefinition.WidthProperty, new Binding ("BindingContext.ListView2ndColumnWidth", source: lvItem));
			itemGrid.ColumnDefinitions.Add (secondColumn);

			var itemCodeLabel = new Label {
				LineBreakMode = LineBreakMode.TailTruncation,
				Style = FindStyle ("DefaultBoldTextLabelStyle"),
				FontSize = 16d,
				VerticalTextAlignment = TextAlignment.Center
			};
			itemCodeLabel.SetBinding (Label.TextProperty, "charItemCode");
			itemGrid.Children.Add (itemCodeLabel, 0, 0);

			var descriptionLabel = new Label ();
			// The format adds a prefix, so a varDesc of "Widget" shows as "D: Widget"; model and
			// brand below follow the same pattern with "M:" and "B:".
			descriptionLabel.SetBinding (Label.TextProperty, "varDesc", stringFormat: "D: {0}");
			descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
			descriptionLabel.Style = FindStyle ("DefaultSubTextLabelStyle");
			itemGrid.Children.Add (descriptionLabel, 0, 1);

			var modelLabel = new Label ();
			modelLabel.SetBinding (Label.TextProperty, "varModel", stringFormat: "M: {0}");
			modelLabel.LineBreakMode = LineBreakMode.TailTruncation;
			modelLabel.Style = FindStyle ("DefaultSubTextLabelStyle");
			itemGrid.Children.Add (modelLabel, 0, 2);

			var brandLabel = new Label ();
			brandLabel.SetBinding (Label.TextProperty, "varBrandNm", stringFormat: "B: {0}");
			brandLabel.LineBreakMode = LineBreakMode.TailTruncation;
			brandLabel.Style = FindStyle ("DefaultSubTextLabelStyle");
			itemGrid.Children.Add (brandLabel, 0, 3);

			var priceFrame = new Frame {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness (0d, 0d, 5d, 0d),
				VerticalOptions = LayoutOptions.End,
				CornerRadius = 5f
			};
			var editTap = new TapGestureRecognizer ();
			// The command is resolved on lvItem's BindingContext, and the "." parameter passes the
			// row's own item, so the handler knows which line was tapped anywhere on the price
			// frame.
			editTap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.EditItemCommand", source: lvItem));
			editTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, ".");
			editTap.NumberOfTapsRequired = 1;
			priceFrame.GestureRecognizers.Add (editTap);

			var priceLayout = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (0d)
			};

			var quantityBorder = new RadBorder {
				Style = FindStyle ("CountBadgeStyle"),
				VerticalOptions = LayoutOptions.FillAndExpand,
				CornerRadius = new Thickness (5d),
				WidthRequest = 45d,
				HeightRequest = 30d
			};
			var quantityLabel = new Label { Style = FindStyle ("CountBadgeLabelStyle") };
			// F0 shows no decimals, so a quantity of 12.6 renders as "13". The fallback "0" is
			// shown when the binding cannot be resolved.
			quantityLabel.SetBinding (Label.TextProperty, new Binding ("decOrderQty", stringFormat: "{0:F0}") { FallbackValue = "0" });
			quantityBorder.Content = quantityLabel;
			priceLayout.Children.Add (quantityBorder);

			var unitPriceLabel = new Label ();
			// N2 adds group separators and two decimals, so 1234.5 becomes "1,234.50" in a culture
			// that groups with commas.
			unitPriceLabel.SetBinding (Label.TextProperty, "decUnitPrice", stringFormat: "{0:N2}");
			unitPriceLabel.Style = FindStyle ("UnitPriceStyle");
			priceLayout.Children.Add (unitPriceLabel);

			priceFrame.Content = priceLayout;
			// The price badge sits in the right column, level with the item code.
			itemGrid.Children.Add (priceFrame, 1, 0);

			var discountGrid = new Grid { ColumnSpacing = 0d, RowSpacing = 0d };
			// The span is read when the grid is placed at column 1, row 1, so the block covers
			// rows 1 to 3, beside description, model and brand.
			Grid.SetRowSpan (discountGrid, 3);
			discountGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			discountGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			discountGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			discountGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
			discountGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });

			var discount1Caption = new Label {
				Text = "Disc. 1:  ",
				Style = FindStyle ("DefaultSubTextLabelStyle"),
				HorizontalTextAlignment = TextAlignment.End
			};
			discountGrid.Children.Add (discount1Caption, 0, 0);

			var discount2Caption = new Label {
				Text = "Disc. 2:  ",
				Style = FindStyle ("DefaultSubTextLabelStyle"),
				HorizontalTextAlignment = TextAlignment.End
			};
			discountGrid.Children.Add (discount2Caption, 0, 1);

			var nettCaption = new Label {
				Text = "Nett:  ",
				Style = FindStyle ("DefaultSubTextLabelStyle"),
				HorizontalTextAlignment = TextAlignment.End
			};
			discountGrid.Children.Add (nettCaption, 0, 2);

			var discount1Label = new Label ();
			// For example, a decDiscPercent1 of 5 shows as "5.00%".
			discount1Label.SetBinding (Label.TextProperty, "decDiscPercent1", stringFormat: "{0:N2}%");
			discount1Label.Style = FindStyle ("DefaultSubTextLabelStyle");
			discount1Label.HorizontalTextAlignment = TextAlignment.End;
			discountGrid.Children.Add (discount1Label, 1, 0);

			var discount2Label = new Label ();
			discount2Label.SetBinding (Label.TextProperty, "decDiscPercent2", stringFormat: "{0:N2}%");
			discount2Label.Style = FindStyle ("DefaultSubTextLabelStyle");
			discount2Label.HorizontalTextAlignment = TextAlignment.End;
			discountGrid.Children.Add (discount2Label, 1, 1);

			var nettLabel = new Label ();
			nettLabel.SetBinding (Label.TextProperty, "decAfterDiscAmt", stringFormat: "{0:N2}");
			nettLabel.HorizontalTextAlignment = TextAlignment.End;
			nettLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
			nettLabel.VerticalOptions = LayoutOptions.Center;
			nettLabel.Style = FindStyle ("DefaultSubTextLabelStyle");
			discountGrid.Children.Add (nettLabel, 1, 2);

			itemGrid.Children.Add (discountGrid, 1, 1);
			itemLayout.Children.Add (itemGrid);

			// The outer StackLayout, carrying the list item layout style, becomes the cell's view.
			return new ListViewTemplateCell { View = itemLayout };
		}
	}
}
