/*
 * Builds the application object by loading the XAML resources, registering the code-built page and
 * list templates under their resource keys, registering the navigation service, clearing expired
 * cache entries and starting a session on a splash page. The constructor's steps run in a fixed
 * order because later steps read resources or services that earlier steps set up. OnStart then
 * starts App Center analytics and crash reporting and fixes the thread culture to en-US.
 */
using Daltelor.APSMobile.Portable.Views;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Helpers.Models;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Services;
using MonkeyCache.FileStore;
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Daltelor.APSMobile.Portable
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            // Reading this static member makes the runtime initialize TelerikFont before the XAML
            // below is loaded; the value itself is not read again.
            var s = TelerikFont.UseEmbeddedFontProperty;

            InitializeComponent();
            InitializeTemplates();
            InitializeDependencies();
            InitializeRootPage();

            // This needs the registration made in InitializeDependencies, so it must stay after
            // that call.
            DependencyService
                .Get<INavigationService>()
                .SetAssemblyNameForView(Assembly.GetExecutingAssembly().GetName().Name);
        }

        /// <summary>
        /// The page and list templates are built in code (the App.*Template.cs files); each is registered
        /// under the key the pages name, before any page is created.
        /// </summary>
        void InitializeTemplates()
        {
            Resources["FrontPageTemplate"] = new ControlTemplate(new FrontPageTemplateLoader().LoadDataTemplate);
            Resources["ContentPageTemplate"] = new ControlTemplate(new PageHeaderTemplateLoader().LoadDataTemplate);
            Resources["BigSubTitleOnlyPageTemplate"] = new ControlTemplate(LoadPageTemplateContent);
            Resources["BigSubTitlePageTemplate"] = new ControlTemplate(new BigSubTitlePageTemplateLoader().LoadDataTemplate);
            Resources["SearchContentPageTemplate"] = new ControlTemplate(new HeaderTemplateLoader().LoadDataTemplate);
            Resources["SidePopUpBigSubtitleContentPageTemplate"] = new ControlTemplate(LoadSidePopUpBigSubtitleTemplate);
            // These keys are aliases for templates that InitializeComponent must already have
            // loaded, so this method has to run after it.
            Resources["SidePopUpContentPageTemplate"] = Resources["DefaultPageLayoutTemplate"];
            Resources["SubTabViewHeaderTemplate"] = Resources["BasicHeaderTemplate"];
            Resources["TabViewHeaderTemplate"] = TabHeaderTemplate;
            Resources["ListViewGroupHeaderForDateTemplate"] = new DataTemplate(LoadGroupHeaderForDateTemplate);
            // Its converter shows a header that is not a date as it is.
            Resources["ListViewGroupHeaderTemplate"] = Resources["ListViewGroupHeaderForDateTemplate"];
        }

        void InitializeDependencies()
        {
            DependencyService.Register<INavigationService, NavigationService>();
        }
        void InitializeRootPage()
        {
            // MonkeyCache needs its application id before Barrel.Current is first used, so this
            // line comes before EmptyExpired.
            Barrel.ApplicationId = "com.galrelio.autopowersuite";

            Barrel.Current.EmptyExpired();

            AppHelper.CurrentApp = new AppSession();
            AppHelper.CurrentApp.NewServer(new SplashPage(), new ServerInfo(), "");
        }

        protected override void OnStart()
        {
            AppCenter.Start("android={ANDROID_APP_SECRET};ios={IOS_APP_SECRET}", typeof(Analytics), typeof(Crashes));

            // User overrides are off, so formatting on this thread ignores device settings and 1.5
            // formats as 1.5, not 1,5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US", false);
        }
        protected override void OnSleep()
        {
        }
        protected override void OnResume()
        {
        }
    }
}
