using System.Threading.Tasks;
using TalriTra.DB;
using TalriTra.ViewModels.StockTakeMulti;
using TalriTra.ViewModels.TOWithIndent;
using TalriTra.Views.StockTakeMulti;
using TalriTra.Views.TOWithIndent;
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
        public Command TOWithIndentCommand { get; set; }
        public Command MultiStockTakeCommand { get; set; }

        public HomePageViewModel()
        {
            StoreName = LordaliaLocalDB.Tenantdata?.StoreName;
            LocName = LordaliaLocalDB.Tenantdata?.LocName;
            TOWithIndentCommand = new Command(async () => await Open(new TOWithIndentPage(new TOWithIndentViewModel())));
            MultiStockTakeCommand = new Command(async () => await Open(new StockTakePageNewMulti(new StockTakeMultiViewModelNew())));
        }

        private static Task Open(Page page)
        {
            return Application.Current.MainPage.Navigation.PushModalAsync(page);
        }
    }
}
