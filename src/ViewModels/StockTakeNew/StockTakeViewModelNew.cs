/*
 * Keeps a stock-take list of scanned items and submits it to the tenant's API. Each value written
 * to ScanedText goes through AssignScannedItemToList. That method matches the code against
 * StockData by SKU or EAN, ignoring case. A match raises the line's quantity and moves it to the
 * top; a miss looks the SKU up on the tenant API. Batch-flagged items open a StockTakeBatch popup,
 * whose choice comes back as a StockModelBatch message handled in the constructor. SubmitCommand
 * posts the whole list as JSON when the device is online and a remote host answers; offline,
 * LocalDBSave offers to store the rows in the local database instead.
 */
using Newtonsoft.Json;
using TalriTra.DB;
using TalriTra.Models.StockTake;
using TalriTra.Pages;
using TalriTra.SqliteModel;
using TalriTra.ViewModels;
using TalriTra.Views.StockTake;
using TalriTra.Views.StockTakeNew;
using Plugin.Connectivity;
using Plugin.SimpleAudioPlayer;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TalriTra.ViewModels.StockTakeNew
{
    /// <summary>
    /// Stops the linker from stripping any member, since the page binds to these properties by
    /// name.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class StockTakeViewModelNew : ViewModelBase
    {
        /// <summary>
        /// Builds the popup content for the confirmation dialogs (ClearMethod) and alert popups
        /// (PopupAlertMethod) used throughout.
        /// </summary>
        Popup_ViewModel pv = new Popup_ViewModel();

        private bool _runSpinner;
        /// <summary>
        /// Busy indicator. It is switched on while a scan or submit is handled and cleared in each
        /// finishing branch or finally block.
        /// </summary>
        public bool RunSpinner
        {
            set
            {
                _runSpinner = value;
                OnPropertyChanged("RunSpinner");
            }
            get
            {
                return _runSpinner;
            }
        }
        private bool _NonSelectedSKUZero;
        /// <summary>
        /// Sent unchanged in the posted StockNewModel payload; nothing in this class sets it.
        /// </summary>
        public bool NonSelectedSKUZero
        {
            set
            {
                _NonSelectedSKUZero = value;
                OnPropertyChanged("NonSelectedSKUZero");
            }
            get
            {
                return _NonSelectedSKUZero;
            }
        }
        private bool isPostButtonEnableDisable;
        /// <summary>
        /// False while a submit or return is in progress, and set back to true whenever control is
        /// handed back to the page.
        /// </summary>
        public bool IsPostButtonEnableDisable
        {
            set { isPostButtonEnableDisable = value;
                OnPropertyChanged("IsPostButtonEnableDisable");
            }
            get { return isPostButtonEnableDisable; }
        }
        private bool _kb;
        /// <summary>
        /// Set back to false after each scan and each batch reply, including when they fail;
        /// nothing here sets it to true.
        /// </summary>
        public bool KB
        {
            set
            {
                _kb = value;
                OnPropertyChanged("KB");
            }
            get
            {
                return _kb;
            }
        }

        #region Properties
        private string scanedText;
        /// <summary>
        /// Every non-null write runs the lookup, even when the value repeats, so scanning the same
        /// code twice counts it twice. AssignScannedItemToList is async void, so it returns at its
        /// first await. The text is therefore stored and announced while the lookup may still be
        /// running.
        /// </summary>
        public string ScanedText
        {
            get { return scanedText; }
            set
            {
                if (value != null)
                {
                    AssignScannedItemToList(value);
                    scanedText = value;
                    OnPropertyChanged("ScanedText");
                }
            }
        }
        private decimal quantity;

        /// <summary>
        /// Raises a notification only when the value actually changes; this class does not
        /// otherwise read or write it.
        /// </summary>
        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                if (quantity != value)
                {
                    quantity = value;
                    OnPropertyChanged("Quantity");
                }
            }
        }

        private string _processText;
        public string ProcessText
        {
            get
            {
                return _processText;
            }

            set
            {
                _processText = value;
                OnPropertyChanged("ProcessText");
            }
        }
        #endregion
        #region CommandsList
        public Command SubmitCommand { get; set; }
        public Command DeleteCommand { get; set; }
        public Command ReturnCommand { get; set; }
        public Command ReportCommand { get; set; }

        private ObservableCollection<StockTakeSqlModel> _StockTakeLocalData;
        /// <summary>
        /// Staging list that LocalDBSave fills before the SQLite insert. A null assignment is
        /// ignored, so the collection is never replaced with null.
        /// </summary>
        public ObservableCollection<StockTakeSqlModel> StockTakeLocalData
        {
            set
            {
                if (value != null)
                {
                    _StockTakeLocalData = value;
                    OnPropertyChanged("StockTakeLocalData");
                }
            }
            get
            {
                return _StockTakeLocalData;
            }
        }
        #endregion
        #region Commands
        private ObservableCollection<StockModel> _StockData;
        /// <summary>
        /// The scanned lines, newest or most recently counted at index 0. This collection is
        /// posted, saved locally and handed to the report.
        /// </summary>
        public ObservableCollection<StockModel> StockData
        {
            set
            {
                _StockData = value;
                OnPropertyChanged("StockData");

            }
            get
            {
                return _StockData;
            }
        }
        private ObservableCollection<StockSkuCodeListdata> skuData;
        /// <summary>
        /// The constructor assigns the backing field directly, so that first assignment raises no
        /// notification.
        /// </summary>
        public ObservableCollection<StockSkuCodeListdata> SkuData
        {
            set
            {
                skuData = value;
                OnPropertyChanged("SkuData");
            }
            get { return skuData; }
        }

        public Command LoadTypes { get; set; }

        private int _ItemCount;
        /// <summary>
        /// Notifies only on change. It is refreshed after a new row is inserted, not after removals
        /// or Clear.
        /// </summary>
        public int ItemCount
        {
            set
            {
                if (_ItemCount != value)
                {
                    _ItemCount = value;
                    OnPropertyChanged("ItemCount");
                }
            }
            get
            {
                return _ItemCount;
            }
        }

        #endregion
        /// <summary>
        /// Sets up the empty collections and the initial flags, subscribes to batch replies, and
        /// builds the commands.
        /// </summary>
        public StockTakeViewModelNew()
        {

                ItemCount = 0;
                IsPostButtonEnableDisable = true;
                RunSpinner = true;
                KB = false;
                StockTakeLocalData = new ObservableCollection<StockTakeSqlModel>();
                StockData = new ObservableCollection<StockModel>();
                skuData = new ObservableCollection<StockSkuCodeListdata>();
                RunSpinner = false;
            //Received items for multiprice popup page and assign to Stock Data
            MessagingCenter.Subscribe<String, StockModelBatch>("LordaliaTO", "SendBatchToutData", async (sender, arg) =>
                {
                    // Handles the batch picked in the StockTakeBatch popup. Any failure is
                    // swallowed, and KB is still reset in the finally block.
                    try
                    {
                        //batch number already present scenario
                        var exizingdata = _StockData.Where(a => a.SkuCode.ToLower() == arg.SkuCode.ToLower() && a.BatchNo.ToLower() == arg.BatchNo.ToLower());
                        // A batch counts as already listed only when both SkuCode and BatchNo
                        // match, ignoring case. The same SKU with another batch number becomes a
                        // separate line.
                        if (exizingdata.Count() > 0)
                        {
                            //this condition add into existing list

                            var data = exizingdata.FirstOrDefault();
                            var index = StockData.IndexOf(data);
                            // Counts one more unit and recomputes the shortfall against the batch
                            // quantity. For example, BatchQty 10 with Qty 3 becomes Qty 4 and
                            // Variance 6.
                            StockData[index].Qty = data.Qty + 1;
                            StockData[index].Variance = data.BatchQty - StockData[index].Qty;
                            //this is push on top of the current list
                            var a = new StockModel();
                            // Builds a fresh row from the reply's batch details, carrying over the
                            // updated Qty and Variance, so that it can replace the old row at the
                            // top.
                            a.SkuCode = arg.SkuCode;
                            a.SkuLongName = arg.SkuLongName;
                            a.EanCode = arg.EanCode;
                            a.HSNCode = arg.HSNCode;
                            a.MultipriceId = arg.MultipriceId;
                            a.BatchFlag = arg.BatchFlag;
                            a.SkuCode = arg.SkuCode;
                            a.BatchNo = arg.BatchNo;
                            a.BatchType = arg.BatchType;
                            a.ExpiryDate = arg.ExpiryDate;
                            a.NoOfDays = arg.NoOfDays;
                            a.BatchId = arg.BatchId;
                            a.Qoh = arg.Qoh;
                            a.Qty = StockData[index].Qty;
                            a.Variance = StockData[index].Variance;
                            a.BatchQty = arg.BatchQty;
                            // The old row is removed before inserting at 0 so that index still
                            // points at it; inserting first would shift it down one place.
                            StockData.RemoveAt(index);
                            StockData.Insert(0, a);
                            // Plays the embedded confirmation sound used on every accepted scan.
                            var stream = GetStreamFromFile("avand.mp3");
                            var player = CrossSimpleAudioPlayer.Current;
                            player.Load(stream);
                            player.Play();

                        }
                        else
                        {
                            // this condition add into new list top
                            var a = new StockModel();
                            // A batch not yet listed starts at Qty 1; Variance is left unset here.
                            a.SkuCode = arg.SkuCode;
                            a.SkuLongName = arg.SkuLongName;
                            a.EanCode = arg.EanCode;
                            a.HSNCode = arg.HSNCode;
                            a.MultipriceId = arg.MultipriceId;
                            a.BatchFlag = arg.BatchFlag;
                            a.SkuCode = arg.SkuCode;
                            a.BatchNo = arg.BatchNo;
                            a.BatchType = arg.BatchType;
                            a.ExpiryDate = arg.ExpiryDate;
                            a.NoOfDays = arg.NoOfDays;
                            a.BatchId = arg.BatchId;
                            a.Qoh = arg.Qoh;
                            a.Qty = 1;
                            a.BatchQty = arg.BatchQty;
                            StockData.Insert(0, a);
                            var stream = GetStreamFromFile("avand.mp3");
                            var player = CrossSimpleAudioPlayer.Current;
                            player.Load(stream);
                            player.Play();
                            ItemCount = StockData.Count;
                        }
                        // Closes the batch popup that sent this reply.
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    catch (Exception ex)
                    {
                    }
                    finally
                    {
                        KB = false;
                    }
                });


                // Leaving with scanned lines asks for confirmation and closes the modal page only
                // if the user accepts. An empty list closes it straight away.
                ReturnCommand = new Command(async () =>
            {
                    IsPostButtonEnableDisable = false;
                    if (StockData.Count() > 0)
                    {
                        var exampleresult = new Popup_View(pv.ClearMethod("Info", "This will clear your StockTake Items,Are you sure?", "Ok", "Return"));
                        var dd = await exampleresult.Show();
                        // The button is re-enabled as soon as the dialog answers, whichever choice
                        // was made.
                        IsPostButtonEnableDisable = true;

                        if (dd == true)
                        {
                            IsPostButtonEnableDisable = true;
                            await App.Current.MainPage.Navigation.PopModalAsync(true);
                        }
                    }
                    else
                    {
                        IsPostButtonEnableDisable = true;
                        await App.Current.MainPage.Navigation.PopModalAsync(true);
                    }
            });


            ReportCommand = new Command(async () =>
            {
                try
                {
                    // Hands the current StockData to the report view model and shows it as a
                    // popup. Errors are ignored.
                    await PopupNavigation.Instance.PushAsync(new StockTakereportNew(new StockTakeReportViewModelNew(StockData)), true);
                }
                catch (Exception)
                {

                }
            });
            // Submit flow: the list must be non-empty and have at least one positive quantity.
            // Then the device must be connected and a remote host must answer before the post is
            // made. A disconnected device falls back to LocalDBSave.
            SubmitCommand = new Command(async () =>
            {
                try
                {
                    IsPostButtonEnableDisable = false;
                    RunSpinner = true;

                    if (StockData.Count() > 0)
                    {
                        //Checking the Quantites
                        IsPostButtonEnableDisable = false;
                        // Only one line needs Qty > 0; lines at zero are still sent with the rest.
                        if (StockData.Where(a => a.Qty > 0).Any())
                        {
                            IsPostButtonEnableDisable = false;
                            // Progress text shown on the page while each check runs.
                            ProcessText = "Checking Internet Available Or not";
                            //Checking The Internet availablity
                            if (CrossConnectivity.Current.IsConnected)
                            {
                                IsPostButtonEnableDisable = false;
                                ProcessText = "Checking Mobile Data";
                                //Checking the Connection alive or not
                                if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                                {
                                    // The remote host answered within the 5000 ms timeout, so the
                                    // post goes ahead.
                                    IsPostButtonEnableDisable = false;
                                    var tenanturl = "";
                                    HttpContent content = null;
                                    // Payload: location code from the stored tenant info, the
                                    // current user id, the zero flag and every line in StockData.
                                    var stockNewModel = new StockNewModel() { LocCode = LordaliaLocalDB.Instance.GetTenantAPIURLInfo().LocCode, UserId = LordaliaLocalDB.UserId, NonSelectedSKUZero = NonSelectedSKUZero, JsonData = StockData };

                                    try
                                    {
                                        IsPostButtonEnableDisable = false;

                                        // Serializes the whole payload as a UTF-8 JSON request
                                        // body.
                                        content = new StringContent(JsonConvert.SerializeObject(stockNewModel), Encoding.UTF8, "application/json");
                                        var app = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                                        // Builds the endpoint from the stored tenant base URL; the
                                        // two extra query parameters are sent empty.
                                        tenanturl = app.TenantAPIUrl + "/api/StockTakeApi/StockPost?zumo-api-version=2.0.0&strEmpt=" + string.Empty + "&strEmptyStock=" + string.Empty;

                                        // The 20-minute timeout lets a large stock take finish
                                        // posting before the request is abandoned.
                                        var httpClient = new HttpClient() { Timeout = TimeSpan.FromMinutes(20) };
                                        HttpResponseMessage messages = await httpClient.PostAsync(new Uri(tenanturl),content);
                                        if (messages.IsSuccessStatusCode)
                                        {
                                            IsPostButtonEnableDisable = false;
                                            string data1 = messages.Content.ReadAsStringAsync().Result;
                                            // The body is a JSON-encoded string holding the
                                            // server's message, so it is deserialized to string
                                            // rather than to a model.
                                            var result = JsonConvert.DeserializeObject<string>(data1);

                                            // Success is decided only by the word "successfully"
                                            // appearing in the message, ignoring case.
                                            if (result.ToString().ToLower().Contains("successfully"))
                                            {
                                                IsPostButtonEnableDisable = false;
                                                // Order matters here: the alert is awaited first,
                                                // then the list is cleared, the message is spoken
                                                // aloud, and the modal page is closed.
                                                await Application.Current.MainPage.DisplayAlert("Success", result.ToString().ToUpper(), "Return");
                                                RunSpinner = false;
                                                StockData.Clear();
                                                await Xamarin.Essentials.TextToSpeech.SpeakAsync(result);
                                                IsPostButtonEnableDisable = true;
                                                await App.Current.MainPage.Navigation.PopModalAsync(true);
                                            }
                                            else
                                            {
                                                // Any other message is shown as a failure, and the
                                                // list is kept so the user can submit again.
                                                IsPostButtonEnableDisable = true;
                                                await Application.Current.MainPage.DisplayAlert("Fail", result.ToString().ToUpper(), "Return");
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    { }
                                }
                                // An unreachable server, a refused reply or an error gives the page back.
                                RunSpinner = false;
                                IsPostButtonEnableDisable = true;
                            }
                            else
                            {
                                // LocalDBSave is async void, so this returns at once; that method
                                // resets the spinner and button itself.
                                LocalDBSave();
                            }
                        }
                        else
                        {
                            // Every line is at zero, so nothing is posted.
                            pv.PopupAlertMethod("Info", "Quantity is Required Please Check Once", "Return");
                            IsPostButtonEnableDisable = true;
                            RunSpinner = false;
                        }
                    }
                    else
                    {
                        // With no lines, it reports that nothing was found, sends false on the
                        // LordaliaPo/LordaliaIndent message and then drops that subscription.
                        RunSpinner = false;
                        IsPostButtonEnableDisable = true;
                        await Application.Current.MainPage.DisplayAlert("Info", "Data is not found", "Return");
                        MessagingCenter.Send<string, Boolean>("LordaliaPo", "LordaliaIndent", false);
                        MessagingCenter.Unsubscribe<string, Boolean>("LordaliaPo", "LordaliaIndent");
                    }
                }
                catch (Exception ex)
                {
                }
            });

            // Drops any LordaliaPo/LordaliaIndent subscription with a string sender once
            // construction finishes.
            MessagingCenter.Unsubscribe<String, Boolean>("LordaliaPo", "LordaliaIndent");
        }
       

        /// <summary>
        /// Reads an embedded resource named "TalriTra.Helpers." plus the file name from App's
        /// assembly. GetManifestResourceStream returns null when no such resource exists.
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;

            var stream = assembly.GetManifestResourceStream("TalriTra.Helpers." + filename);

            return stream;
        }

        /// <summary>
        /// Asks before saving offline. The spinner and button are restored before the dialog waits,
        /// and nothing is saved if the user declines.
        /// </summary>
        public async void LocalDBSave()
        {
            Popup_View view = new Popup_View(pv.ClearMethod("Alert", "Internet is not available, Do you want to save in Local", "Ok", "Return"));
            RunSpinner = false;
            IsPostButtonEnableDisable = true;
            if (await view.Show())
            {
                try
                {
                    var tenantapiurlinfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                    // One id is shared by every row of this save. It joins "Stock Take -", the
                    // first 4 characters of a new GUID, the date, "- ", the short time, "Items
                    // Count" and the line count; three lines end it with "Items Count3".
                    string id = "Stock Take -" + Guid.NewGuid().ToString().Substring(0, 4) + DateTime.Now.ToString("dd/MMM/yyy") + "- " + DateTime.Now.ToShortTimeString()
                        + "Items Count" + StockData.Count().ToString();
                    // Cleared first so rows from an earlier save are not inserted again.
                    StockTakeLocalData.Clear();
                    foreach (var item in StockData)
                    {
                        StockTakeSqlModel stockTakeSqlModel = new StockTakeSqlModel();
                        stockTakeSqlModel.Id = id;
                        stockTakeSqlModel.LocCode = tenantapiurlinfo.LocCode;
                        stockTakeSqlModel.UserId = LordaliaLocalDB.UserId;
                        stockTakeSqlModel.SkuCode = item.SkuCode;
                        stockTakeSqlModel.SkuLongName = item.SkuLongName;
                        stockTakeSqlModel.EanCode = item.EanCode;
                        stockTakeSqlModel.Qty = item.Qty;
                        stockTakeSqlModel.HSNCode = item.HSNCode;
                        stockTakeSqlModel.BatchFlag = item.BatchFlag;
                        stockTakeSqlModel.BatchType = item.BatchType;
                        stockTakeSqlModel.BatchNo = item.BatchNo;
                        stockTakeSqlModel.NoOfDays = item.NoOfDays;
                        stockTakeSqlModel.ExpiryDate = item.ExpiryDate;
                        stockTakeSqlModel.BatchId = item.BatchId;
                        stockTakeSqlModel.MultipriceId = item.MultipriceId;
                        stockTakeSqlModel.Qoh = item.Qoh;
                        stockTakeSqlModel.BatchQty = item.BatchQty;
                        stockTakeSqlModel.AllowDecimal = item.AllowDecimal;
                        StockTakeLocalData.Add(stockTakeSqlModel);
                    }
                    // After the local insert, the list is cleared and the page closed; an
                    // exception only stops the spinner.
                    LordaliaLocalDB.Instance.InsertStockTakeLocalData(StockTakeLocalData);
                    StockData.Clear();
                    RunSpinner = false;
                    await App.Current.MainPage.Navigation.PopModalAsync(true);
                }
                catch (Exception ex)
                { RunSpinner = false; }
            }
        }

        /// <summary>
        /// Resolves one scanned code, matched against SkuCode or EanCode ignoring case. The code is
        /// first checked against the local list, and only then looked up on the tenant API.
        /// </summary>
        public async void AssignScannedItemToList(string strScannedItem)
        {
            try
            {
                RunSpinner = true;

                // Takes a snapshot of the matches before any await, so later awaits do not change
                // this result.
                var found = _StockData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower()).ToList();

                if (found.Any())
                {
                    var data = found.FirstOrDefault();
                    if (data.SkuCode.ToLower() == strScannedItem.ToLower() || data.EanCode.ToLower() == strScannedItem.ToLower())
                    {

                        #region MultimPrice Popup!!!
                        // Batch items are not counted here. The popup picks the batch and its
                        // reply is counted by the constructor's message handler.
                        if (data.BatchFlag==true)
                        {
                            
                            await PopupNavigation.Instance.PushAsync(new StockTakeBatch(new StockTakeBatchViewModel(data, data.SkuCode)), true);
                            return;
                        }
                        
                        var i = new StockModel();
                        i.SkuCode = data.SkuCode;
                        i.EanCode = data.EanCode;
                        i.Qty = 1;
                        i.BatchNo = "";
                        if (StockData.Count() > 0)
                        {
                            var fromscan = _StockData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower());
                            if (fromscan.Count() > 0)
                            {

                                // The matched row's Qty is raised in place, for example 2 to 3. It
                                // is then copied into a new row with SKU-level fields and an empty
                                // BatchNo, and that row is moved to the top.
                                var index = StockData.IndexOf(fromscan.FirstOrDefault());
                                fromscan.FirstOrDefault().Qty = fromscan.FirstOrDefault().Qty + 1;
                                StockData[index] = fromscan.FirstOrDefault();
                                //insert Top in stocklist
                                var q = new StockModel();
                                q.SkuCode = fromscan.FirstOrDefault().SkuCode;
                                q.SkuLongName = fromscan.FirstOrDefault().SkuLongName;
                                q.EanCode = string.IsNullOrEmpty(fromscan.FirstOrDefault().EanCode) ? "" : fromscan.FirstOrDefault().EanCode;
                                q.HSNCode = fromscan.FirstOrDefault().HSNCode;
                                q.BatchFlag = fromscan.FirstOrDefault().BatchFlag;
                                q.MultipriceId = fromscan.FirstOrDefault().MultipriceId;
                                q.AllowDecimal = fromscan.FirstOrDefault().AllowDecimal;
                                q.Qoh = fromscan.FirstOrDefault().Qoh;
                                q.BatchNo = "";
                                q.Qty = fromscan.FirstOrDefault().Qty;
                                // The old row is removed before the copy goes in at 0, so index
                                // stays valid.
                                StockData.RemoveAt(index);
                                StockData.Insert(0, q);



                                RunSpinner = false;
                            }
                            // The sound plays and the method returns whether or not the second
                            // lookup found a row.
                            var stream = GetStreamFromFile("avand.mp3");

                            var player = CrossSimpleAudioPlayer.Current;
                            player.Load(stream);
                            player.Play();
                            KB = false;

                            return;
                        }
                        #endregion
                    }
                    else
                    {
                        // Rejection sound followed by an alert.
                        var stream = GetStreamFromFile("mbeep.mp3");
                        var player = CrossSimpleAudioPlayer.Current;
                        player.Load(stream);
                        player.Play();
                        await Application.Current.MainPage.DisplayAlert("Alert", "Invalid Data", "Return");
                        return;
                    }
                }
                else
                {
                    #region Global Check
                    // The code is not in the list, so it is looked up on the tenant API, which
                    // needs a connection and a reachable remote host.
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        ProcessText = "Checking Mobile Data";
                        if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                        {
                            RunSpinner = true;
                            var httpClient = new HttpClient();
                            httpClient.Timeout = TimeSpan.FromMinutes(20);
                            string tenanturl = string.Empty;

                            var tenantapiurlinfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                            // Queries the SKU list for this location, passing the scanned text
                            // unchanged as strParameter.
                            tenanturl = tenantapiurlinfo.TenantAPIUrl + "/api/StockTakeApi/StockskuGet?zumo-api-version=2.0.0&LocCode=" + tenantapiurlinfo.LocCode + "&Readtype=skucodelist&strParameter=" + strScannedItem;

                            HttpResponseMessage messages = await httpClient.GetAsync(new Uri(tenanturl));
                            RunSpinner = true;
                            if (messages.IsSuccessStatusCode)
                            {
                                var data = messages.Content.ReadAsStringAsync().Result;
                                if (data.Length > 0)
                                {
                                    // The body is a JSON string that itself contains a JSON array,
                                    // so it is decoded twice; the text "[]" means no SKU matched.
                                    var status = JsonConvert.DeserializeObject<string>(data);
                                    if (status != "[]")
                                    {
                                        var dataSkuData = JsonConvert.DeserializeObject<ObservableCollection<StockSkuCodeListdata>>(status);

                                        var obj = new StockModel();
                                        // Only the first returned record is used, and it starts at
                                        // Qty 1.
                                        obj.SkuCode = dataSkuData.FirstOrDefault().SkuCode;
                                        obj.SkuLongName = dataSkuData.FirstOrDefault().SkuLongName;
                                        obj.EanCode = string.IsNullOrEmpty(dataSkuData.FirstOrDefault().EanCode) ? "" : dataSkuData.FirstOrDefault().EanCode;
                                        obj.HSNCode = dataSkuData.FirstOrDefault().HSNCode;
                                        obj.BatchFlag = dataSkuData.FirstOrDefault().BatchFlag;
                                        obj.MultipriceId = dataSkuData.FirstOrDefault().MultipriceId;
                                        obj.AllowDecimal = dataSkuData.FirstOrDefault().AllowDecimal;
                                        obj.Qoh = dataSkuData.FirstOrDefault().Qoh;
                                        obj.BatchNo = "";
                                        obj.Qty = 1;


                                        //Getting count scanned already
                                        if (StockData.Count() > 0)
                                        {
                                            // The list had no match when the method started. This
                                            // can only find a line added by another scan while the
                                            // lookup was awaiting, and that line's count is then
                                            // carried over.
                                            var fromscan = _StockData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower());
                                            if (fromscan.Count() > 0)
                                            {
                                                obj.Qty = fromscan.FirstOrDefault().Qty + 1;
                                                StockData.Remove(fromscan.FirstOrDefault());
                                                var stream = GetStreamFromFile("avand.mp3");
                                                var player = CrossSimpleAudioPlayer.Current;
                                                player.Load(stream);
                                                player.Play();
                                            }
                                        }
                                        // Batch-flagged SKUs get blank batch fields and go to the
                                        // batch popup without being inserted here; the popup's
                                        // reply adds the row.
                                        if (dataSkuData.FirstOrDefault().BatchFlag == true)
                                        {
                                            obj.BatchNo = "";
                                            obj.ExpiryDate = "";
                                            obj.BatchType = "";
                                            obj.NoOfDays = "";
                                            obj.BatchId = "";
                                            await PopupNavigation.Instance.PushAsync(new StockTakeBatch(new StockTakeBatchViewModel(obj, obj.SkuCode)), true);
                                            return;
                                        }
                                        
                                            // A new SKU goes in at the top and the item count is
                                            // refreshed.
                                            StockData.Insert(0, obj);
                                            var stream1 = GetStreamFromFile("avand.mp3");
                                            var player1 = CrossSimpleAudioPlayer.Current;
                                            player1.Load(stream1);
                                            player1.Play();
                                            ItemCount = StockData.Count;
                                    }
                                    else
                                    {
                                        // An empty result plays the rejection sound and shows an
                                        // alert. It then sends false on LordaliaPo/LordaliaIndent
                                        // and unsubscribes.
                                        var stream = GetStreamFromFile("mbeep.mp3");
                                        var player = CrossSimpleAudioPlayer.Current;
                                        player.Load(stream);
                                        player.Play();
                                        await Application.Current.MainPage.DisplayAlert("Info", "SKU/EAN is not found", "Return");
                                        RunSpinner = false;
                                        MessagingCenter.Send<string, Boolean>("LordaliaPo", "LordaliaIndent", false);
                                        MessagingCenter.Unsubscribe<string, Boolean>("LordaliaPo", "LordaliaIndent");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The device reports a connection but the remote host did not answer
                            // in time.
                            pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        }
                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                        ProcessText = string.Empty;

                    }
                    #endregion
                }
                // Reached after the remote lookup path finishes.
                KB = false;
                return;

            }
            catch (Exception ex)
            {
                // Any failure, including a failed parse of the reply, is shown with its exception
                // message.
                pv.PopupAlertMethod("Alert", "Something went Wrong " + ex.Message, "Return");
            }
            finally
            {
                // Runs on every exit, including the early returns, so the spinner and KB never
                // stay on.
                KB = false;
                RunSpinner = false;
            }
        }

    }
}
