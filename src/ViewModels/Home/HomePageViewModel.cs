using System.Threading.Tasks;
using TalriTra.DB;
using TalriTra.ViewModels.ShelfLabel;
using TalriTra.Views.ShelfLabel;
using TalriTra.ViewModels.GRNList;
using TalriTra.ViewModels.POList;
using TalriTra.Views.GRNList;
using TalriTra.Views.POList;
using TalriTra.ViewModels.LPOModule;
using TalriTra.ViewModels.PRNModule;
using TalriTra.Views.LPOModule;
using TalriTra.Views.PRNModule;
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
        /// <summary>
        /// Read once from the static session when Home is built. Nothing raises change
        /// notification, and both stay null if Tenantdata is not set.
        /// </summary>
        public string StoreName { get; set; }
        public string LocName { get; set; }
        public Command ShelfLabelCommand { get; set; }
        public Command POGRNCommand { get; set; }
        public Command StackingCommand { get; set; }
        public Command IndentCommand { get; set; }
        public Command StockTakeCommand { get; set; }
        public Command StockCountCommand { get; set; }
        public Command TransferOutCommand { get; set; }
        public Command TransferInCommand { get; set; }
        public Command LPOCommand { get; set; }
        public Command PRNCommand { get; set; }
        public Command TOWithIndentCommand { get; set; }
        public Command MultiStockTakeCommand { get; set; }

        /// <summary>
        /// Preserve(AllMembers) keeps the linker from stripping these commands, which are reached
        /// only through bindings.
        /// </summary>
        public HomePageViewModel()
        {
            StoreName = LordaliaLocalDB.Tenantdata?.StoreName;
            LocName = LordaliaLocalDB.Tenantdata?.LocName;
            // Every tap builds a new page and view model, so a module starts fresh each time it is
            // opened.
            ShelfLabelCommand = new Command(async () => await Open(new ShelfLabelPage(new ShelfLabelViewModel())));
            POGRNCommand = new Command(async () => await Open(new POListPage(new POListViewModel())));
            StackingCommand = new Command(async () => await Open(new GRNListPage(new GRNListViewModel())));
            IndentCommand = new Command(async () => await Open(new Views.Indent.IndentPage(new Indent.IndentViewModel())));
            // StockTakeCommand opens the StockTakeNew page. StockCountCommand below opens the
            // count sheet, which lives in the Indent namespaces.
            StockTakeCommand = new Command(async () => await Open(new Views.StockTakeNew.StockTakePageNew(new StockTakeNew.StockTakeViewModelNew())));
            StockCountCommand = new Command(async () => await Open(new Views.Indent.StockTakePage(new Indent.StockTakeViewModel())));
            TransferOutCommand = new Command(async () => await Open(new Views.TO.TOPage(new TO.TOViewModel())));
            TransferInCommand = new Command(async () => await Open(new Views.TI.TIPage(new TI.TIViewModel())));
            LPOCommand = new Command(async () => await Open(new LPOScanPage(new LPOScanViewModel())));
            PRNCommand = new Command(async () => await Open(new PRNScanPage(new PRNScanViewModel())));
            TOWithIndentCommand = new Command(async () => await Open(new TOWithIndentPage(new TOWithIndentViewModel())));
            MultiStockTakeCommand = new Command(async () => await Open(new StockTakePageNewMulti(new StockTakeMultiViewModelNew())));
        }

        /// <summary>
        /// Pages open modally over MainPage, so each module leaves by popping its modal page.
        /// </summary>
        private static Task Open(Page page)
        {
            return Application.Current.MainPage.Navigation.PushModalAsync(page);
        }
    }
}
