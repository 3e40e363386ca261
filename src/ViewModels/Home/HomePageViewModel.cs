using System.Threading.Tasks;
using TalriTra.DB;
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
        public Command TransferOutCommand { get; set; }
        public Command TransferInCommand { get; set; }

        public HomePageViewModel()
        {
            StoreName = LordaliaLocalDB.Tenantdata?.StoreName;
            LocName = LordaliaLocalDB.Tenantdata?.LocName;
            TransferOutCommand = new Command(async () => await Open(new Views.TO.TOPage(new TO.TOViewModel())));
            TransferInCommand = new Command(async () => await Open(new Views.TI.TIPage(new TI.TIViewModel())));
        }

        private static Task Open(Page page)
        {
            return Application.Current.MainPage.Navigation.PushModalAsync(page);
        }
    }
}
