/*
 * Drives a stacking screen for one GRN. On construction it downloads the GRN's lines from the
 * tenant API. Each scan of a rack and SKU pair counts one unit against the matching line, and the
 * post command sends all lines back. GRNScanLoad fills GRNScanData, AssignScannedItemToList raises
 * a line's UserQty, and PostCommand reads the collection; all three also share RunSpinner and
 * IsPostButtonEnableDisable, which tell the page when work is running. Both network calls first
 * check connectivity and reachability, then read the tenant URL and location code from the local
 * database. POModel and PODetailModel are plain data shapes for purchase-order payloads.
 */
using TalriTra.DB;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using TalriTra.Models.GRNList;
using TalriTra.Models.RackList;
using TalriTra.Pages;
using TalriTra.SqliteModel;
using TalriTra.Views.GRNList;
using TalriTra.Views.POList;
using TalriTra.Views.Stacking;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Xml.Serialization;
using System.IO;
using Newtonsoft.Json;
using System.Text;

namespace TalriTra.ViewModels.Stacking
{
    /// <summary>
    /// Holds the state for one GRN number; the bound page reads its properties and calls
    /// AssignScannedItemToList for each scan.
    /// </summary>
    public class StackingViewModel : ViewModelBase
    {
        bool _textEnabled;
        public bool TextEnabled
        {
            get { return _textEnabled; }
            set { _textEnabled = value; OnPropertyChanged("TextEnabled"); }
        }
        /// <summary>
        /// TextDisabled is the inverse view of the same field as TextEnabled, so setting either one
        /// changes both; this setter raises change notices for both names.
        /// </summary>
        public bool TextDisabled
        {
            get
            {
                return !_textEnabled;
            }
            set
            {
                _textEnabled = !value;
                OnPropertyChanged("TextEnabled");
                OnPropertyChanged("TextDisabled");
            }
        }

        bool _runSpinner;
        public bool RunSpinner
        {
            get
            {
                return _runSpinner;
            }
            set
            {
                _runSpinner = value;
                OnPropertyChanged("RunSpinner");
            }
        }

        /// <summary>
        /// Set false at the start of each command and true again on its exit paths, so the page can
        /// keep the buttons from being pressed twice while a request or navigation runs.
        /// </summary>
        bool isPostButtonEnableDisable;
        public bool IsPostButtonEnableDisable
        {
            get { return isPostButtonEnableDisable; }
            set { isPostButtonEnableDisable = value; OnPropertyChanged("IsPostButtonEnableDisable"); }
        }

        string invoiceNo;
        public string InvoiceNo
        {
            get { return invoiceNo; }
            set { invoiceNo = value; OnPropertyChanged("InvoiceNo"); }
        }

