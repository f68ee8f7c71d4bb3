using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Daltelor.APSLicense.APIModels;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Controls;
using Daltelor.MCore.Interfaces;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlFilePath("Views\\Home\\Elements\\DashboardContentView.xaml")]
    public partial class DashboardContentView : ContentView
    {
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private ContentView thisContentView;
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private Grid gridGroup1;

        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(DashboardContentView));
            thisContentView = global::Xamarin.Forms.NameScopeExtensions.FindByName<ContentView>(this, "thisContentView");
            gridGroup1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<Grid>(this, "gridGroup1");
        }

        private static DataTemplate CreateWidgetTemplate()
        {
            return new DataTemplate(() =>
            {
                var widget = new VSWidget();
                widget.SetBinding(VisualElement.BackgroundColorProperty, new Binding("clrColor"));
                widget.SetBinding(VSWidget.RingProgressColorProperty, new Binding("clrLighterColor"));
                widget.SetBinding(VSWidget.TitleProperty, new Binding("varTitle"));
                widget.SetBinding(VSWidget.FirstValueProperty, new Binding("varValue1"));
                widget.SetBinding(VSWidget.FirstValueSubTitleProperty, new Binding("varDesc1"));
                widget.SetBinding(VSWidget.SecondValueProperty, new Binding("varValue2"));
                widget.SetBinding(VSWidget.SecondValueSubTitleProperty, new Binding("varDesc2"));
                widget.SetBinding(VSWidget.ProgressProperty, new Binding("intGaugeDouble"));
                widget.SetBinding(VSWidget.ProgressInPercentProperty, new Binding("intGaugePercent"));
                return widget;
            });
        }
    }
}
