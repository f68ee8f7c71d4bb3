/*
 * Builds in code a date group header: a grey horizontal row holding the group's formatted date and
 * a caret that points down while the bound group's IsExpanded is true. Every style, font, icon and
 * converter is read from the application's Resources, so those keys must exist when this runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Daltelor.MCore.Services;
using Daltelor.MCore.Interfaces;

using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable
{
	public partial class App : Application
	{
		object LoadGroupHeaderForDateTemplate()
		{
			var headerLabel = new Label
			{
				Style = (Style)this.Resources["DefaultTextLabelStyle"],
				VerticalOptions = LayoutOptions.Center
			};
			// Binding to "." passes the whole binding context to the converter, which produces the
			// date text.
			headerLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)this.Resources["GroupHeaderDateDisplayFormatConverter"]));

			//Swap the caret when the group is expanded
			var expandedTrigger = new DataTrigger(typeof(Label))
			{
				Binding = new Binding("IsExpanded"),
				Value = "True"
			};
			// While IsExpanded matches "True", this setter shows the down caret; otherwise the
			// label keeps its right-caret Text.
			expandedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = this.Resources["CaretDownIcon"] });

			var caretLabel = new Label
			{
				Style = (Style)this.Resources["DefaultTextLabelStyle"],
				FontFamily = (string)this.Resources["FAProSolidFont"],
				Text = (string)this.Resources["CaretRightIcon"],
				VerticalOptions = LayoutOptions.Center
			};
			caretLabel.Triggers.Add(expandedTrigger);

			return new StackLayout
			{
				BackgroundColor = Color.FromHex("#E2E4EB"),
				Padding = new Thickness(20, 8, 20, 8),
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					headerLabel,
					caretLabel
				}
			};
		}
	}
}