        string scannedText;
        public string ScannedText
        {
            get { return scannedText; }
            // Stores any value with visible characters, and the empty string exactly; null or
            // whitespace-only input such as "   " is dropped and the previous text stays.
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    scannedText = value;
                    OnPropertyChanged("ScannedText");
                }
                else if (value == "")
                {
                    scannedText = value;
                    OnPropertyChanged("ScannedText");
                }
            }
        }

        string grnNo;
        public string GrnNO
        {
            get { return grnNo; }
            set
            {

                grnNo = value;
                OnPropertyChanged("GrnNO");
            }
        }

        int qTY;
        public int Qty
        {
            get { return qTY; }
            set
            {

                qTY = value;
                OnPropertyChanged("Qty");
            }
        }

        int recQty;
        public int RecQty
        {
            get { return recQty; }
            set
            {

                recQty = value;
                OnPropertyChanged("RecQty");
            }
        }

        string incTValue;
        public string IncTValue
        {
            get { return incTValue; }
            set
            {

                incTValue = value;
                OnPropertyChanged("IncTValue");
            }
        }

        string exlTValue;
        public string ExlTValue
        {
            get { return exlTValue; }
            set
            {

                exlTValue = value;
                OnPropertyChanged("ExlTValue");
            }
        }

        /// <summary>
        /// Lines of the GRN: replaced wholesale by GRNScanLoad, updated in place by
        /// AssignScannedItemToList, read by PostCommand and cleared after a successful post.
        /// </summary>
        ObservableCollection<GRNModel> gRNcanData;
        public ObservableCollection<GRNModel> GRNScanData
        {
            get { return gRNcanData; }
            set { gRNcanData = value; OnPropertyChanged("GRNScanData"); }
        }

        public Command BackCommand { get; set; }
        public Command PostCommand { get; set; }

        string _processText;
        public string ProcessText
        {
            get { return _processText; }
            set { _processText = value; OnPropertyChanged("ProcessText"); }
        }

        string rackMapText;
        public string RackMapText
        {
            get { return rackMapText; }
            set { rackMapText = value; OnPropertyChanged("RackMapText"); }
        }

        string skuCodeText;
        public string SkuCodeText
        {
            get { return skuCodeText; }
            set { skuCodeText = value; OnPropertyChanged("SkuCodeText"); }
        }
        /// <summary>
        /// Shared helper that shows the info and error popups in this class.
        /// </summary>
        Popup_ViewModel pv = new Popup_ViewModel();
        public StackingViewModel(string GrnNo)
        {
            RunSpinner = true;
            IsPostButtonEnableDisable = true;
             this.GrnNO = GrnNo;
            // GRNScanLoad is async void, so it runs only until its first incomplete await and then
            // returns here; the empty collection assigned next is what the page shows until the
            // download finishes and replaces it.
            GRNScanLoad();
            GRNScanData = new ObservableCollection<GRNModel>();
            RunSpinner = false;
            // Goes back by pushing a fresh GRN list page modally, with a new list view model.
            BackCommand = new Command(async() => {
                IsPostButtonEnableDisable = false;
                await Application.Current.MainPage.Navigation.PushModalAsync(new GRNListPage(new GRNList.GRNListViewModel()));
                IsPostButtonEnableDisable = true;
            });

            // Posts the whole collection, including lines still at zero, once the user has
            // accepted the warning about those lines.
            PostCommand = new Command(async() =>
            {
                IsPostButtonEnableDisable = false;
                RunSpinner = true;
                if (GRNScanData.Count <= 0)
                {
                    pv.PopupAlertMethod("Info", "Items not available", "OK");
                    IsPostButtonEnableDisable = true;
                    RunSpinner = false;
                    return;
                }
                // Lines the user never counted. With 10 lines of which 3 still have UserQty 0, the
                // prompt reads "Total Line Items Count 10 , Qty having zero count 3", and Cancel
                // stops the post.
                var data = GRNScanData.Where(A => A.UserQty <= 0);
                if (data.Count() > 0)
                {
                     
                    string content = "Total Line Items Count " + GRNScanData.Count().ToString() + " , Qty having zero count " + data.Count().ToString();
                    Popup_View popup_View = new Popup_View(pv.ClearMethod("Info", content, "OK", "Cancel"));
                    bool isgoto =await popup_View.Show();
                    IsPostButtonEnableDisable = true;
                    if (isgoto == true)
                    {
                        IsPostButtonEnableDisable = true;
                    }
                    else
                    {
                        RunSpinner = false;
                        return;
                    }
                }
                ProcessText = "Checking Internet Available Or not";
                // Being connected is not enough: the device must also reach a public host on port
                // 80 within 5000 ms before any request is sent.
                if (CrossConnectivity.Current.IsConnected)
                {
                    ProcessText = "Checking Mobile Data";
                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        RunSpinner = true;
                        IsPostButtonEnableDisable = false;

                        string URI = ""; HttpContent stringContent = null;
                        try
                        {
                            TenantAPIURLInfo LocCode2 = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                            // The body is one JSON object naming the location, the current user
                            // and the GRN, with every line in JsonData.
                            stringContent = new StringContent(JsonConvert.SerializeObject(new GRNStacking { LocCode = LocCode2.LocCode, UserId = LordaliaLocalDB.UserId, GrnNo = GrnNO, JsonData = GRNScanData }), Encoding.UTF8, "application/json"); ;
                            RunSpinner = true;
                            URI = LocCode2.TenantAPIUrl + "/api/StockingAPI?zumo-api-version=2.0.0";
                            // A new client with a 20-minute timeout is made for each post, so a
                            // slow server keeps the spinner running until the response or the
                            // timeout.
                            HttpClient client = new HttpClient { Timeout = TimeSpan.FromMinutes(20) };
                            var response = await client.PostAsync(new Uri(URI), stringContent);
                            if (response.IsSuccessStatusCode)
                            {
                                // The server returns a JSON-encoded string, so the body is
                                // deserialized to a string before it is read.
                                string responseData = JsonConvert.DeserializeObject<string>(response.Content.ReadAsStringAsync().Result);
                                // The server marks failure by putting "Oops" in the message. The
                                // match is case-sensitive, and the shown text is uppercased with
                                // "OOPS" removed, so "Oops stock locked" shows as " STOCK LOCKED".
                                if (responseData.ToString().Contains("Oops"))
                                {
                                    RunSpinner = false;
                                    await Application.Current.MainPage.DisplayAlert("Oops", responseData.ToString().ToUpper().Replace("OOPS", ""), "Return");
                                    IsPostButtonEnableDisable = true;
                                }
                                else
                                {
                                    // On success the message is shown, the lines are cleared, the
                                    // message is spoken aloud and this page is popped from the
                                    // modal stack.
                                    RunSpinner = false;
                                    await Application.Current.MainPage.DisplayAlert("Success", responseData.ToString().ToUpper(), "Return");
                                    GRNScanData.Clear();
                                    await TextToSpeech.SpeakAsync(responseData);
                                    IsPostButtonEnableDisable = true;
                                    await Application.Current.MainPage.Navigation.PopModalAsync(true);
                                }
                            }
                            else
                                pv.PopupAlertMethod("Alert", "Something went Wrong " + response.ReasonPhrase, "Return");
                            RunSpinner = false;
                            IsPostButtonEnableDisable = true;
                        }
                        catch (Exception ex)
                        {
                            // Any exception from building or sending the request is shown, and the
                            // page is given back.
                            RunSpinner = false;
                            IsPostButtonEnableDisable = true;
                            pv.PopupAlertMethod("Alert", "Something went Wrong " + ex.Message, "Return");
                        }
                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity",  "OK");
                        IsPostButtonEnableDisable = true;
                        RunSpinner = false;
                    }
                }
                else
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                    ProcessText = string.Empty;
                    IsPostButtonEnableDisable = true;
                    RunSpinner = false;
                }
            });
        }
        Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;

            // The resource name is "TalriTra.Helpers." followed by the file name. When no resource
            // has that name, GetManifestResourceStream returns null.
            var stream = assembly.GetManifestResourceStream("TalriTra.Helpers." + filename);
            return stream;
        }
        /// <summary>
        /// This runs as async void, so callers cannot await it; an exception is caught here and
        /// only stops the spinner.
        /// </summary>
        public async void GRNScanLoad()
        {
            try
            {
                RunSpinner = true;
                ProcessText = "Checking Internet Available Or not";
                if (CrossConnectivity.Current.IsConnected)
                {
                    ProcessText = "Checking Mobile Data";
                    // Same connectivity and reachability gate as the post, applied before the
                    // download.
                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        RunSpinner = true;
                        var WCFServiceObj = new HttpClient();
                        WCFServiceObj.Timeout = TimeSpan.FromMinutes(20);
                        string URI = string.Empty;
                        TenantAPIURLInfo LocCode2 = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        // The location code and GRN number travel as query parameters, so the
                        // server returns only that GRN's lines.
                        URI = LocCode2.TenantAPIUrl + "/api/StockingAPI/Read_GRNData?zumo-api-version=2.0.0&LocCode="+ LocCode2.LocCode + "&GrnNO="+GrnNO;

                        HttpResponseMessage CallRes = await WCFServiceObj.GetAsync(new Uri(URI));
                        RunSpinner = true;
                        if (CallRes.IsSuccessStatusCode)
                        {
                            string resdata = CallRes.Content.ReadAsStringAsync().Result;
                            // An empty body shows nothing. Otherwise the body is itself a JSON
                            // string whose content is a JSON array, so it is deserialized twice.
                            if (resdata.Length > 0)
                            {
                                string JSONresponseResult = JsonConvert.DeserializeObject<string>(resdata);
                                // The literal "[]" means the GRN has no lines and is reported as
                                // invalid data.
                                if (JSONresponseResult != "[]")
                                {
                                    var datas2 = JsonConvert.DeserializeObject<ObservableCollection<GRNModel>>(JSONresponseResult);

                                    GRNScanData = datas2;
                                    // Numbers the lines from 0 in server order into Sno and resets
                                    // every UserQty to 0, so counting starts from zero on this
                                    // device whatever count the server sent.
                                    int i = 0;
                                    foreach (var lineitem in GRNScanData)
                                    {
                                        lineitem.Sno = i;
                                        lineitem.UserQty = 0;
                                        i += 1;
                                    }
                                    RunSpinner = false;
                                    if (GRNScanData.Count() > 0)
                                    {
                                        // The rack of the first line whose Status is "A", in any
                                        // case, is published through the static
                                        // StackingPage.RackMapCode for the page to use.
                                        var records = GRNScanData.Where(a => a.Status.ToLower() == "A".ToLower());
                                        if (records.Any())
                                        {
                                            StackingPage.RackMapCode = records.FirstOrDefault().RackMap;
                                        }
                              
                                        RunSpinner = false;
                                    }
                                }
                                else
                                {
                                    pv.PopupAlertMethod("Info", "Invalid Data", "Return");
                                }
                                RunSpinner = false;
                            }
                        }
                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    }
                }
                else
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                    ProcessText = string.Empty;
                }
            }
            catch (Exception)
            {
                // A failed or timed-out request gives the page back with the lines it has.
                RunSpinner = false;
            }
        }

        /// <summary>
        /// Counts one unit for the line whose RackMap and SkuCode both equal the scan, ignoring
        /// case; the caller supplies both values.
        /// </summary>
        public async void AssignScannedItemToList(string RackNo, string SkuCode)
        {

            // Any exception, for example from a line or argument whose rack or SKU is null, ends
            // the scan silently with no change shown.
            try
            {
                var mylist = GRNScanData;
                // A line matches when either its rack or its SKU equals the scanned value,
                // compared case-insensitively; the scan counts only when one line has both.
                GRNModel record = GRNScanData.Where(a => a.RackMap.ToLower() == RackNo.ToLower() || a.SkuCode.ToLower() == SkuCode.ToLower()).FirstOrDefault();
                if (record != null)
                {
                    if (GRNScanData.Any(a => a.RackMap.ToLower() == RackNo.ToLower() && a.SkuCode.ToLower() == SkuCode.ToLower()))
                    {
                        TextEnabled = true;
                        GRNModel model = new GRNModel();
                        model.RackMap = RackNo;
                        model.SkuCode = SkuCode;
                        
                        if (GRNScanData.Count() > 0)
                        {
                            var records = GRNScanData.Where(a => a.RackMap.ToLower() == RackNo.ToLower() && a.SkuCode.ToLower() == SkuCode.ToLower());
                            if (records != null)
                            {
                                // A line takes at most Qty units. With Qty 5 and UserQty 4 this
                                // scan makes it 5, and the next scan of the pair shows the
                                // over-quantity alert instead.
                                if (records.FirstOrDefault().Qty > records.FirstOrDefault().UserQty)
                                {
                                    // Writing the same item back at its own index raises a Replace
                                    // change on the ObservableCollection, which makes bound lists
                                    // refresh that row.
                                    int index = GRNScanData.IndexOf(records.FirstOrDefault());
                                    records.FirstOrDefault().UserQty += 1;
                                    GRNScanData[index] = records.FirstOrDefault();

                                }
                                else
                                {
                                    pv.PopupAlertMethod("Alert", "Quantity More than Actual Quantity", "ok");
                                }
                               
                            }
                        
                        }
                        else
                        {
                            pv.PopupAlertMethod("Alert", "Item Not Avialable in the List", "Return");
                        }
                    }

                    else
                    {
                        // Reached when the rack or the SKU matches some line but no line has both.
                        pv.PopupAlertMethod("Alert", "Data is not availabe", "Return");
                    }

                }
            }
            catch (Exception e)
            { }

        }
    }

    /// <summary>
    /// Purchase-order payload: location, invoice, PO number and user, with the detail lines in
    /// JsonData.
    /// </summary>
    public class POModel
    {
        public string LocCode { get; set; }
        public string InvoiceNo { get; set; }
        public string PoNo { get; set; }
        public string UserId { get; set; }
        public ObservableCollection<PODetailModel> JsonData { get; set; }

    }

    /// <summary>
    /// One purchase-order line as exchanged in JSON. By default Json.NET matches property names
    /// case-insensitively when reading, so the mixed casing of names such as skucode and PONO does
    /// not affect deserialization, while writing uses the names as they stand.
    /// </summary>
    public class PODetailModel
    {
        public string skucode { get; set; }
        public string skuLongName { get; set; }
        public string PONO { get; set; }
        public decimal printQty { get; set; }
        public decimal RecQty { get; set; }
        public int MBQ { get; set; }
        public string HGCode { get; set; }
        public string Expirydate { get; set; }
        public decimal CostPrice { get; set; }
        public decimal SalePrice { get; set; }
        public decimal CGSTPer { get; set; }
        public decimal MRP { get; set; }
        public decimal cessperc { get; set; }
        public string LocCode { get; set; }
        public string LocName { get; set; }
        public string EanCode { get; set; }
        public bool BatchFlag { get; set; }
        public string BatchType { get; set; }
        public int MinExpDays { get; set; }
        public int NoOfDays { get; set; }
        public decimal CQOH { get; set; }
        public bool AllowDecimal { get; set; }
        public decimal ACP { get; set; }
        public string HSNCode { get; set; }


    }
}
