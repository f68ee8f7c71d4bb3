/*
 * A Xamarin.Forms view that works as a menu: the constructor loads its XAML layout, and each click
 * handler builds a new demo page and pushes it onto the stack behind the view's Navigation
 * property, without awaiting the push.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportsContentView : ContentView
    {
        public ReportsContentView()
        {
            // Loads the XAML layout, which the XamlCompilation attribute compiles at build time;
            // it must run before any named child element is used.
            InitializeComponent();
        }

        void Button_Clicked(object sender, System.EventArgs e)
        {
            // Every click creates a new page instance, so tapping twice pushes two copies onto the
            // stack.
            Navigation.PushAsync(new BasicBindingPage());
        }

        void Button_Clicked_1(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new BindingContextInheritancePage());
        }

        void Button_Clicked_2(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ReverseBindingPage());
        }

        void Button_Clicked_3(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new BindingModesPage());
        }

        void Button_Clicked_4(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ControlsDemoPage());
        }

        void Button_Clicked_5(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new APIDemoPage());
        }

        void Button_Clicked_6(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new PickerDemoPage());
        }

        void Button_Clicked_7(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ListViewLayoutSwitchDemoPage());
        }

        void Button_Clicked_8(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ListViewLayoutSwitchDemoPage());
        }
    }
}
