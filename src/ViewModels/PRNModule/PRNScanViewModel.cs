/*
 * Runs a purchase-return scan screen, where a vendor must be chosen before scanning. Each code set
 * on ScanedText goes to AssignScannedItemToList, which either raises a listed non-batch line by
 * one or fetches a new line. Batch lines are edited on the details page, which sends the line back
 * on "PRNModelData"; the subscription here then replaces or inserts its row at the top. Listed
 * recomputes totals and count, and enables the vendor button only while the list is empty.
 * PostCommand validates the invoice, lines and vendor, then posts the whole list, or offers
 * LocalDBSave when there is no connection.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.SimpleAudioPlayer;
using Rg.Plugins.Popup.Services;
using TalriTra.DB;
using TalriTra.Models.LPOModel;
using TalriTra.Models.PRNModel;
using TalriTra.Pages;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.LPOModule;
using TalriTra.Views.LPOModule;
using TalriTra.Views.PRNModule;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TalriTra.ViewModels.PRNModule
{
    /// <summary>
    /// A purchase return: the vendor, its invoice, the lines scanned (each with reason and batch), the post
    /// and the offline save. The twin of LPOScanViewModel.
    /// </summary>
    public class PRNScanViewModel : ViewModelBase
    {
        private string scanedText;
        public string ScanedText
        {
            get { return scanedText; }
            set
            {
                // Setting a code starts its lookup.
                if (value != null)
                {
                    // The lookup starts before the field is stored, and being async void it runs
                    // on after the setter returns; a null value changes nothing.
                    AssignScannedItemToList(value);
                    scanedText = value;
                    OnPropertyChanged(nameof(ScanedText));
                }
            }
        }

        private bool _runSpinner;
        public bool RunSpinner
        {
            get { return _runSpinner; }
            set { _runSpinner = value; OnPropertyChanged(nameof(RunSpinner)); }
        }

        private string _Vendor;
        public string Vendor
        {
            get { return _Vendor; }
            set { _Vendor = value; OnPropertyChanged(nameof(Vendor)); }
        }

        private bool _VendorButtonEnable;
        public bool VendorButtonEnable
        {
            get { return _VendorButtonEnable; }
            set { _VendorButtonEnable = value; OnPropertyChanged(nameof(VendorButtonEnable)); }
        }

        private ObservableCollection<PRNSkucodelist> _PRNScanData;
        public ObservableCollection<PRNSkucodelist> PRNScanData
        {
            get { return _PRNScanData; }
            set
            {
                // A null assignment is ignored, so PRNScanData is never null after the constructor
                // sets it.
                if (value != null)
                {
                    _PRNScanData = value;
                    OnPropertyChanged(nameof(PRNScanData));
                }
            }
        }

        private int _ItemCount;
        public int ItemCount
        {
            get { return _ItemCount; }
            set { _ItemCount = value; OnPropertyChanged(nameof(ItemCount)); }
        }

        private bool isPostButtonEnableDisable;
        public bool IsPostButtonEnableDisable
        {
            get { return isPostButtonEnableDisable; }
            set { isPostButtonEnableDisable = value; OnPropertyChanged(nameof(IsPostButtonEnableDisable)); }
        }

        private string _InvoiceNo;
        public string InvoiceNo
        {
            get { return _InvoiceNo; }
            set { _InvoiceNo = value; OnPropertyChanged(nameof(InvoiceNo)); }
        }

        private DateTime _InvoiceDate;
        public DateTime InvoiceDate
        {
            get { return _InvoiceDate; }
            set { _InvoiceDate = value; OnPropertyChanged(nameof(InvoiceDate)); }
        }

        private string _TotalQTY;
        public string TotalQTY
        {
            get { return _TotalQTY; }
            set { _TotalQTY = value; OnPropertyChanged(nameof(TotalQTY)); }
        }

        private string _TotalIncl;
        public string TotalIncl
        {
            get { return _TotalIncl; }
            set { _TotalIncl = value; OnPropertyChanged(nameof(TotalIncl)); }
        }

        public Command BackCommand { get; set; }
        public Command PostCommand { get; set; }
        public Command VendorLoadCommand { get; set; }
        public Command DetailsCommand { get; set; }

        private Popup_ViewModel pv = new Popup_ViewModel();

        public PRNScanViewModel()
        {
            IsPostButtonEnableDisable = true;
            VendorButtonEnable = true;
            PRNScanData = new ObservableCollection<PRNSkucodelist>();
            InvoiceDate = DateTime.Today;
            ItemCount = 0;
            // With the list still empty this shows "T.QTY- 0.00" and "Total- 0.00".
            Totals();

            BackCommand = new Command(async () =>
            {
                // Post stays disabled while the confirmation is open. With an empty list there is
                // no popup, and the page closes directly.
                IsPostButtonEnableDisable = false;
                bool leave = true;
                if (PRNScanData.Count > 0)
                    leave = await new Popup_View(pv.ClearMethod("Info", "This will clear your Purchase Return Items,Are you sure?", "Ok", "Return")).Show();
                IsPostButtonEnableDisable = true;
                if (leave)
                    await Application.Current.MainPage.Navigation.PopModalAsync(true);
            });

            // The line edited on the details page comes back: it replaces its row (the same line, or the
            // line of the same item and batch) at the top of the list, or is added there.
            MessagingCenter.Subscribe<string, PRNSkucodelist>("TalriTra", "PRNModelData", (sender, arg) =>
            {
                try
                {
                    // Contains finds the same object, such as a new batch line edited in place.
                    // Otherwise the match is by SKU and batch, ignoring case, with a null batch
                    // equal to "". A copy given batch B2 while the list only holds that SKU with
                    // B1 finds no row, so it is added as a second line.
                    var row = PRNScanData.Contains(arg) ? arg : PRNScanData.FirstOrDefault(a => a.SkuCode.ToLower() == arg.SkuCode.ToLower() && (a.BatchNo ?? "").ToLower() == (arg.BatchNo ?? "").ToLower());
                    if (row != null)
                        PRNScanData.Remove(row);
                    // Whether replaced or new, the line ends up first in the list.
                    PRNScanData.Insert(0, arg);
                    Listed();
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    // Sent after every returned line, even when the update throws.
                    MessagingCenter.Send<string, bool>("TalriTra", "PRNSCanText", false);
                }
            });

            VendorLoadCommand = new Command(async () =>
            {
                await PopupNavigation.Instance.PushAsync(new VendorPopPage(new VendorViewModel()), true);
            });

            // The bill summary is LPO's, on the return lines.
            DetailsCommand = new Command(async () =>
            {
                try
                {
                    // Maps each return line onto the LPO line type so the LPO summary can be
                    // reused; only these seven fields are carried, and the rest keep their
                    // defaults.
                    var lines = new ObservableCollection<LPOSkucodelist>(PRNScanData.Select(a => new LPOSkucodelist
                    {
                        ACP = a.ACP, CostPrice = a.CostPrice, QTY = a.QTY, DiscPerc = a.DiscPerc, DiscPerPC = a.DiscPerPC, TaxPerc = a.TaxPerc, CessPerc = a.CessPerc
                    }));
                    await PopupNavigation.Instance.PushAsync(new LPOButtonDetailsPopPage(new LPOButtonPriceViewModel(lines)), true);
                }
                catch (Exception ex)
                {
                }
            });

            PostCommand = new Command(async () =>
            {
                try
                {
                    // The button is disabled and the spinner shown before validation; the finally
                    // below restores both on every exit, including validation returns.
                    IsPostButtonEnableDisable = false;
                    RunSpinner = true;
                    if (string.IsNullOrEmpty(InvoiceNo))
                    {
                        pv.PopupAlertMethod("Info", "Invoice Number Required", "Return");
                        return;
                    }
                    if (PRNScanData.Count == 0)
                    {
                        pv.PopupAlertMethod("Info", "Data not available,Please scan atleast one item", "OK");
                        return;
                    }
                    if (string.IsNullOrEmpty(Vendor))
                    {
                        pv.PopupAlertMethod("Info", "Please select Vendor Name", "Return");
                        return;
                    }
                    // Offline goes to LocalDBSave, which is not awaited. A connection that is up
                    // but cannot reach the remote host only alerts.
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        LocalDBSave();
                        return;
                    }
                    if (!await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        return;
                    }
                    TenantAPIURLInfo tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                    // The whole scanned list is sent as JsonData, together with the header fields.
                    PRNModel prn = new PRNModel()
                    {
                        LocCode = tenant.LocCode,
                        InvoiceNo = InvoiceNo,
                        UserId = LordaliaLocalDB.UserId,
                        Vendor = Vendor,
                        InvoiceDate = InvoiceDate.ToString("dd/MMM/yyy"),
                        JsonData = PRNScanData
                    };
                    var contentPost = new StringContent(JsonConvert.SerializeObject(prn), System.Text.Encoding.UTF8, "application/json");
                    string uri = tenant.TenantAPIUrl + "/api/PRN/PRNPostData?zumo-api-version=2.0.0";
                    var httpClient = new HttpClient() { Timeout = TimeSpan.FromMinutes(20) };
                    var response = await httpClient.PostAsync(new Uri(uri), contentPost);
                    // A non-success status shows nothing; the list stays and the finally
                    // re-enables posting.
                    if (response.IsSuccessStatusCode)
                    {
                        // The body is a JSON string, and success is recognised only by it
                        // containing "successfully" in any case. Any other text is shown as a
                        // failure, and the list is kept for another try.
                        var result = JsonConvert.DeserializeObject<string>(response.Content.ReadAsStringAsync().Result);
                        if (result.ToLower().Contains("successfully"))
                        {
                            await Application.Current.MainPage.DisplayAlert("Success", result.ToUpper(), "Return");
                            RunSpinner = false;
                            // The list is cleared before the spoken result and the print, and the
                            // page then closes.
                            PRNScanData.Clear();
                            await TextToSpeech.SpeakAsync(result, new CancellationToken());
                            LordaliaTransactionPrints.PrintTransaction("PRN", tenant.LocCode, result);
                            await Application.Current.MainPage.Navigation.PopModalAsync(true);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Fail", result.ToUpper(), "Return");
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    IsPostButtonEnableDisable = true;
                    RunSpinner = false;
                }
            });
        }

        private Stream GetStreamFromFile(string filename)
        {
            // Reads an embedded resource from the app assembly under the "TalriTra.Helpers."
            // prefix, so "avand.mp3" becomes "TalriTra.Helpers.avand.mp3".
            return typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("TalriTra.Helpers." + filename);
        }

        /// <summary>
        /// Totals of the list: "T.QTY- Σqty" and "Total- Σ(cost × qty)".
        /// </summary>
        private void Totals()
        {
            // For lines of qty 2 at cost 10.50 and qty 1 at cost 4, this gives "T.QTY- 3.00" and
            // "Total- 25.00".
            TotalQTY = "T.QTY- " + PRNScanData.Sum(a => a.QTY).ToString("0.00");
            TotalIncl = "Total- " + PRNScanData.Sum(a => a.CostPrice * a.QTY).ToString("0.00");
        }

        /// <summary>
        /// After a line is added or changed: the totals, the line count, the vendor locked, a beep.
        /// </summary>
        private void Listed()
        {
            Totals();
            ItemCount = PRNScanData.Count;
            // Once any line exists the vendor cannot be changed, since lookups were made with that
            // vendor's code.
            VendorButtonEnable = PRNScanData.Count == 0;
            var player = CrossSimpleAudioPlayer.Current;
            player.Load(GetStreamFromFile("avand.mp3"));
            player.Play();
        }

        /// <summary>
        /// Adds one scanned code (SKU or EAN) of the vendor: a listed item goes up by one (a batch item
        /// opens the details for another batch), a new one is looked up with its stock on hand.
        /// </summary>
        public async void AssignScannedItemToList(string strScannedItem)
        {
            try
            {
                // The lookup URL needs the vendor code, so scans are refused until one is chosen.
                if (string.IsNullOrEmpty(Vendor))
                {
                    await Application.Current.MainPage.DisplayAlert("Info", "Please Select Vendor Name", "Return");
                    return;
                }
                // Matches on SKU or EAN, ignoring case, with a null EAN compared as "".
                var listed = PRNScanData.FirstOrDefault(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || (a.EanCode ?? "").ToLower() == strScannedItem.ToLower());
                if (listed != null)
                {
                    if (listed.BatchFlag)
                    {
                        // The JSON round trip makes an independent copy, so the listed row stays
                        // as it is while the details page edits the copy. Batch fields are cleared
                        // so another batch is chosen, and QTY starts at 1.
                        var copy = JsonConvert.DeserializeObject<PRNSkucodelist>(JsonConvert.SerializeObject(listed));
                        copy.QTY = 1;
                        copy.BatchNo = null;
                        copy.BatchQTY = 0;
                        copy.Expirydate = null;
                        await Application.Current.MainPage.Navigation.PushModalAsync(new PRNDetailsPage(new PRNDetailsViewModel(copy)));
                        return;
                    }
                    // A non-batch item grows by one and moves to the top: QTY 2 becomes 3.
                    listed.QTY = listed.QTY + 1;
                    PRNScanData.Remove(listed);
                    PRNScanData.Insert(0, listed);
                    Listed();
                    return;
                }
                // Network checks apply only to new codes; listed non-batch items can be raised
                // while offline.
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
                var httpClient = new HttpClient() { Timeout = TimeSpan.FromMinutes(20) };
                TenantAPIURLInfo tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                // The item is looked up by location, the scanned text as SKU or EAN, and the
                // vendor.
                string url = tenant.TenantAPIUrl + "/api/PRN/PRNSkudetailsGet?zumo-api-version=2.0.0&LocCode=" + tenant.LocCode + "&Parameter=" + strScannedItem + "&VendorCode=" + Vendor;
                var response = await httpClient.GetAsync(new Uri(url));
                if (response.IsSuccessStatusCode)
                {
                    string result = JsonConvert.DeserializeObject<string>(response.Content.ReadAsStringAsync().Result);
                    // The body decodes to the text of a JSON array; "[]" means the vendor has no
                    // such item.
                    if (result == "[]")
                    {
                        pv.PopupAlertMethod("Alert", "Data is not available for this Vendor", "Ok");
                        return;
                    }
                    // Only the first returned line is used, and it starts at one piece.
                    PRNSkucodelist line = JsonConvert.DeserializeObject<ObservableCollection<PRNSkucodelist>>(result).First();
                    line.QTY = 1;
                    // The line is listed before the details open, so the details page edits this
                    // very row; Back leaves it listed with QTY 1 and no batch.
                    PRNScanData.Insert(0, line);
                    Listed();
                    // A batch item needs its batch: the details open on the new line.
                    if (line.BatchFlag)
                        await Application.Current.MainPage.Navigation.PushModalAsync(new PRNDetailsPage(new PRNDetailsViewModel(line)));
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                RunSpinner = false;
                // Sent on every path, including the vendor and network early returns.
                MessagingCenter.Send<string, bool>("TalriTra", "PRNSCanText", false);
            }
        }

        /// <summary>
        /// Offers to keep the lines on the phone when there is no connection; the next open brings them back.
        /// </summary>
        public async void LocalDBSave()
        {
            // Resets the button and spinner that PostCommand set, since the popup below waits for
            // the user.
            RunSpinner = false;
            IsPostButtonEnableDisable = true;
            // Return keeps the list and page as they are.
            var result = await new Popup_View(pv.ClearMethod("Alert", "Internet is not available, Do you want to save in Local", "Ok", "Return")).Show();
            if (!result)
                return;
            try
            {
                var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                // Each line becomes a row with the tenant's location code; the vendor, invoice
                // number and invoice date are not among the copied values.
                var lines = new ObservableCollection<PRNSqlModel>(PRNScanData.Select(item => new PRNSqlModel
                {
                    LocCode = tenant.LocCode,
                    Qoh = item.Qoh,
                    CGSTPerc = item.CGSTPerc,
                    SGSTPerc = item.SGSTPerc,
                    CessPerc = item.CessPerc,
                    IGSTPerc = item.IGSTPerc,
                    SkuLongName = item.SkuLongName,
                    SkuCode = item.SkuCode,
                    AllowDecimal = item.AllowDecimal,
                    ACP = item.ACP,
                    CostPrice = item.CostPrice,
                    MRP = item.MRP,
                    SalePrice = item.SalePrice,
                    taxcode = item.taxcode,
                    EanCode = item.EanCode,
                    HSNCode = item.HSNCode,
                    TaxPerc = item.TaxPerc,
                    BatchFlag = item.BatchFlag,
                    QTY = item.QTY,
                    DiscPerc = item.DiscPerc,
                    DiscPerPC = item.DiscPerPC,
                    BatchNo = item.BatchNo,
                    Expirydate = item.Expirydate,
                    BatchQTY = item.BatchQTY,
                    Type = item.Type,
                    NoOfDays = item.NoOfDays,
                    ReasonCode = item.ReasonCode,
                    ReasonDesc = item.ReasonDesc
                }));
                LordaliaLocalDB.Instance.InsertPRNData(lines);
                // The list is cleared and the page closed only after the insert; if the insert
                // throws, both stay.
                PRNScanData.Clear();
                await Application.Current.MainPage.Navigation.PopModalAsync(true);
            }
            catch (Exception)
            {
                RunSpinner = false;
            }
        }
    }
}
