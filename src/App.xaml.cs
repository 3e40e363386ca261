/*
 * Chooses the app's first page at startup from locally stored tenant data. After registering the
 * Syncfusion license and loading the XAML, it initializes the local database and reads the tenant
 * API info. With no record or a blank location code, the tenant registration page opens. Otherwise
 * the stored API URL is copied into the shared DB.Constants.ApplicationURL, and then the login
 * page opens.
 */
using TalriTra.DB;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.Login;
using TalriTra.ViewModels.TenantPage;
using TalriTra.Views.Login;
using TalriTra.Views.TenantRegistration;
using Syncfusion.Licensing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra
{
    public partial class App : Application
    {

        public App()
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            InitializeComponent();

            // The local database is initialized first because the tenant lookup below reads from
            // it.
            LordaliaLocalDB.Instance.InitLocalDB();

            TenantAPIURLInfo tenantAPIURLInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

            if (tenantAPIURLInfo == null || string.IsNullOrWhiteSpace(tenantAPIURLInfo.LocCode))
            {
                MainPage = new TenantRegistrionPage(new TenantRegistraionViewModel());
                //if no tenant details found, show tenantpage...
            }
            else
            {
                // The URL is assigned before the login page and its view model are constructed.
                DB.Constants.ApplicationURL = tenantAPIURLInfo.TenantAPIUrl;

                MainPage = new LoginPage(new LoginViewModel());
            }

        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        /// <summary>
        /// This read-only property holds a fixed base address for images.
        /// </summary>
        public static string BaseImageUrl { get; } = "https://cdn.syncfusion.com/essential-ui-kit-for-xamarin.forms/common/uikitimages/";
    }
}
