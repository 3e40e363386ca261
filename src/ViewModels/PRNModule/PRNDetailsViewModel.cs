/*
 * Edits one purchase-return line on a modal page. The constructor copies the line's values into
 * bindable properties, and LoadLists then fetches the return reasons and, for a batch item, the
 * batches. DoneCommand writes the edited values back into the same line object only after every
 * check passes, so a failed check leaves the caller's line untouched. The line is sent on
 * "PRNModelData" before the page closes, so the scan list can place it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Plugin.Connectivity;
using TalriTra.DB;
using TalriTra.Models.PRNModel;
using TalriTra.SqliteModel;
using Xamarin.Forms;

namespace TalriTra.ViewModels.PRNModule
{
    /// <summary>
    /// One return line: its reason, batch (from the item's batches at this location), quantity and
    /// discounts. DONE checks them, writes them into the line and sends it back on "PRNModelData".
    /// </summary>
    public class PRNDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// The caller's object, kept by reference. For a newly scanned batch item it is the very
        /// row already in the scan list, so DoneCommand's writes change that row directly.
        /// </summary>
        private readonly PRNSkucodelist line;
        private Popup_ViewModel pv = new Popup_ViewModel();

        /// <summary>
        /// Values fixed at construction and never written back; DoneCommand uses Qoh and BatchFlag
        /// to pick the stock limit for the return quantity.
        /// </summary>
        public string SkuCode { get; }
        public string SkuLongName { get; }
        public string EanCode { get; }
        public decimal Qoh { get; }
        public decimal ACP { get; }
        public decimal CostPrice { get; }
        public bool BatchFlag { get; }

        private decimal _QTY;
        public decimal QTY { get { return _QTY; } set { _QTY = value; OnPropertyChanged("QTY"); } }

        private decimal _DiscPerc;
        public decimal DiscPerc { get { return _DiscPerc; } set { _DiscPerc = value; OnPropertyChanged("DiscPerc"); } }

        private decimal _DiscPerPC;
        public decimal DiscPerPC { get { return _DiscPerPC; } set { _DiscPerPC = value; OnPropertyChanged("DiscPerPC"); } }

        private decimal _DiscItemVal;
        public decimal DiscItemVal { get { return _DiscItemVal; } set { _DiscItemVal = value; OnPropertyChanged("DiscItemVal"); } }

        private decimal _DiscAmtPerPc;
        public decimal DiscAmtPerPc { get { return _DiscAmtPerPc; } set { _DiscAmtPerPc = value; OnPropertyChanged("DiscAmtPerPc"); } }

        private string _ReasonCode;
        public string ReasonCode { get { return _ReasonCode; } set { _ReasonCode = value; OnPropertyChanged("ReasonCode"); } }

        private string _ReasonDesc;
        public string ReasonDesc { get { return _ReasonDesc; } set { _ReasonDesc = value; OnPropertyChanged("ReasonDesc"); } }

        private string _BatchNo;
        public string BatchNo { get { return _BatchNo; } set { _BatchNo = value; OnPropertyChanged("BatchNo"); } }

        private string _Type;
        public string Type { get { return _Type; } set { _Type = value; OnPropertyChanged("Type"); } }

        private decimal _BatchQTY;
        public decimal BatchQTY { get { return _BatchQTY; } set { _BatchQTY = value; OnPropertyChanged("BatchQTY"); } }

        private string _Expirydate;
        public string Expirydate { get { return _Expirydate; } set { _Expirydate = value; OnPropertyChanged("Expirydate"); } }

        private int _NoOfDays;
        public int NoOfDays { get { return _NoOfDays; } set { _NoOfDays = value; OnPropertyChanged("NoOfDays"); } }

        private ObservableCollection<PRNRemarks> _PRNReasons;
        public ObservableCollection<PRNRemarks> PRNReasons { get { return _PRNReasons; } set { _PRNReasons = value; OnPropertyChanged("PRNReasons"); } }

        private ObservableCollection<PRNBatchNo> _PRNBatches;
        public ObservableCollection<PRNBatchNo> PRNBatches { get { return _PRNBatches; } set { _PRNBatches = value; OnPropertyChanged("PRNBatches"); } }

        public Command BackCommand { get; set; }
        public Command DoneCommand { get; set; }

        public PRNDetailsViewModel(PRNSkucodelist prnLine)
        {
            line = prnLine;
            SkuCode = line.SkuCode;
            SkuLongName = line.SkuLongName;
            EanCode = line.EanCode;
            Qoh = line.Qoh;
            ACP = line.ACP;
            CostPrice = line.CostPrice;
            BatchFlag = line.BatchFlag;
            QTY = line.QTY;
            DiscPerc = line.DiscPerc;
            DiscPerPC = line.DiscPerPC;
            DiscItemVal = line.DiscItemVal;
            DiscAmtPerPc = line.DiscAmtPerPc;
            ReasonCode = line.ReasonCode;
            ReasonDesc = line.ReasonDesc;
            BatchNo = line.BatchNo;
            Type = line.Type;
            BatchQTY = line.BatchQTY;
            Expirydate = line.Expirydate;
            NoOfDays = line.NoOfDays;
            PRNReasons = new ObservableCollection<PRNRemarks>();
            PRNBatches = new ObservableCollection<PRNBatchNo>();

            // LoadLists is async void, so the constructor returns before the lists arrive; bound
            // pickers fill in when PRNReasons and PRNBatches are replaced.
            LoadLists();

            // Going back leaves the line as it was.
            BackCommand = new Command(async () => await Application.Current.MainPage.Navigation.PopModalAsync());

            DoneCommand = new Command(async () =>
            {
                // Checks run in this order and stop at the first failure, each with its own alert
                // and nothing written to the line.
                if (string.IsNullOrEmpty(ReasonCode))
                {
                    pv.PopupAlertMethod("Alert", "Please Select Reason", "Ok");
                    return;
                }
                if (QTY <= 0)
                {
                    pv.PopupAlertMethod("Alert", "Quantity should not Less than 1", "Ok");
                    return;
                }
                // Only for items without AllowDecimal: QTY 2.5 truncates to 2, which differs from
                // 2.5, so it is rejected; 3.0 passes.
                if (!line.AllowDecimal && QTY != decimal.Truncate(QTY))
                {
                    pv.PopupAlertMethod("Alert", "Please Provide only numbers", "Ok");
                    return;
                }
                if (BatchFlag && string.IsNullOrWhiteSpace(BatchNo))
                {
                    pv.PopupAlertMethod("Alert", "Please Select BatchNo", "Ok");
                    return;
                }
                // The limit is BatchQTY for a batch item and Qoh otherwise. For example, with Qoh
                // 10 and a chosen batch holding 3, a QTY of 4 is rejected even though Qoh would
                // allow it.
                if (QTY > (BatchFlag ? BatchQTY : Qoh))
                {
                    pv.PopupAlertMethod("Alert", "Return Qty should not be Greater than Stock Qty", "Ok");
                    return;
                }
                if (DiscPerc > 100)
                {
                    pv.PopupAlertMethod("Alert", "Discount Percentage should not be Greater 100", "Ok");
                    return;
                }
                // At most one of the two discount kinds may be non-zero; both at zero passes.
                if (DiscPerc > 0 && DiscPerPC > 0)
                {
                    pv.PopupAlertMethod("Alert", "Discount % and Discount Per PC will not give at a time, Please Check Once", "Ok");
                    return;
                }
                line.QTY = QTY;
                line.DiscPerc = DiscPerc;
                line.DiscPerPC = DiscPerPC;
                line.DiscItemVal = DiscItemVal;
                line.DiscAmtPerPc = DiscAmtPerPc;
                line.ReasonCode = ReasonCode;
                // The description comes from the loaded reason with the matching code; if the list
                // is empty or has no match, the line keeps the description it came with.
                line.ReasonDesc = PRNReasons.Where(r => r.ReasonCode == ReasonCode).Select(r => r.ReasonDesc).FirstOrDefault() ?? ReasonDesc;
                line.BatchNo = BatchNo;
                line.Type = Type;
                line.BatchQTY = BatchQTY;
                line.Expirydate = Expirydate;
                line.NoOfDays = NoOfDays;
                // The object sent is the one passed in, so the subscriber can find it in its list
                // by reference.
                MessagingCenter.Send<string, PRNSkucodelist>("TalriTra", "PRNModelData", line);
                await Application.Current.MainPage.Navigation.PopModalAsync();
            });
        }

        /// <summary>
        /// Loads the return reasons and, for a batch item, its batches with stock at this location.
        /// </summary>
        public async void LoadLists()
        {
            // Any exception leaves the lists as they were (empty from the constructor) and shows
            // nothing.
            try
            {
                // Both network checks return before the spinner starts, so the lists stay empty
                // and the finally only resets an already-off spinner.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                    return;
                }
                if (!await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                {
                    pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    return;
                }
                RunSpinner = true;
                HttpClient httpClient = new HttpClient() { Timeout = TimeSpan.FromMinutes(20) };
                TenantAPIURLInfo tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                string reasons = await httpClient.GetStringAsync(tenant.TenantAPIUrl + "/api/PRN/PRNReasonGet?zumo-api-version=2.0.0");
                // The response body is a JSON string whose text is itself a JSON array, hence two
                // deserializations: first to the text, then to the collection.
                PRNReasons = JsonConvert.DeserializeObject<ObservableCollection<PRNRemarks>>(JsonConvert.DeserializeObject<string>(reasons));
                if (BatchFlag)
                {
                    // Batches are asked for by location and SKU; for a non-batch item this is
                    // skipped and PRNBatches stays empty.
                    string batches = await httpClient.GetStringAsync(tenant.TenantAPIUrl + "/api/PRN/PRNBatchGet?zumo-api-version=2.0.0&LocCode=" + tenant.LocCode + "&Parameter=" + SkuCode);
                    PRNBatches = JsonConvert.DeserializeObject<ObservableCollection<PRNBatchNo>>(JsonConvert.DeserializeObject<string>(batches));
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Turns the spinner off after the fetches, whether they succeed or throw.
                RunSpinner = false;
            }
        }

        private bool _runSpinner;
        public bool RunSpinner { get { return _runSpinner; } set { _runSpinner = value; OnPropertyChanged("RunSpinner"); } }
    }
}
