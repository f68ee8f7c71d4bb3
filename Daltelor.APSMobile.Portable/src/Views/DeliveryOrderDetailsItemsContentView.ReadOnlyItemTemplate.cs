/*
 * Builds, in code, the read-only row template for a Telerik list view of delivery order items.
 * Each call returns a template cell whose view is a styled stack layout around a four-row,
 * two-column grid. The left column shows the item's description, model and brand, and a header row
 * spanning both columns shows the item code with an order-quantity badge. The right column holds a
 * nested grid of the two discount percentages and the nett amount. The second column's width comes
 * from the list view's own binding context, so `root` must be non-null when this runs.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	public partial class DeliveryOrderDetailsItemsContentView : ContentView
	{
		private sealed partial class ItemTemplateLoader
		{
			/// <summary>
			/// Builds a new control tree on every call and keeps no state between calls. The
			/// binding paths resolve against the data item of each row.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var cell = new ListViewTemplateCell();

				var itemLayout = new StackLayout();
				// A dynamic resource looks up the style by key and reapplies it if the resource
				// changes later.
				itemLayout.SetDynamicResource(VisualElement.StyleProperty, "ListViewItemLayoutStyle");

				var itemGrid = new Grid
				{
					RowSpacing = 2d,
					ColumnSpacing = 5d
				};
				// The four auto-height rows hold the header, description, model and brand, and
				// each row sizes to its content.
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// The star column takes whatever width the bound second column leaves.
				itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				var secondColumn = new ColumnDefinition();
				// The binding source is the list view itself, so the path reads from its
				// BindingContext rather than from the row item. Every row therefore gets the same
				// width and the amount columns line up.
				secondColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.ListView2ndColumnWidth", source: root.lvItem));
				itemGrid.ColumnDefinitions.Add(secondColumn);

				var headerLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
				Grid.SetRow(headerLayout, 0);
				Grid.SetColumn(headerLayout, 0);
				// Spanning both columns lets the quantity badge sit at the right edge, above the
				// amount block.
				Grid.SetColumnSpan(headerLayout, 2);

				var itemCodeLabel = new Label
				{
					LineBreakMode = LineBreakMode.TailTruncation,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				itemCodeLabel.SetBinding(Label.TextProperty, "charItemCode");
				itemCodeLabel.SetDynamicResource(VisualElement.StyleProperty, "DefaultBoldTextLabelStyle");
				// A locally set FontSize takes precedence over any font size in the style,
				// whatever the order in which they are applied.
				itemCodeLabel.FontSize = 16d;
				headerLayout.Children.Add(itemCodeLabel);

				var orderQtyBorder = new RadBorder
				{
					BorderColor = Color.Gray,
					HorizontalOptions = LayoutOptions.End,
					Padding = new Thickness(3d, 0d, 3d, 0d)
				};
				var orderQtyLabel = new Label();
				// N2 gives two decimals with group separators in the current culture, so 1234.5
				// shows as "OR: 1,234.50" in en-US.
				orderQtyLabel.SetBinding(Label.TextProperty, new Binding("decOrderQty", stringFormat: "OR: {0:N2}"));
				orderQtyLabel.SetDynamicResource(VisualElement.StyleProperty, "ListViewItemLabelRightStyle");
				orderQtyLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				orderQtyBorder.Content = orderQtyLabel;
				headerLayout.Children.Add(orderQtyBorder);
				itemGrid.Children.Add(headerLayout);

				// Tail truncation keeps each text on one line and cuts it with an ellipsis instead
				// of growing the row.
				var descriptionLabel = new Label { LineBreakMode = LineBreakMode.TailTruncation };
				Grid.SetRow(descriptionLabel, 1);
				Grid.SetColumn(descriptionLabel, 0);
				descriptionLabel.SetBinding(Label.TextProperty, new Binding("varDesc", stringFormat: "D: {0}"));
				descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
				itemGrid.Children.Add(descriptionLabel);

				var modelLabel = new Label { LineBreakMode = LineBreakMode.TailTruncation };
				Grid.SetRow(modelLabel, 2);
				Grid.SetColumn(modelLabel, 0);
				modelLabel.SetBinding(Label.TextProperty, new Binding("varModel", stringFormat: "M: {0}"));
				modelLabel.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
				itemGrid.Children.Add(modelLabel);

				var brandLabel = new Label { LineBreakMode = LineBreakMode.TailTruncation };
				Grid.SetRow(brandLabel, 3);
				Grid.SetColumn(brandLabel, 0);
				brandLabel.SetBinding(Label.TextProperty, new Binding("varBrandNm", stringFormat: "B: {0}"));
				brandLabel.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
				itemGrid.Children.Add(brandLabel);

				var amountGrid = new Grid
				{
					ColumnSpacing = 0d,
					RowSpacing = 2d
				};
				Grid.SetRow(amountGrid, 1);
				Grid.SetColumn(amountGrid, 1);
				// The amount grid fills rows 1 to 3 of the right column, beside the description,
				// model and brand.
				Grid.SetRowSpan(amountGrid, 3);
				amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				amountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				// The captions get the star width and the values get only the width they need, so
				// the values stay flush right.
				amountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				// The trailing spaces separate caption from value, because the column spacing is
				// zero.
				var discount1Caption = new Label { Text = "Disc. 1:  " };
				Grid.SetRow(discount1Caption, 0);
				Grid.SetColumn(discount1Caption, 0);
				discount1Caption.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
				discount1Caption.HorizontalTextAlignment = TextAlignment.End;
				amountGrid.Children.Add(discount1Caption);

				var discount2Caption = new Label { Text = "Disc. 2:  " };
				Grid.SetRow(discount2Caption, 1);
				Grid.SetColumn(discount2Caption, 0);
				discount2Caption.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
				discount2Caption.HorizontalTextAlignment = TextAlignment.End;
				amountGrid.Children.Add(discount2Caption);

				var nettCaption = new Label { Text = "Nett:  " };
				Grid.SetRow(nettCaption, 2);
				Grid.SetColumn(nettCaption, 0);
				nettCaption.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
				nettCaption.HorizontalTextAlignment = TextAlignment.End;
				amountGrid.Children.Add(nettCaption);

				var discount1Label = new Label();
				Grid.SetRow(discount1Label, 0);
				Grid.SetColumn(discount1Label, 1);
				// A value of 5 is shown as "5.00%".
				discount1Label.SetBinding(Label.TextProperty, new Binding("decDiscPercent1", stringFormat: "{0:N2}%"));
				discount1Label.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
				discount1Label.HorizontalTextAlignment = TextAlignment.End;
				amountGrid.Children.Add(discount1Label);

				var discount2Label = new Label();
				Grid.SetRow(discount2Label, 1);
				Grid.SetColumn(discount2Label, 1);
				discount2Label.SetBinding(Label.TextProperty, new Binding("decDiscPercent2", stringFormat: "{0:N2}%"));
				discount2Label.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
				discount2Label.HorizontalTextAlignment = TextAlignment.End;
				amountGrid.Children.Add(discount2Label);

				var nettLabel = new Label
				{
					HorizontalTextAlignment = TextAlignment.End,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetRow(nettLabel, 2);
				Grid.SetColumn(nettLabel, 1);
				// The nett amount gets no percent sign, so 950 is shown as "950.00".
				nettLabel.SetBinding(Label.TextProperty, new Binding("decAfterDiscAmt", stringFormat: "{0:N2}"));
				nettLabel.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
				amountGrid.Children.Add(nettLabel);

				itemGrid.Children.Add(amountGrid);
				itemLayout.Children.Add(itemGrid);
				// The finished tree is attached as the cell's view, and the list view applies this
				// cell to each row item.
				cell.View = itemLayout;
				return cell;
			}
		}
	}
}
