using System.Threading.Tasks;
using TalriTra.DB;
using TalriTra.ViewModels.LPOModule;
using TalriTra.ViewModels.PRNModule;
using TalriTra.Views.LPOModule;
using TalriTra.Views.PRNModule;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TalriTra.ViewModels.Home
{
    /// <summary>
    /// The module menu: each command opens its module's page over Home; the modules close
    /// themselves with PopModalAsync.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class HomePageViewModel : ViewModelBase
    {
        public string StoreName { get; set; }
        public string LocName { get; set; }
        public Command LPOCommand { get; set; }
        public Command PRNCommand { get; set; }

        public HomePageViewModel()
        {
            StoreName = LordaliaLocalDB.Tenantdata?.StoreName;
            LocName = LordaliaLocalDB.Tenantdata?.LocName;
            LPOCommand = new Command(async () => await Open(new LPOScanPage(new LPOScanViewModel())));
            PRNCommand = new Command(async () => await Open(new PRNScanPage(new PRNScanViewModel())));
        }

        private static Task Open(Page page)
        {
            return Application.Current.MainPage.Navigation.PushModalAsync(page);
        }
    }
}
