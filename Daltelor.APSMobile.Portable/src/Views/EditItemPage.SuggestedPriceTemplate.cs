/*
 * Builds the row template for the suggested-price list on this popup in code rather than XAML.
 * Each row shows a description and a unit price with two decimals, and tapping a row passes that
 * row's item to a command on the list's binding context. The constructor loads the XAML first and
 * then assigns the template.
 */
using Rg.Plugins.Popup.Pages;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditItemPage : PopupPage
    {
        #region Local Variables / Properties

        #endregion

        #region Constructor   
        public EditItemPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the template is set on
            // lstSuggestedPrice, which the XAML creates.
            VariableDataTemplate();
        }

        #endregion

        #region Methods

        #region GenerateItemTemplate

        private void VariableDataTemplate()
        {
            // The factory runs once for each row the list creates, so every row gets its own
            // layout, labels and tap recognizer.
            lstSuggestedPrice.ItemTemplate = new DataTemplate(() =>
            {
                var dataTemplateCellDetails = new StackLayout
                {
                    Style = Application.Current.Resources["ListViewItemLayoutStyle"] as Style
                };

                var tapGestureRecognizer = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // The source is the list, not the row, so the path reaches the page's view model
                // through the list's BindingContext; a row's own context is its item.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding(
                        path: "BindingContext.SelectSuggestedPriceCommand",
                        source: lstSuggestedPrice));
                // "." binds the whole row item as the command parameter.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                dataTemplateCellDetails.GestureRecognizers.Add(tapGestureRecognizer);

                var dataTemplateCellDataLayout =
                    new StackLayout {Style = Application.Current.Resources["FormGroupLayoutStyle"] as Style};
                var labelVarDescrip = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                labelVarDescrip.SetBinding(Label.TextProperty, "varDesc");


                labelVarDescrip.Style = Application.Current.Resources["FormLabelStyle"] as Style;
                dataTemplateCellDataLayout.Children.Add(labelVarDescrip);

                var labelUnitPrice = new Label {HorizontalOptions = LayoutOptions.End};


                // The "{0:N2}" format shows 1234.5 as "1,234.50" where the culture uses comma
                // grouping.
                labelUnitPrice.SetBinding(Label.TextProperty, "decUnitPrice", BindingMode.Default, null, "{0:N2}");
                labelUnitPrice.Style = Application.Current.Resources["FormValueLabelStyle"] as Style;
                dataTemplateCellDataLayout.Children.Add(labelUnitPrice);

                dataTemplateCellDetails.Children.Add(dataTemplateCellDataLayout);

                // The row layout is wrapped in a ListViewTemplateCell, the cell the Telerik list
                // renders.
                var listItemCell = new ListViewTemplateCell();

                listItemCell.View = dataTemplateCellDetails;
                return listItemCell;
            });
        }

        #endregion

        #endregion
    }
}
