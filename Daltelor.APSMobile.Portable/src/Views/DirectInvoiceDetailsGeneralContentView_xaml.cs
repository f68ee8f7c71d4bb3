/*
 * Builds a scrolling form of cards for direct invoice general details, bound to a view model
 * mostly through ParentVM.General paths. Local styles are registered before any control asks
 * FindStaticResource for them.
 */
namespace Daltelor.APSMobile.Portable.Views {
    using System.Collections.Generic;
    using Xamarin.Forms;
    
    
    public partial class DirectInvoiceDetailsGeneralContentView : Xamarin.Forms.ContentView {
        
        private Telerik.XamarinForms.Input.RadButton CustomerPickerButton;
        
        private Picker cmbRefCode;
        
        private void InitializeComponent() {
            ResourceDictionary resources = new ResourceDictionary();
            Resources = resources;

            Style formCardViewStyle = new Style(typeof(Daltelor.MCore.Controls.CardView));
            formCardViewStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(14d, 3d, 14d, 3d) });
            resources.Add("FormCardViewStyle", formCardViewStyle);

            Style formCardHeaderLabelStyle = new Style(typeof(Label));
            formCardHeaderLabelStyle.BasedOn = (Style)FindStaticResource("FormLabelStyle");
            formCardHeaderLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 5d, 0d, 0d) });
            resources.Add("FormCardHeaderLabelStyle", formCardHeaderLabelStyle);

            Style formCardEntryStyle = new Style(typeof(Telerik.XamarinForms.Input.RadEntry));
            formCardEntryStyle.BasedOn = (Style)FindStaticResource("EntryStyle");
            formCardEntryStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            formCardEntryStyle.Setters.Add(new Setter { Property = Telerik.XamarinForms.Input.RadEntry.PaddingProperty, Value = new Thickness(0d) });
            formCardEntryStyle.Setters.Add(new Setter { Property = Telerik.XamarinForms.Input.RadEntry.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            formCardEntryStyle.Setters.Add(new Setter { Property = Telerik.XamarinForms.Input.RadEntry.TextColorProperty, Value = FindStaticResource("DefaultTextColor") });
            resources.Add("FormCardEntryStyle", formCardEntryStyle);
            Resources = resources;

            BindingContext = new Daltelor.APSMobile.Portable.ViewModels.DirectInvoiceDetailsGeneralContentViewModel { Title = "General" };

            Grid grid = new Grid();

            ActivityIndicator activityIndicator = new ActivityIndicator();
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("ParentVM.IsPageSearching"));
            activityIndicator.Style = (Style)FindStaticResource("ActivityIndicatorStyle");
            grid.Children.Add(activityIndicator);

            ScrollView scrollView = new ScrollView();
            scrollView.Margin = new Thickness(0d, 0d, 0d, 150d);
            scrollView.HorizontalOptions = LayoutOptions.FillAndExpand;
            scrollView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ParentVM.IsPageSearching", converter: (IValueConverter)FindStaticResource("InvertedBooleanConverter")));
            DataTrigger readOnlyTrigger = new DataTrigger(typeof(ScrollView));
            readOnlyTrigger.Binding = new Binding("ParentVM.IsReadOnly");
            readOnlyTrigger.Value = "True";
            readOnlyTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 80d) });
            scrollView.Triggers.Add(readOnlyTrigger);

            StackLayout outerLayout = new StackLayout();
            outerLayout.Padding = (Thickness)FindStaticResource("SafeAreaPadding");
            outerLayout.SetBinding(VisualElement.IsEnabledProperty, new Binding("ParentVM.IsReadOnly", converter: (IValueConverter)FindStaticResource("InvertedBooleanConverter")));

            StackLayout cardsLayout = new StackLayout();
            cardsLayout.Spacing = 14d;
            cardsLayout.VerticalOptions = LayoutOptions.StartAndExpand;

            // Customer
            Daltelor.MCore.Controls.CardView customerCard = new Daltelor.MCore.Controls.CardView();
            customerCard.Style = (Style)FindStaticResource("FormCardViewStyle");
            StackLayout customerLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0d };
            customerLayout.Children.Add(new Label { Text = "Customer", Style = (Style)FindStaticResource("FormCardHeaderLabelStyle") });
            customerLayout.Children.Add(new Daltelor.MCore.Controls.Separator());
            Telerik.XamarinForms.Input.RadButton customerButton = new Telerik.XamarinForms.Input.RadButton();
            customerButton.StyleId = "CustomerPickerButton";
            CustomerPickerButton = customerButton;
            customerButton.SetValue(Telerik.XamarinForms.Input.RadButton.HorizontalContentAlignmentProperty, TextAlignment.Start);
            customerButton.BackgroundColor = Color.White;
            customerButton.HeightRequest = 30d;
            customerButton.FontFamily = (string)FindStaticResource("RegularFont");
            customerButton.FontSize = 15d;
            customerButton.TextColor = (Color)FindStaticResource("DefaultTextColor");
            customerButton.SetBinding(Button.TextProperty, new Binding("ParentVM.General.varCustShortNm") { FallbackValue = "Pick a Customer" });
            customerButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("ParentVM.IsReadOnly", converter: (IValueConverter)FindStaticResource("InvertedBooleanConverter")));
            customerButton.SetBinding(Button.CommandProperty, new Binding("SearchCustomerCommand"));
            DataTrigger placeholderTrigger = new DataTrigger(typeof(Telerik.XamarinForms.Input.RadButton));
            placeholderTrigger.Binding = new Binding("Text", source: customerButton);
            placeholderTrigger.Value = "Pick a Customer";
            placeholderTrigger.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.LightGray });
            customerButton.Triggers.Add(placeholderTrigger);
            customerLayout.Children.Add(customerButton);
            customerCard.Content = customerLayout;
            cardsLayout.Children.Add(customerCard);

            // Currency code
            Daltelor.MCore.Controls.CardView currencyCard = new Daltelor.MCore.Controls.CardView();
            currencyCard.Style = (Style)FindStaticResource("FormCardViewStyle");
            StackLayout currencyLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0d };
            currencyLayout.Children.Add(new Label { Text = "Currency Code", Style = (Style)FindStaticResource("FormCardHeaderLabelStyle") });
            currencyLayout.Children.Add(new Daltelor.MCore.Controls.Separator());
            Telerik.XamarinForms.Input.RadEntry currencyEntry = new Telerik.XamarinForms.Input.RadEntry();
            currencyEntry.Style = (Style)FindStaticResource("FormCardEntryStyle");
            currencyEntry.IsEnabled = false;
            currencyEntry.SetBinding(Telerik.XamarinForms.Input.RadEntry.TextProperty, new Binding("ParentVM.General.charCurrCode"));
            currencyLayout.Children.Add(currencyEntry);
            currencyCard.Content = currencyLayout;
            cardsLayout.Children.Add(currencyCard);

            // DO date
            Daltelor.MCore.Controls.CardView dateCard = new Daltelor.MCore.Controls.CardView();
            dateCard.Style = (Style)FindStaticResource("FormCardViewStyle");
            StackLayout dateLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0d };
            dateLayout.Children.Add(new Label { Text = "DO Date", Style = (Style)FindStaticResource("FormCardHeaderLabelStyle") });
            dateLayout.Children.Add(new Daltelor.MCore.Controls.Separator());
            DatePicker datePicker = new DatePicker();
            datePicker.Style = (Style)FindStaticResource("DatePickerStyle");
            datePicker.SetBinding(DatePicker.DateProperty, new Binding("ParentVM.General.dtCustDODate"));
            datePicker.HorizontalOptions = LayoutOptions.StartAndExpand;
            datePicker.HeightRequest = 40d;
            datePicker.SetBinding(VisualElement.IsEnabledProperty, new Binding("charDIAllowToChangeDate"));
            dateLayout.Children.Add(datePicker);
            dateCard.Content = dateLayout;
            cardsLayout.Children.Add(dateCard);

            // Order no.
            Daltelor.MCore.Controls.CardView orderCard = new Daltelor.MCore.Controls.CardView();
            orderCard.Style = (Style)FindStaticResource("FormCardViewStyle");
            StackLayout orderLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0d };
            orderLayout.Children.Add(new Label { Text = "Order No.", Style = (Style)FindStaticResource("FormCardHeaderLabelStyle") });
            orderLayout.Children.Add(new Daltelor.MCore.Controls.Separator());
            Telerik.XamarinForms.Input.RadEntry orderEntry = new Telerik.XamarinForms.Input.RadEntry();
            orderEntry.Style = (Style)FindStaticResource("FormCardEntryStyle");
            orderEntry.WatermarkText = "E.g. ABC1234";
            orderEntry.SetBinding(Telerik.XamarinForms.Input.RadEntry.TextProperty, new Binding("ParentVM.General.varCustOrderNo"));
            orderLayout.Children.Add(orderEntry);
            orderCard.Content = orderLayout;
            cardsLayout.Children.Add(orderCard);

            // Ref code
            Daltelor.MCore.Controls.CardView refCodeCard = new Daltelor.MCore.Controls.CardView();
            refCodeCard.Style = (Style)FindStaticResource("FormCardViewStyle");
            StackLayout refCodeLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0d };
            refCodeLayout.Children.Add(new Label { Text = "Ref Code", Style = (Style)FindStaticResource("FormCardHeaderLabelStyle") });
            refCodeLayout.Children.Add(new Daltelor.MCore.Controls.Separator());
            Picker refCodePicker = new Picker();
            refCodePicker.StyleId = "cmbRefCode";
            cmbRefCode = refCodePicker;
            refCodePicker.Title = "Ref Code";
            refCodePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            refCodePicker.Style = (Style)FindStaticResource("PickerStyle");
            refCodePicker.Margin = new Thickness(0d);
            refCodePicker.HeightRequest = 40d;
            refCodePicker.SetBinding(Picker.ItemsSourceProperty, new Binding("RefCodes"));
            refCodePicker.ItemDisplayBinding = new Binding("varDisplayField");
            refCodePicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedRefCode"));
            refCodePicker.SetBinding(VisualElement.IsEnabledProperty, new Binding("ParentVM.IsReadOnly", converter: (IValueConverter)FindStaticResource("InvertedBooleanConverter")));
            refCodeLayout.Children.Add(refCodePicker);
            refCodeCard.Content = refCodeLayout;
            cardsLayout.Children.Add(refCodeCard);

            // Ref no.
            Daltelor.MCore.Controls.CardView refNoCard = new Daltelor.MCore.Controls.CardView();
            refNoCard.Style = (Style)FindStaticResource("FormCardViewStyle");
            StackLayout refNoLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0d };
            refNoLayout.Children.Add(new Label { Text = "Ref No.", Style = (Style)FindStaticResource("FormCardHeaderLabelStyle") });
            refNoLayout.Children.Add(new Daltelor.MCore.Controls.Separator());
            Telerik.XamarinForms.Input.RadEntry refNoEntry = new Telerik.XamarinForms.Input.RadEntry();
            refNoEntry.Style = (Style)FindStaticResource("FormCardEntryStyle");
            refNoEntry.WatermarkText = "E.g. Ref001";
            refNoEntry.SetBinding(Telerik.XamarinForms.Input.RadEntry.TextProperty, new Binding("ParentVM.General.varRefNo"));
            refNoLayout.Children.Add(refNoEntry);
            refNoCard.Content = refNoLayout;
            cardsLayout.Children.Add(refNoCard);

            // Discount
            Daltelor.MCore.Controls.CardView discountCard = new Daltelor.MCore.Controls.CardView();
            discountCard.Style = (Style)FindStaticResource("FormCardViewStyle");
            StackLayout discountLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0d };
            discountLayout.Children.Add(new Label { Text = "Discount", Style = (Style)FindStaticResource("FormCardHeaderLabelStyle") });
            discountLayout.Children.Add(new Daltelor.MCore.Controls.Separator());
            Telerik.XamarinForms.Input.RadEntry discountEntry = new Telerik.XamarinForms.Input.RadEntry();
            discountEntry.Style = (Style)FindStaticResource("FormCardEntryStyle");
            discountEntry.WatermarkText = "E.g. 0.00";
            discountEntry.SetBinding(Telerik.XamarinForms.Input.RadEntry.TextProperty, new Binding("ParentVM.General.decDiscountAmt"));
            discountEntry.SetValue(Telerik.XamarinForms.Input.RadEntry.KeyboardProperty, Keyboard.Numeric);
            discountLayout.Children.Add(discountEntry);
            discountCard.Content = discountLayout;
            cardsLayout.Children.Add(discountCard);

            // Transport
            Daltelor.MCore.Controls.CardView transportCard = new Daltelor.MCore.Controls.CardView();
            transportCard.Style = (Style)FindStaticResource("FormCardViewStyle");
            StackLayout transportLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0d };
            transportLayout.Children.Add(new Label { Text = "Transport", Style = (Style)FindStaticResource("FormCardHeaderLabelStyle") });
            transportLayout.Children.Add(new Daltelor.MCore.Controls.Separator());
            Telerik.XamarinForms.Input.RadEntry transportEntry = new Telerik.XamarinForms.Input.RadEntry();
            transportEntry.Style = (Style)FindStaticResource("FormCardEntryStyle");
            transportEntry.WatermarkText = "E.g. 0.00";
            transportEntry.SetBinding(Telerik.XamarinForms.Input.RadEntry.TextProperty, new Binding("ParentVM.General.decTransportAmt"));
            transportEntry.SetValue(Telerik.XamarinForms.Input.RadEntry.KeyboardProperty, Keyboard.Numeric);
            transportLayout.Children.Add(transportEntry);
            transportCard.Content = transportLayout;
            cardsLayout.Children.Add(transportCard);

            // Other charges
            Daltelor.MCore.Controls.CardView otherChargesCard = new Daltelor.MCore.Controls.CardView();
            otherChargesCard.Style = (Style)FindStaticResource("FormCardViewStyle");
            StackLayout otherChargesLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0d };
            otherChargesLayout.Children.Add(new Label { Text = "Other Charges", Style = (Style)FindStaticResource("FormCardHeaderLabelStyle") });
            otherChargesLayout.Children.Add(new Daltelor.MCore.Controls.Separator());
            Telerik.XamarinForms.Input.RadEntry otherChargesEntry = new Telerik.XamarinForms.Input.RadEntry();
            otherChargesEntry.Style = (Style)FindStaticResource("FormCardEntryStyle");
            otherChargesEntry.WatermarkText = "E.g. 0.00";
            otherChargesEntry.SetBinding(Telerik.XamarinForms.Input.RadEntry.TextProperty, new Binding("ParentVM.General.decOthCharges"));
            otherChargesEntry.SetValue(Telerik.XamarinForms.Input.RadEntry.KeyboardProperty, Keyboard.Numeric);
            otherChargesLayout.Children.Add(otherChargesEntry);
            otherChargesCard.Content = otherChargesLayout;
            cardsLayout.Children.Add(otherChargesCard);

            // Remarks
            Daltelor.MCore.Controls.CardView remarksCard = new Daltelor.MCore.Controls.CardView();
            remarksCard.Style = (Style)FindStaticResource("FormCardViewStyle");
            StackLayout remarksLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0d };
            remarksLayout.Children.Add(new Label { Text = "Remarks", Style = (Style)FindStaticResource("FormCardHeaderLabelStyle") });
            remarksLayout.Children.Add(new Daltelor.MCore.Controls.Separator());
            Telerik.XamarinForms.Input.RadEntry remarksEntry = new Telerik.XamarinForms.Input.RadEntry();
            remarksEntry.Style = (Style)FindStaticResource("FormCardEntryStyle");
            remarksEntry.WatermarkText = "E.g. Any remarks";
            remarksEntry.SetBinding(Telerik.XamarinForms.Input.RadEntry.TextProperty, new Binding("ParentVM.General.varRemarks"));
            remarksLayout.Children.Add(remarksEntry);
            remarksCard.Content = remarksLayout;
            cardsLayout.Children.Add(remarksCard);

            outerLayout.Children.Add(cardsLayout);
            scrollView.Content = outerLayout;
            grid.Children.Add(scrollView);
            Content = grid;
        }

        /// <summary>
        /// Checks this view's resources first, so the local card styles shadow any
        /// application-level entries with the same key.
        /// </summary>
        private object FindStaticResource(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value)) {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            // A missing key aborts InitializeComponent partway, leaving Content unset.
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
