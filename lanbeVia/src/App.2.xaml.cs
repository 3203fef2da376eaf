/*
 * Sets up the app when it is constructed. It chooses a culture from the stored language setting,
 * hands the configured server type to the mobile client service, points that service at the
 * matching server name and port, and then shows the main page inside a navigation stack. Culture
 * setup runs first, so pages built later see the chosen culture.
 */
using Xamarin.Forms.Xaml;
using lanbeVia.Common;
using lanbeVia.Settings;
using global::System;
using global::System.Globalization;
using Xamarin.Forms;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Client;
using BRATEDOR.Stockyard.Common.Client.Enum;
using lanbeVia.Controls;

namespace lanbeVia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            this.InitializeComponent();

            // The service property's initializer runs before this constructor body, so the service
            // already exists when it is configured below.
            InitCultureInfo();

            (this.MobileClientService as MobileClientServiceHandler).ServerType = AppSettings.ServerType;

            try
            {
                // Server types without a case here leave the endpoint unchanged. Any exception is
                // swallowed, and startup still goes on to show the page.
                switch (AppSettings.ServerType)
                {
                    case ClientServerType.BELRAVEL:
                        this.MobileClientService.SetEndpointAddress(AppSettings.Belravel_ServerName, AppSettings.Belravel_ServerPort);
                        break;
                    case ClientServerType.PPS1:
                        this.MobileClientService.SetEndpointAddress(AppSettings.Pps1_ServerName, AppSettings.Pps1_ServerPort);
                        break;
                    case ClientServerType.PPS4:
                        this.MobileClientService.SetEndpointAddress(AppSettings.Pps4_ServerName, AppSettings.Pps4_ServerPort);
                        break;
                }
            }
            catch (Exception)
            {

            }

            MainPage = new NavigationPage(new MainPage());
        }
        private void InitCultureInfo()
        {
            // If a culture is found, both current cultures are set and the setting is rewritten in
            // the settings model's own code form. If not, the culture is left unchanged and only
            // the short code of the current language is saved.
            CultureInfo defaultCultureInfo = Settings.SettingsViewModel.GetCultureInfo(AppSettings.Language);

            if (defaultCultureInfo != null)
            {
                CultureInfo.CurrentCulture = defaultCultureInfo;
                CultureInfo.CurrentUICulture = defaultCultureInfo;

                AppSettings.Language = SettingsViewModel.GetLanguageSettingsCode(defaultCultureInfo);
            }
            else
            {
                AppSettings.Language = InternationalTool.GetShortLanguageCode(InternationalTool.GetCurrentLanguage());
            }
        }

        public IMobileClientService MobileClientService { get; } = new MobileClientServiceHandler();

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {

        }
    }
}
