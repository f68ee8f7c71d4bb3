/*
 * Xamarin.Forms content view whose layout comes from its paired XAML; the code adds no behavior
 * beyond loading that markup.
 */
using Daltelor.APSMobile.Portable.Models;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Services;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SettingsContentView : ContentView
    {
        public SettingsContentView()
        {
            // Loads the XAML-defined controls, so it must run before any named element is touched.
            InitializeComponent();
        }
    }
}
