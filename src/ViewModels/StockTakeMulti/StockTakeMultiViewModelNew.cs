/*
 * Runs a stock-take screen that several users can count at once, turning each scanned SKU or EAN
 * code into a counted line, posting all lines to the tenant API and mirroring every change to the
 * local database. The constructor starts three server reads without waiting for them: the session
 * id, then the device id, then this user's earlier counts. A scan that arrives through ScanedText
 * first passes a one-time gate in which UserDataPost registers the user's scanning status and then
 * replays the scan. After that, AssignScannedItemToList checks the earlier counts, then the
 * current lines, then a server lookup. Batch items leave through a popup and come back through the
 * "SendBatchStocktData" message. SubmitCommand merges any earlier counts that were not rescanned,
 * posts everything, and on success clears the local rows and uploads the audit log; when offline
 * it offers a local save instead.
 */
using TalriTra.Models.StockTake;
using TalriTra.Pages;
using TalriTra.DB;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Plugin.Connectivity;
using TalriTra.Helpers;
using TalriTra.SqliteModel;
using TalriTra.Views;
using TalriTra.Views.StockTake;
using Rg.Plugins.Popup.Pages;
using Syncfusion.XForms.ComboBox;
using Xamarin.Essentials;
using Newtonsoft.Json;
using TalriTra.Views.StockTakeMulti;
using Plugin.SimpleAudioPlayer;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace TalriTra.ViewModels.StockTakeMulti
{
    /// <summary>
    /// Keeps every member through the Xamarin linker, since the page binds to these properties and
    /// commands only by name.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class StockTakeMultiViewModelNew : ViewModelBase
    {
        /// <summary>
        /// Static, so all instances share it. The constructor sets it back to true, which means
        /// each new screen must pass the UserDataPost gate again before its first scan is handled.
        /// </summary>
        public static bool StatusSendFirst;
        /// <summary>
        /// Set on every scan. UserDataPost reads it to replay the scan that was held back while the
        /// registration call was running.
        /// </summary>
        public string FirsttimeScannedSku;

        Popup_ViewModel pv = new Popup_ViewModel();
        public Command SubmitCommand { get; set; }

        public Command DeleteCommand { get; set; }

        public Command ReturnCommand { get; set; }
        public Command ReportCommand { get; set; }

        /// <summary>
        /// Plays on a successful scan or batch line, while playerbeep below plays when a code is
        /// invalid or not found.
        /// </summary>
        ISimpleAudioPlayer player;
        ISimpleAudioPlayer playerbeep;

        private bool _runSpinner;

         /// <summary>
         /// Backing field for IsPostButtonEnableDisable. The commands clear it while they work and
         /// restore it in their finally blocks.
         /// </summary>
         bool isPostButtonEnableDisable;

         bool isReturnButtonEnable;

        /// <summary>
        /// Loads the sounds, starts the server reads, creates the collections and wires the
        /// commands. Because ReadUnique and ReadIMEI are async void, the constructor returns before
        /// their results arrive.
        /// </summary>
        public StockTakeMultiViewModelNew()
        {
            player = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            // The sound is loaded from an embedded resource under TalriTra.Helpers. A missing or
            // renamed resource gives a null stream.
            player.Load(GetStreamFromFile("avand.mp3"));

            playerbeep = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            playerbeep.Load(GetStreamFromFile("mbeep.mp3"));

            // Runs without being awaited, so UniqueIdString stays 0 until the server answers.
            // SubmitCommand refuses to post while it is 0.
            ReadUnique();
            ItemCount = 0;
            // Both buttons start enabled. ReturnCommand and the earlier-data path of a scan turn
            // the Return button off.
            IsPostButtonEnableDisable = true;
            IsReturnButtonEnable = true;
            RunSpinner = true;
            KB = false;
            // Resets the shared gate, so the first scan on this screen goes through UserDataPost.
            StatusSendFirst = true;
            // The collections are created before ReadIMEI starts. That order matters because the
            // chain it starts ends in DropRestoredUserWiseData, which reads StockData.
            StockTakeLocalData = new ObservableCollection<MultiStockTakeModule>();
            StockData = new ObservableCollection<MultiStockTakeModule>();
            skuData = new ObservableCollection<StockSkuCodeListdata>();
            UnqiueIdData = new ObservableCollection<UniqueIdModel>();
            UserWiseDataCollection = new ObservableCollection<UserWiseDataModel>();
            ReadIMEI();
            // The async loads started above set and clear RunSpinner on their own, so the spinner
            // may turn on again after this line.
            RunSpinner = false;
            // Receives a batch line picked in the batch popup. Lines are matched on SKU and batch number,
            // ignoring case, so the same batch scanned again adds one to its row instead of adding
            // a new row.
            MessagingCenter.Subscribe<string, StockModelBatch>("LordaliaStockTake", "SendBatchStocktData", async (sender, arg) =>
            {
                try
                {
                    // Only the first row of this SKU with this batch number is updated.
                    var Count = StockData.Where(a => a.SkuCode.ToLower() == arg.SkuCode.ToLower() && a.BatchNo.ToLower() == arg.BatchNo.ToLower());
                    if (Count.Count() > 0)
                    {
                        // The matched row is rebuilt with a new Id and moved to index 0, so the
                        // newest scan shows at the top. Its local row is deleted by the old Id
                        // before the new copy is inserted, which keeps one stored row per line.
                        var check = Count.FirstOrDefault();
                       int i = StockData.IndexOf(check);
                        StockData[i].Qty = check.Qty + 1;
                        // On a repeated batch, the variance is the batch quantity minus the count.
                        // For example, BatchQty 10 and a Qty going from 2 to 3 gives Variance 7.
                        StockData[i].Variance = check.BatchQty - StockData[i].Qty;
                        MultiStockTakeModule AddData = new MultiStockTakeModule();
                        AddData.Id = Guid.NewGuid().ToString();
                        AddData.SkuCode = arg.SkuCode;
                        AddData.SkuLongName = arg.SkuLongName;
                        AddData.EanCode = arg.EanCode;
                        AddData.HSNCode = arg.HSNCode;
                        AddData.MultipriceId = arg.MultipriceId;
                        AddData.BatchFlag = arg.BatchFlag;
                        AddData.SkuCode = arg.SkuCode;
                        AddData.BatchNo = arg.BatchNo;
                        AddData.BatchType = arg.BatchType;
                        AddData.ExpiryDate = arg.ExpiryDate;
                        AddData.NoOfDays = arg.NoOfDays;
                        AddData.BatchId = arg.BatchId;
                        AddData.Qoh = arg.Qoh;
                        AddData.Qty = StockData[i].Qty;
                        AddData.Variance = StockData[i].Variance;
                        AddData.BatchQty = arg.BatchQty;
                        LordaliaLocalDB.Instance.DeleteMultiStockLocalDataSingle(check.Id);
                        StockData.RemoveAt(i);
                        StockData.Insert(0, AddData);
                        LordaliaLocalDB.Instance.InsertMultiStockTakeLocalData(AddData);
                        player.Play();
                    }
                    else
                    {

                        MultiStockTakeModule AddData = new MultiStockTakeModule();
                        AddData.Id = Guid.NewGuid().ToString();
                        AddData.SkuCode = arg.SkuCode;
                        AddData.SkuLongName = arg.SkuLongName;
                        AddData.EanCode = arg.EanCode;
                        AddData.HSNCode = arg.HSNCode;
                        AddData.MultipriceId = arg.MultipriceId;
                        AddData.BatchFlag = arg.BatchFlag;
                        AddData.SkuCode = arg.SkuCode;
                        AddData.BatchNo = arg.BatchNo;
                        AddData.BatchType = arg.BatchType;
                        AddData.ExpiryDate = arg.ExpiryDate;
                        AddData.NoOfDays = arg.NoOfDays;
                        AddData.BatchId = arg.BatchId;
                        AddData.Qoh = arg.Qoh;
                        AddData.Qty = 1;
                        AddData.BatchQty = arg.BatchQty;
                        // A first scan of a batch measures variance against quantity on hand. For
                        // example, Qoh 5 with Qty 1 gives Variance 4.
                        AddData.Variance = AddData.Qoh - AddData.Qty;
                        StockData.Insert(0, AddData);
                        LordaliaLocalDB.Instance.InsertMultiStockTakeLocalData(AddData);
                        player.Play();
                        // Only a new row changes the count of lines. A repeated batch updates its
                        // row in place.
                        ItemCount = StockData.Count;
                    }
                    // Closes the batch popup after the line is recorded. An exception earlier in
                    // the try skips this step, because the catch is empty.
                    await PopupNavigation.Instance.PopAsync(true);
                }
                catch (Exception)
                {
                   
                }
                finally
                {
                    // Runs whether or not the line was stored, so KB is reset after every batch
                    // message.
                    KB = false;
                }


            }
         );

            // Closes the screen. If lines were scanned, it first asks whether to keep them in the
            // local database. They are already stored there row by row as they were scanned.
            ReturnCommand = new Command(async () =>
            {
                try
                {
                    AuditController.AuditLog("MultiStockTake", "ReturnCommand Clicked", UniqueIdString.ToString());
                    // Both buttons stay disabled while the prompt is open, so the user cannot
                    // submit and return at once.
                    IsPostButtonEnableDisable = false;
                    IsReturnButtonEnable = false;
                    if (StockData.Count() > 0)
                    {
                        // The message shows how many lines are in StockData, not the sum of their
                        // quantities.
                        Popup_View pc = new Popup_View(pv.ClearMethod("Alert", "You have scanned " + StockData.Count().ToString() + " , You want to save in Local Database??", "Ok", "Return"));
                        bool res = await pc.Show();
                        IsPostButtonEnableDisable = true;
                        // A true answer keeps the stored rows and closes the screen. Any other
                        // answer deletes every local multi-stock row before closing.
                        if (res == true)
                        {
                            AuditController.AuditLog("MultiStockTake", "ReturnCommand Clicked and Scanned Local Database items is " + JsonConvert.SerializeObject(StockData).ToString(), UniqueIdString.ToString());
                            IsPostButtonEnableDisable = true;
                            await Application.Current.MainPage.Navigation.PopModalAsync(true);
                          
                        }
                        else
                        {
                            LordaliaLocalDB.Instance.DeleteMultiStockLocalData();
                            await Application.Current.MainPage.Navigation.PopModalAsync(true);
                            
                        }
                    }
                    else
                    {
                        // With nothing scanned, both buttons are re-enabled before the modal
                        // closes.
                        IsPostButtonEnableDisable = true;
                        IsReturnButtonEnable = true;
                        await Application.Current.MainPage.Navigation.PopModalAsync(true);
                    }
                }
                catch (Exception Exc)
                {
                    // Failures are only written to the audit log. The screen stays open, and the
                    // buttons may be left disabled.
                    AuditController.AuditLog("MultiStockTake", "ReturnCommand Clicked and Exception is " + Exc.Message, UniqueIdString.ToString());
                }
            });
            ReportCommand = new Command(async () =>
            {
                try
                {
                    // Passes the live StockData collection to the report, so the report sees the
                    // lines as they are at that moment.
                    await PopupNavigation.Instance.PushAsync(new StockTakereportNewMulti( new StockTakeMultiReportViewModelNew(StockData))); //for opening popup animations
                }
                catch (Exception)
                {

                }
            });
            // Submit posts everything when online, merging the earlier session's remaining counts
            // into StockData just before the POST, or offers a local save of this session's lines
            // when there is no connection.
            SubmitCommand = new Command(async () =>
            {
                try
                {
                AuditController.AuditLog("MultiStockTake", "SubmitCommand and Submit Button Clicked", UniqueIdString.ToString());
                IsPostButtonEnableDisable = false;
                RunSpinner = true;

                // A value of 0 means ReadUniqueId got no id: it was offline, it failed, or it had
                // not finished. The return still runs the finally block below, which re-enables
                // the button.
                if (UniqueIdString == 0)
                    {
                        await App.Current.MainPage.DisplayAlert("Info", "Please ReOpen this MultiStockTake", "Return");
                        return;
                    }

                    if (StockData.Count == 0)
                    {
                        await App.Current.MainPage.DisplayAlert("Info", "Please Scan Atleast One Item", "Return");
                        return;
                    }
                    if (StockData.Count > 0)
                    {
                        IsPostButtonEnableDisable = false;
                        // At least one line must have a positive quantity. Lines with a zero
                        // quantity are still sent along with the others.
                        if (StockData.Where(a => a.Qty > 0).Any())
                        {
                            IsPostButtonEnableDisable = false;
                            ProcessText = "Checking Internet Available Or not";
                            // Two checks are made: the device's connection flag, then whether a
                            // public site can be reached. Only if both pass is the post attempted.
                            if (CrossConnectivity.Current.IsConnected)
                            {
                                IsPostButtonEnableDisable = false;
                                ProcessText = "Checking Mobile Data";
                                var reachable = await CrossConnectivity.Current.IsRemoteReachable("https://google.com");
                                if (reachable == true)
                                {
                                    IsPostButtonEnableDisable = false;
                                    string url = "";
                                    HttpContent httpContent = null;
                                    try
                                    {
                                        IsPostButtonEnableDisable = false;
                                        // Supplies the location code for the payload. The URL
                                        // below reads the tenant info a second time.
                                        TenantAPIURLInfo TenantURL = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                                        // Items from the earlier session that were not rescanned in this session are
                                        // still in UserWiseDataCollection. Scanned ones were removed by ADD or
                                        // REPLACE, and ones restored from the phone by DropRestoredUserWiseData,
                                        // so they are not sent twice.
                                        if (UserWiseDataCollection.Count > 0)
                                        {
                                            AuditController.AuditLog("MultiStockTake", "User Having Previous Data " + JsonConvert.SerializeObject(StockData).ToString() + " and It's count is " + UserWiseDataCollection.Count.ToString(), UniqueIdString.ToString());
                                            foreach (var item in UserWiseDataCollection)
                                            {
                                                MultiStockTakeModule stockTakeModule = new MultiStockTakeModule();
                                                stockTakeModule.SkuCode = item.SkuCode;
                                                stockTakeModule.SkuLongName = item.SkuLongName;
                                                stockTakeModule.BatchNo = item.BatchNo;
                                                stockTakeModule.Qoh = item.CurrentQty;
                                                stockTakeModule.EanCode = item.EanCode;
                                                // Formats the earlier count to three decimals and
                                                // parses it back. For example, 4.5 becomes "4.500",
                                                // which becomes 4.500, and 2.12345 becomes 2.123.
                                                string DecimalQty = item.StockTakeQty.ToString("0.000");
                                                stockTakeModule.Qty = Convert.ToDecimal(DecimalQty);
                                                stockTakeModule.AllowDecimal = item.AllowDecimal;
                                                // For example, CurrentQty 10 and StockTakeQty 7 give
                                                // Variance 3.
                                                stockTakeModule.Variance = stockTakeModule.Qoh - stockTakeModule.Qty;
                                                StockData.Add(stockTakeModule);
                                            }
                                            // Merged once: a second SUBMIT does not add them again.
                                            UserWiseDataCollection.Clear();
                                            ItemCount = StockData.Count();
                                        }

                                        // The body carries the device id, location, user and
                                        // session id, with every line in JsonData.
                                        httpContent = new StringContent(JsonConvert.SerializeObject(new StockTakeMultiModel() { DeviceId = DeviceID, LocCode = TenantURL.LocCode, UserId = LordaliaLocalDB.UserId, UniqueId = UniqueIdString, JsonData = StockData }), Encoding.UTF8, "application/json");


                                        TenantAPIURLInfo TenantURLSecond = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                                        // The extra query parameters are all sent empty. Only the
                                        // API version and the body carry data.
                                        url = TenantURLSecond.TenantAPIUrl + "/api/StockTakeApi/MultiStockPost?ZUMO-API-VERSION=2.0.0" + "&stockmultimodel=" + string.Empty + "" + "&strEmpt=" + string.Empty + "" + "&strEmptyStock=" + string.Empty + "" + "&strMultiStockTake=" + string.Empty;

                                        var client = new HttpClient();
                                        // A long timeout leaves room for big counts. The spinner
                                        // stays on until the call returns or times out.
                                        client.Timeout = System.TimeSpan.FromMinutes(20);
                                        var response = await client.PostAsync(new Uri(url), httpContent);
                                        

                                        if (response.IsSuccessStatusCode)
                                        {
                                            IsPostButtonEnableDisable = false;
                                            // The server returns a JSON-encoded string. Success is
                                            // decided by whether it contains the word
                                            // "successfully", in any case.
                                            string result = JsonConvert.DeserializeObject<string>(response.Content.ReadAsStringAsync().Result);
                                            if (result.ToString().ToLower().Contains("successfully"))
                                            {
                                                IsPostButtonEnableDisable = false;
                                                await App.Current.MainPage.DisplayAlert("Success", result.ToString().ToUpper(), "Return");

                                                AuditController.AuditLog("MultiStockTake", "Submittion is happenng and  " + JsonConvert.SerializeObject(StockData).ToString(), UniqueIdString.ToString());

                                                // On success, the in-memory lines and the local rows
                                                // are cleared first, so the posted data cannot be
                                                // posted again from this device.
                                                StockData.Clear();//after submition clearing the collecton
                                                                  //Audit Log Post
                                                LordaliaLocalDB.Instance.DeleteMultiStockLocalData();
                                                // The stored audit log is uploaded and then deleted
                                                // from the local database.
                                                var AuditLocalData = LordaliaLocalDB.Instance.GetAuditLocalData();
                                                POSTAuditData(AuditLocalData);
                                                LordaliaLocalDB.Instance.DeleteAuditStockLocalData();



                                                // Reads the server's message aloud before the screen
                                                // closes.
                                                await TextToSpeech.SpeakAsync(result);


                                                IsPostButtonEnableDisable = true;
                                                RunSpinner = false;
                                                await Application.Current.MainPage.Navigation.PopModalAsync(true);
                                                // These static codes outlive the screen, so they are
                                                // cleared here for the next one.
                                                SkuCodeStatic = string.Empty;
                                                EanCodeStatic = string.Empty;
                                            }
                                            else
                                            {
                                                IsPostButtonEnableDisable = true;
                                                // The server rejected the post. The lines and the
                                                // local rows are kept, so the user can try again.
                                                await App.Current.MainPage.DisplayAlert("Fail", result.ToString().ToUpper(), "Return");
                                            }
                                        }
                                        else
                                            pv.PopupAlertMethod("Alert", "Something went Wrong " + response.ReasonPhrase, "Return");
                                    }
                                    catch (Exception ex)
                                    {
                                        pv.PopupAlertMethod("Alert", "Something went Wrong " + ex.Message, "Return");
                                    }
                                }
                                else
                                    pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                            }
                            else
                            {
                                // No connection: LocalDBSave asks whether to save locally. It is
                                // not awaited, so the finally block below runs while its prompt is
                                // still open.
                                LocalDBSave();

                            }
                        }
                        else
                        {
                            // Every line has a zero quantity, so nothing is posted.
                            pv.PopupAlertMethod("Info", "Quantity is Required Please Check Once", "Return");
                            IsPostButtonEnableDisable = true;
                            RunSpinner = false;
                        }

                    }
                    else
                    {
                        RunSpinner = false;
                        IsPostButtonEnableDisable = true;
                        await App.Current.MainPage.DisplayAlert("Info", "Data is not found", "Return");
                        // Tells listeners on "LordaliaPo" that this count has ended, then drops
                        // this screen's subscription to that message.
                        MessagingCenter.Send("LordaliaPo", "StockTakeMulti", false);
                        MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "StockTakeMulti");
                    }

                }
                catch (Exception Exc)
                {
                    // Any exception is logged together with the current lines. The finally block
                    // still restores the button and the spinner.
                    AuditController.AuditLog("MultiStockTake", "LoadItems Exception " + JsonConvert.SerializeObject(StockData).ToString() + Exc.Message, UniqueIdString.ToString());
                }
                finally
                {
                    // Also runs after the early returns above, so a refused submit leaves the
                    // button usable.
                    IsPostButtonEnableDisable = true;
                    RunSpinner = false;

                }
            });
            //unsubscribe the messagicenter
            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "StockTakeMulti");
        }
        /// <summary>
        /// Builds the resource name as the TalriTra.Helpers namespace prefix plus the file name,
        /// and reads it from the assembly that defines App.
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("TalriTra.Helpers." + filename);
            return stream;
        }

        /// <summary>
        /// Copies each line into StockTakeLocalData and stores the whole set in one call.
        /// </summary>
        public async void LocalDBSave()
        {
            // Logs the offer before the prompt, so the audit log shows the offline path even if
            // the user declines.
            AuditController.AuditLog("MultiStockTake", "LocalDBSave Method saving Option", UniqueIdString.ToString());
            Popup_View pc = new Popup_View(pv.ClearMethod("Alert", "Internet is not available, Do you want to save in Local", "Ok", "Return"));
            // Clears the spinner and enables the button before waiting on the prompt. The caller's
            // own reset may already have run.
            RunSpinner = false;
            IsPostButtonEnableDisable = true;
            bool res = await pc.Show();
            // Only a true answer saves. Otherwise the lines stay in StockData and the screen stays
            // open.
            if (res == true)
            {
                try
                {
                    string FinalSave = "MultiStock Take -" + Guid.NewGuid().ToString().Substring(0, 4) + System.DateTime.Now.ToString("dd/MMM/yyy") + "- " + System.DateTime.Now.ToShortTimeString() + "Items Count" + StockData.Count().ToString();
                    // Cleared first, so lines from an earlier save on this instance are not stored
                    // twice.
                    StockTakeLocalData.Clear();
                    foreach (var item in StockData)
                    {
                        MultiStockTakeModule stockTakeModule = new MultiStockTakeModule();
                        stockTakeModule.Id = item.Id;
                        stockTakeModule.SkuCode = item.SkuCode;
                        stockTakeModule.SkuLongName = item.SkuLongName;
                        stockTakeModule.EanCode = item.EanCode;
                        stockTakeModule.Qty = item.Qty;
                        stockTakeModule.Variance = item.Variance;
                        stockTakeModule.HSNCode = item.HSNCode;
                        stockTakeModule.BatchFlag = item.BatchFlag;
                        stockTakeModule.BatchType = item.BatchType;
                        stockTakeModule.BatchNo = item.BatchNo;
                        stockTakeModule.NoOfDays = item.NoOfDays;
                        stockTakeModule.ExpiryDate = item.ExpiryDate;
                        stockTakeModule.BatchId = item.BatchId;
                        stockTakeModule.MultipriceId = item.MultipriceId;
                        stockTakeModule.Qoh = item.Qoh;
                        stockTakeModule.BatchQty = item.BatchQty;
                        stockTakeModule.AllowDecimal = item.AllowDecimal;
                        StockTakeLocalData.Add(stockTakeModule);
                    }
                    LordaliaLocalDB.Instance.InsertMultiStockTakeLocalDataTotal(StockTakeLocalData);
                    AuditController.AuditLog("MultiStockTake", "Saved LocalDatabase Data  " + JsonConvert.SerializeObject(StockTakeLocalData).ToString(), UniqueIdString.ToString());
                    // After the save, the in-memory lines are dropped and the screen closes. The
                    // stored rows remain on the device.
                    StockData.Clear();
                    RunSpinner = false;
                    await Application.Current.MainPage.Navigation.PopModalAsync(true);


                }
                catch (Exception)
                {
                    // A failed save leaves StockData as it was and the screen open.
                    RunSpinner = false;
                }
            }
        }

        private bool _kb = false;

        /// <summary>
        /// The scan handler and the batch message handler both set it back to false when they
        /// finish.
        /// </summary>
        public bool KB
        {
            get { return _kb; }
            set
            {
                _kb = value;
                OnPropertyChanged("KB");
            }
        }

        private string scanedText;
        /// <summary>
        /// The setter never stores the value, so the getter always returns null. Every non-null
        /// assignment, including the same code twice, runs a full scan.
        /// </summary>
        public string ScanedText
        {
            get { return scanedText; }
            set
            {
                if (value != null)
                {
                    AssignScannedItemToList(value);
                }
            }
        }

        private decimal quantity = decimal.Zero;
        /// <summary>
        /// Raises a change only when the value actually differs.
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
            get { return _processText; }
            set
            {
                _processText = value;
                OnPropertyChanged("ProcessText");
            }
        }
        private string _DeviceID;

        public string DeviceID
        {
            get
            {
                return _DeviceID;
            }
            set
            {
                _DeviceID = value;
                OnPropertyChanged("DeviceID");
            }
        }
        private ObservableCollection<MultiStockTakeModule> _StockTakeLocalData;
        public ObservableCollection<MultiStockTakeModule> StockTakeLocalData
        {
            get
            {
                return _StockTakeLocalData;
            }
            set
            {
                if (value != null)
                {
                    _StockTakeLocalData = value;
                    OnPropertyChanged("StockTakeLocalData");
                }
            }

        }
        private ObservableCollection<MultiStockTakeModule> _StockData;
        /// <summary>
        /// The counted lines for this session. New and updated lines are inserted at index 0, and
        /// each change is mirrored to the local database.
        /// </summary>
        public ObservableCollection<MultiStockTakeModule> StockData
        {
            get
            {
                return _StockData;
            }

            set
            {
                _StockData = value;
                OnPropertyChanged("StockData");
            }
        }
        private ObservableCollection<StockSkuCodeListdata> skuData;
        public ObservableCollection<StockSkuCodeListdata> SkuData
        {
            get
            {
                return skuData;
            }

            set
            {
                skuData = value;
                OnPropertyChanged("SkuData");
            }
        }

        int _ItemCount = 0;
        /// <summary>
        /// Raises a change only when the value differs. Scans that only update an existing line
        /// leave it unchanged.
        /// </summary>
        public int ItemCount
        {
            get
            { return _ItemCount; }

            set
            {
                if (_ItemCount != value)
                {
                    _ItemCount = value;
                    OnPropertyChanged("ItemCount");
                }
            }
        }

        private ObservableCollection<UniqueIdModel> _UnqiueIdData;
        public ObservableCollection<UniqueIdModel> UnqiueIdData
        {
            get
            {
                return _UnqiueIdData;
            }
            set
            {
                _UnqiueIdData = value;
                OnPropertyChanged("UnqiueIdData");
            }
        }


        private int _UniqueIdString = 0;
        /// <summary>
        /// Stays 0 until ReadUniqueId stores the first id from the server. It tags every audit
        /// entry and the submit payload.
        /// </summary>
        public int UniqueIdString
        {
            get
            {
                return _UniqueIdString;
            }
            set
            {
                if (_UniqueIdString != value)
                {
                    _UniqueIdString = value;
                    OnPropertyChanged("UniqueIdString");
                }
            }
        }
        private ObservableCollection<UserWiseDataModel> _UserWiseDataCollection;
        /// <summary>
        /// This user's and device's earlier counts read from the server. Entries leave it when they
        /// are rescanned, when they match a restored line, or when SUBMIT merges them.
        /// </summary>
        public ObservableCollection<UserWiseDataModel> UserWiseDataCollection
        {
            get
            {
                return _UserWiseDataCollection;
            }
            set
            {
                _UserWiseDataCollection = value;
                OnPropertyChanged("UserWiseDataCollection");
            }
        }
        public Command LoadTypes { get; set; }
        /// <summary>
        /// Static, like EanCodeStatic. They hold the codes of the last line taken from the earlier
        /// data and are cleared after a successful submit.
        /// </summary>
        public static string SkuCodeStatic { get; set; }
        public static string EanCodeStatic { get; set; }

        /// <summary>
        /// Many async methods set and clear this flag, and nothing counts them, so whichever one
        /// finishes last decides whether the spinner shows.
        /// </summary>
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
        public bool IsPostButtonEnableDisable
        {
            get
            {
                return isPostButtonEnableDisable;
            }

            set
            {
                isPostButtonEnableDisable = value;
                OnPropertyChanged("IsPostButtonEnableDisable");
            }
        }
        public bool IsReturnButtonEnable
        {
            get
            {
                return isReturnButtonEnable;
            }

            set
            {
                isReturnButtonEnable = value;
                OnPropertyChanged("IsReturnButtonEnable");
            }
        }
        /// <summary>
        /// Handles one scanned code. Lookups run in a fixed order: first the earlier-session
        /// counts, then the current lines, then the server. The first source that matches decides
        /// the result.
        /// </summary>
        public async void AssignScannedItemToList(string strScannedItem)
        {
            RunSpinner = true;
            bool _keepLoop=true;
            FirsttimeScannedSku = strScannedItem;
            // First scan on this screen: UserDataPost is started but not awaited, and the scan is
            // dropped here. It is replayed by UserDataPost once the server accepts the user, after
            // the gate has turned off.
            if (StatusSendFirst == true)
            {
                UserDataPost();
                    KB = false;
                    RunSpinner = false;
                    //unsubscribe the messagicenter
                    MessagingCenter.Send("LordaliaPo", "StockTakeMulti", false);
                    MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "StockTakeMulti");
                return;
            }
            try
            {

                // The code matches either the SKU or the EAN, ignoring case.
                var vmItemDataExists = UserWiseDataCollection.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower()).ToList();

                if (SkuCodeStatic != strScannedItem || EanCodeStatic!=strScannedItem)
                {
                    _keepLoop=true;
                }
                if (vmItemDataExists.Any())
                {
                    if (_keepLoop==true)
                    {
                        // DisplayAlert returns true for the first button, "ADD". The prompt shows
                        // the sum over all matching earlier entries, but only the first entry is
                        // taken and removed.
                        if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Confirmation", "This Item is already scanned with  " + (vmItemDataExists.Sum(a => a.StockTakeQty)) + "Do you want?", "ADD", "REPLACE"))
                            {
                                var itemdataEXISTING = vmItemDataExists.FirstOrDefault();
                                int itemindex = UserWiseDataCollection.IndexOf(itemdataEXISTING);
                                var vmItemData = new MultiStockTakeModule();
                                vmItemData.Id = Guid.NewGuid().ToString();
                                vmItemData.SkuCode = itemdataEXISTING.SkuCode;
                                vmItemData.SkuLongName = itemdataEXISTING.SkuLongName;
                                vmItemData.AllowDecimal = itemdataEXISTING.AllowDecimal;
                                // ADD continues from the earlier count. With StockTakeQty 4.7, a
                                // whole-number item becomes 4 + 1 = 5, while a decimal item
                                // becomes 5.7.
                                if (vmItemData.AllowDecimal==false)
                                {
                                    vmItemData.Qty = decimal.Truncate(itemdataEXISTING.StockTakeQty) + 1;
                                }
                                else
                                {
                                    vmItemData.Qty = itemdataEXISTING.StockTakeQty + 1;
                                }
                                                            
                            vmItemData.EanCode = itemdataEXISTING.EanCode;
                                vmItemData.BatchNo = itemdataEXISTING.BatchNo;
                                // Marks the line as batched when the earlier entry had a batch
                                // number. The expiry date is left blank.
                                vmItemData.BatchFlag = !string.IsNullOrEmpty(itemdataEXISTING.BatchNo);
                                vmItemData.ExpiryDate = "";
                                vmItemData.Qoh = itemdataEXISTING.CurrentQty;
                                vmItemData.Variance = vmItemData.Qoh - vmItemData.Qty;
                                // Removing the earlier entry keeps SUBMIT from sending it a second
                                // time next to the new line.
                                UserWiseDataCollection.RemoveAt(itemindex);
                                StockData.Insert(0, vmItemData);
                                 LordaliaLocalDB.Instance.InsertMultiStockTakeLocalData(vmItemData);
                                AuditController.AuditLog("MultiStockTake", "Confirmed Pressed ADD, Item is Scanned and This SKUCode " + itemdataEXISTING.SkuCode + " and Allowdecimal is " + vmItemData.AllowDecimal.ToString()+ " and StockTake QTY " + vmItemData.Qty.ToString() + " ", UniqueIdString.ToString());
                                SkuCodeStatic = vmItemData.SkuCode;
                                EanCodeStatic = vmItemData.EanCode;
                                _keepLoop = false;
                            }
                        else
                            {
                                var itemdataEXISTING = vmItemDataExists.FirstOrDefault();
                                int itemindex = UserWiseDataCollection.IndexOf(itemdataEXISTING);
                                var vmItemData = new MultiStockTakeModule();
                                vmItemData.Id = Guid.NewGuid().ToString();
                                vmItemData.SkuCode = itemdataEXISTING.SkuCode;
                                vmItemData.SkuLongName = itemdataEXISTING.SkuLongName;
                                vmItemData.AllowDecimal = itemdataEXISTING.AllowDecimal;
                                vmItemData.EanCode = itemdataEXISTING.EanCode;
                                vmItemData.BatchNo = itemdataEXISTING.BatchNo;
                                vmItemData.BatchFlag = !string.IsNullOrEmpty(itemdataEXISTING.BatchNo);
                                vmItemData.ExpiryDate = "";
                                vmItemData.Qoh = itemdataEXISTING.CurrentQty;
                                // REPLACE always starts the line at 1, whether or not decimals are
                                // allowed. The earlier count is dropped, so with Qoh 10 the
                                // variance is 9.
                                if (vmItemData.AllowDecimal == false)
                                {
                                    vmItemData.Qty = 1;
                                }
                                else
                                {
                                    vmItemData.Qty =  1;
                                }
                                vmItemData.Variance = vmItemData.Qoh - vmItemData.Qty;
                                UserWiseDataCollection.RemoveAt(itemindex);
                                StockData.Insert(0, vmItemData);
                                LordaliaLocalDB.Instance.InsertMultiStockTakeLocalData(vmItemData);
                                AuditController.AuditLog("MultiStockTake", "Confirmed Pressed REPLACE, Item is Scanned and This SKUCode " + itemdataEXISTING.SkuCode + " and Allowdecimal is " + vmItemData.AllowDecimal.ToString() + " and StockTake QTY " + vmItemData.Qty.ToString() + " ", UniqueIdString.ToString());
                                SkuCodeStatic = vmItemData.SkuCode;
                                EanCodeStatic = vmItemData.EanCode;
                                _keepLoop = false;
                            }
                        // Returning here skips the later lookups. The finally block still resets
                        // the flags and sends the message.
                        ItemCount = StockData.Count();
                        IsReturnButtonEnable = false;
                        return;
                    }

                }

                var dataExists = StockData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower()).ToList();
                if (dataExists.Any())
                {
                    var itemdata = dataExists.FirstOrDefault();
                    if (itemdata.SkuCode.ToLower() == strScannedItem.ToLower() || itemdata.EanCode.ToLower() == strScannedItem.ToLower())
                    {
                        // Batched items go through the batch popup, and the chosen batch comes
                        // back through the "SendBatchStocktData" message handled in the
                        // constructor.
                        if (itemdata.BatchFlag)
                        {
                            await PopupNavigation.Instance.PushAsync(new StockTakeBatchMulti( new StockTakeMultiBatchViewModel(itemdata, itemdata.SkuCode))); //for opening popup animations
                        }
                        else
                        {
                            MultiStockTakeModule stockm = new MultiStockTakeModule();
                            stockm.SkuCode = itemdata.SkuCode;
                            stockm.EanCode = itemdata.EanCode;
                            stockm.Qty = decimal.One;
                            stockm.BatchNo = "";
                            if (StockData.Count() > 0)
                            {
                                // The first current line with this code gets one more unit and is
                                // moved to the top under a new Id. For example, Qty 3 becomes 4.
                                var existingLines = _StockData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower());
                                if (existingLines.Count() > 0)
                                {
                                    int ini = StockData.IndexOf(existingLines.FirstOrDefault());
                                    existingLines.FirstOrDefault().Qty = existingLines.FirstOrDefault().Qty + 1;
                                    StockData[ini] = existingLines.FirstOrDefault();
                                    // Finds the stored row by the scanned code and deletes it by
                                    // its Id, so the store holds only the updated copy inserted
                                    // below.
                                    var ll = LordaliaLocalDB.Instance.GetMultiStockLocalData(strScannedItem);
                                    var del = new MultiStockTakeModule();
                                    del.Id = Guid.NewGuid().ToString();
                                    del.SkuCode = existingLines.FirstOrDefault().SkuCode;
                                    del.SkuLongName = existingLines.FirstOrDefault().SkuLongName;
                                    
                                    del.EanCode = (string.IsNullOrEmpty(existingLines.FirstOrDefault().EanCode)) ? "" : existingLines.FirstOrDefault().EanCode;
                                    del.HSNCode = existingLines.FirstOrDefault().HSNCode;
                                    del.BatchFlag = existingLines.FirstOrDefault().BatchFlag;
                                    del.MultipriceId = existingLines.FirstOrDefault().MultipriceId;
                                    del.AllowDecimal = existingLines.FirstOrDefault().AllowDecimal;
                                    del.Qoh = existingLines.FirstOrDefault().Qoh;
                                    // The updated copy always has an empty batch number, since
                                    // this branch handles only items without batches.
                                    del.BatchNo = "";
                                    del.Qty = existingLines.FirstOrDefault().Qty;
                                    del.Variance = (del.Qoh - del.Qty);
                                    LordaliaLocalDB.Instance.DeleteMultiStockLocalDataSingle(ll.FirstOrDefault().Id);
                                    StockData.RemoveAt(ini); 
                                    StockData.Insert(0, del);
                                    LordaliaLocalDB.Instance.InsertMultiStockTakeLocalData(del);
                                    RunSpinner = false;
                                }
                                player.Play();
                                KB = false;
                               
                                return;
                            }
                        }
                    }
                    else
                    {
                        playerbeep.Play();
                        await Application.Current.MainPage.DisplayAlert("Alert", "Invalid Data", "Return");
                    }
                }
                else
                {
                    // The code is not in any list yet, so it is looked up on the server. This
                    // needs a working connection.
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        ProcessText = "Checking Mobile Data";
                        var reachable = await CrossConnectivity.Current.IsRemoteReachable("https://google.com");
                        if (reachable == true)
                        {
                            RunSpinner = true;
                            var client = new HttpClient();
                            client.Timeout = System.TimeSpan.FromMinutes(20);
                            string uri = string.Empty;
                            TenantAPIURLInfo TenantURL = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                            // Escapes the scanned text, so characters such as '&' or spaces in a
                            // code cannot break the query string.
                            uri = TenantURL.TenantAPIUrl + "/api/StockTakeApi/StockskuCodeGet?zumo-api-version=2.0.0" + "&LocCode=" + TenantURL.LocCode + "&Readtype=skucodelist&strParameter=" + Uri.EscapeDataString(strScannedItem);
                            var response = await client.GetAsync(new Uri(uri));
                            RunSpinner = true;
                            if (response.IsSuccessStatusCode)
                            {
                                string content = response.Content.ReadAsStringAsync().Result;
                                // The body is a JSON string holding a JSON array. The text "[]"
                                // means the server found no match.
                                if (content.Length > 0)
                                {
                                    string resultstring = JsonConvert.DeserializeObject<string>(content);
                                    if (resultstring != "[]")
                                    {
                                        // When the server returns several items, only the first
                                        // one becomes the line.
                                        var data = JsonConvert.DeserializeObject<ObservableCollection<StockSkuCodeListdata>>(resultstring);
                                        MultiStockTakeModule stockm = new MultiStockTakeModule();
                                        stockm.Id = Guid.NewGuid().ToString();
                                        stockm.SkuCode = data.FirstOrDefault().SkuCode;
                                        stockm.SkuLongName = data.FirstOrDefault().SkuLongName;
                                        stockm.EanCode = (string.IsNullOrEmpty(data.FirstOrDefault().EanCode)) ? "" : data.FirstOrDefault().EanCode;
                                        stockm.HSNCode = data.FirstOrDefault().HSNCode;
                                        stockm.BatchFlag = data.FirstOrDefault().BatchFlag;
                                        stockm.MultipriceId = data.FirstOrDefault().MultipriceId;
                                        stockm.AllowDecimal = data.FirstOrDefault().AllowDecimal;
                                        stockm.Qoh = data.FirstOrDefault().Qoh;
                                        stockm.BatchNo = "";
                                        stockm.Qty = decimal.One;
                                        // A new line starts at 1, so its variance is on-hand minus
                                        // one. For example, Qoh 12 gives Variance 11.
                                        stockm.Variance = (stockm.Qoh - stockm.Qty);
                                        if (StockData.Count() > 0)
                                        {
                                            var existingLines = _StockData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower());
                                            if (existingLines.Count() > 0)
                                            {
                                                stockm.Qty = existingLines.FirstOrDefault().Qty + 1;
                                                StockData.Remove(existingLines.FirstOrDefault());
                                                player.Play();

                                            }
                                        }
                                        // Batched items are not stored here. The popup's message
                                        // adds them once a batch is chosen.
                                        if (data.FirstOrDefault().BatchFlag)
                                        {
                                            stockm.BatchNo = "";
                                            stockm.ExpiryDate = "";
                                            stockm.BatchType = "";
                                            stockm.NoOfDays = "";
                                            stockm.BatchId = "";
                                            await PopupNavigation.Instance.PushAsync(new StockTakeBatchMulti( new StockTakeMultiBatchViewModel(stockm, stockm.SkuCode))); //for opening popup animations
                                            return;
                                        }
                                        // Inserted at the top and stored locally at once, so a
                                        // closed app keeps the scan.
                                        StockData.Insert(0, stockm);
                                        LordaliaLocalDB.Instance.InsertMultiStockTakeLocalData(stockm);

                                        AuditController.AuditLog("MultiStockTake", "AssignScannedItemToList Method, Scanned SKUCode " + stockm.SkuCode + " and SKULongName " + stockm.SkuLongName + " and Allowdecimal is " + stockm.AllowDecimal + " and StockTake QTY " + stockm.Qty + " ", UniqueIdString.ToString());
                                        player.Play();
                                        ItemCount = StockData.Count();
                                    }
                                    else
                                    {
                                        playerbeep.Play();
                                        // Unknown codes beep and show a message, and no line is
                                        // added.
                                        await Application.Current.MainPage.DisplayAlert("Info", "SKU/EAN is not found", "Return");
                                        RunSpinner = false;
                                        //unsubscribe the messagicenter
                                        MessagingCenter.Send("LordaliaPo", "StockTakeMulti", false);
                                        MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "StockTakeMulti");
                                    }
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
                        // Offline lookups fail here. Codes already in the earlier data or the
                        // current lines still work without a connection.
                        pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                        ProcessText = string.Empty;

                    }
                }
            }
            catch (Exception Exc)
            {
                // The error is both logged and shown, and the finally block below still runs.
                AuditController.AuditLog("MultiStockTake", "AssignScannedItemToList Method with Exception " + Exc.Message, UniqueIdString.ToString());
                pv.PopupAlertMethod("Alert", "Something went Wrong " + Exc.Message, "Return");
            }
            finally
            {
                // Runs after every scan that reached the try block, including the early returns,
                // and resets KB and the spinner.
                KB = false;
                RunSpinner = false;
                //unsubscribe the messagicenter - main instances
                MessagingCenter.Send("LordaliaPo", "StockTakeMulti", false);
                MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "StockTakeMulti");
            }


        }
        /// <summary>
        /// Starts ReadUniqueId from the constructor without waiting. The id arrives later through
        /// UniqueIdString.
        /// </summary>
        public async void ReadUnique()
        {
            await ReadUniqueId();//global variable UniqueIdString
        }
        /// <summary>
        /// Asks the server for the session id for this location. The first id in the returned list
        /// is used, and an empty list or a failure leaves UniqueIdString at 0.
        /// </summary>
        public async Task<string> ReadUniqueId()
        {
            RunSpinner = true;
            try
            {
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    var reachable = await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable("https://google.com");
                    if (reachable == true)
                    {
                        var client = new HttpClient();
                        client.Timeout = System.TimeSpan.FromMinutes(20);
                        string uri = string.Empty;
                        TenantAPIURLInfo TenantURL = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        RunSpinner = true;
                        uri = TenantURL.TenantAPIUrl + "/api/StockTakeApi/ReadUniqueId?zumo-api-version=2.0.0" + "&LocCode=" + TenantURL.LocCode + "&Readtype=UniqueId&strParameters=" + string.Empty + "" + "&strEmpty=" + string.Empty + "" + "&strEmptyUniqueid=" + string.Empty;
                        var response = await client.GetAsync(new Uri(uri));
                        if (response.IsSuccessStatusCode)
                        {
                            string content = response.Content.ReadAsStringAsync().Result;
                            if (content.Length > 0)
                            {
                                string resultstring = JsonConvert.DeserializeObject<string>(content);
                                // "[]" means there is no id yet. Both collections and
                                // UniqueIdString then keep their current values.
                                if (resultstring != "[]")
                                {
                                    var data = JsonConvert.DeserializeObject<ObservableCollection<UniqueIdModel>>(resultstring);
                                    UnqiueIdData = data;
                                    if (UnqiueIdData.Any())
                                    {
                                        UniqueIdString = UnqiueIdData.FirstOrDefault().UniqueId;
                                    }
                                }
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
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                RunSpinner = false;
                // Logged in the finally block, so the audit log records 0 whenever no id was
                // obtained.
                AuditController.AuditLog("MultiStockTake", "ReadUniqueId Method Called And User UniqueID " + UniqueIdString.ToString() + " ", UniqueIdString.ToString());
            }
            return null;
        }
        /// <summary>
        /// Leaves out of UserWiseDataCollection each earlier line whose SKU and batch a line restored
        /// from the phone already has, so SUBMIT does not send it beside that line.
        /// </summary>
        public void DropRestoredUserWiseData()
        {
            // Copied to a list before removing, so the collection is not changed while it is being
            // enumerated. Null batch numbers count as empty, so SKU "a1" with no batch matches a
            // restored "A1" with batch "".
            foreach (var item in UserWiseDataCollection.Where(a => StockData.Any(s => s.SkuCode.ToLower() == a.SkuCode.ToLower() && (s.BatchNo ?? "").ToLower() == (a.BatchNo ?? "").ToLower())).ToList())
                UserWiseDataCollection.Remove(item);
        }
        /// <summary>
        /// Started by ReadIMEI once the device id is known. It loads the earlier counts for this
        /// user and device, then drops those already covered by lines in StockData.
        /// </summary>
        public async void ReadUserWiseData(string DeviceId)
        {
            try
            {
                RunSpinner = true;
                if (CrossConnectivity.Current.IsConnected)
                {
                    var reachable = await CrossConnectivity.Current.IsRemoteReachable("https://google.com");
                    if (reachable == true)
                    {
                        var client = new HttpClient();
                        client.Timeout = System.TimeSpan.FromMinutes(20);
                        string uri = string.Empty;
                        RunSpinner = true;
                        TenantAPIURLInfo TenantURL = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        // The query carries the user id and the device id. The other named
                        // parameters are sent empty.
                        uri = TenantURL.TenantAPIUrl + "/api/StockTakeApi/ReadUserWiseData?zumo-api-version=2.0.0" + "&LocCode=" + TenantURL.LocCode + "&Readtype=UniqueId&strParameters=" + LordaliaLocalDB.UserId + "&strDeviceId=" + DeviceId + "&strEmptyUniqueid=" + string.Empty + "&strUserwisedata=" + string.Empty + "&strReadalldata=" + string.Empty;
                        var response = await client.GetAsync(new Uri(uri));
                        if (response.IsSuccessStatusCode)
                        {
                            string content = response.Content.ReadAsStringAsync().Result;
                            if (content.Length > 0)
                            {
                                string resultstring = JsonConvert.DeserializeObject<string>(content);
                                if (resultstring != "[]")
                                {
                                    var data = JsonConvert.DeserializeObject<ObservableCollection<UserWiseDataModel>>(resultstring);
                                    // Replaces the whole collection, so earlier entries that were
                                    // changed locally before this answer arrived are overwritten.
                                    UserWiseDataCollection = data;
                                    DropRestoredUserWiseData();
                                }
                            }
                        }
                    }
                    else
                    {
                        // The alert is not awaited, so the finally block clears the spinner while
                        // the message is still showing.
                        _ = Application.Current.MainPage.DisplayAlert("Network", "Bad internet connectivity", "OK");
                    }
                }
                else
                {
                    _ = Application.Current.MainPage.DisplayAlert("Network Error", "You don't have internet connection", "OK");
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RunSpinner = false;
            }
        }

        /// <summary>
        /// Registers that this user and device are scanning under the current session id. If the
        /// server replies "already", the gate stays closed. Otherwise it opens and the held scan is
        /// replayed.
        /// </summary>
        public  async void UserDataPost()
        {
            string url = "";
            HttpContent httpContent = null;
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Takes the location from LordaliaLocalDB.Tenantdata and the URL from
                    // Constants.ApplicationURL, not from the tenant info that the other calls
                    // read.
                    httpContent = new StringContent(JsonConvert.SerializeObject(new UserScanStatusModel() { LocCode = LordaliaLocalDB.Tenantdata.LocCode , DeviceId = DeviceID, UserId = LordaliaLocalDB.UserId, UniqueId = UniqueIdString }), Encoding.UTF8, "application/json");
                    url = Constants.ApplicationURL + "/api/StockTakeApi/UserScanningStatuskUpdate?ZUMO-API-VERSION=2.0.0" + "&approvalModule=" + string.Empty + "&strEmpt=" + string.Empty + "&strEmptyStock=" + string.Empty + "&strMultiStockTake=" + string.Empty + "&strApprovalStock=" + string.Empty + "&userScanData=" + string.Empty;
                    var client = new HttpClient();
                    client.Timeout = System.TimeSpan.FromMinutes(20);
                    var response = await client.PostAsync(new Uri(url), httpContent);

                    if (response.IsSuccessStatusCode)
                    {
                        string result = JsonConvert.DeserializeObject<string>(response.Content.ReadAsStringAsync().Result);
                        if (result.ToString().ToLower().Contains("already"))
                        {
                            await App.Current.MainPage.DisplayAlert("Alert", result.ToString().ToUpper(), "Return");
                            // Keeps the gate closed, so each later scan posts this status again
                            // and is dropped until the server accepts.
                            StatusSendFirst = true;
                        }
                        else
                        {
                            StatusSendFirst = false;
                            // Replays the held scan. With the gate now open, it goes through the
                            // normal lookup path.
                            AssignScannedItemToList(FirsttimeScannedSku);
                        }
                    }
                    // Logged only when the device reports a connection. Offline scans leave the
                    // gate closed and are dropped without a message.
                    AuditController.AuditLog("MultiStockTake", "UserDataPost Method and Status is " + StatusSendFirst.ToString(), UniqueIdString.ToString());
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reads the device id, asking for phone permission first if it has not been granted. It
        /// then starts ReadUserWiseData with that id.
        /// </summary>
        public async void ReadIMEI()
        {
            RunSpinner = true;
            try
            {
                string uniqueId = string.Empty;

                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Phone);
                if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Phone });

                    //Best practice to always check that the key exists
                    if (results.ContainsKey(Permission.Phone))
                        status = results[Permission.Phone];

                    // Without the permission the id is not read.
                    if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                        return;
                }
                // The id comes from the platform's IServiceImei implementation. A null result
                // throws on ToString and is swallowed by the empty catch.
                uniqueId = DependencyService.Get<TalriTra.Interfaces.IServiceImei>().GetImei();
                DeviceID = uniqueId.ToString();
                // Not awaited, so the audit entry below is written before the earlier counts
                // arrive.
                ReadUserWiseData(DeviceID);
                AuditController.AuditLog("MultiStockTake", "Reading DeviceId " + DeviceID + " ", UniqueIdString.ToString());
            }
            catch (Exception)
            {
            }
            finally
            {
                // The spinner is cleared even on the permission-denied return, which leaves
                // DeviceID unset.
                RunSpinner = false;
            }
        }
        //Audit (Activity logs) data POST here
        public async void POSTAuditData(ObservableCollection<AuditController.AuditMobile> auditMobile)
        {
            try
            {
                string url = "";
                HttpContent httpContent = null;
                if (CrossConnectivity.Current.IsConnected)
                {
                    httpContent = new StringContent(JsonConvert.SerializeObject(auditMobile), Encoding.UTF8, "application/json");
                    url = Constants.ApplicationURL + "/api/StockTakeApi/AuditDataPOST?ZUMO-API-VERSION=2.0.0";
                    // A new HttpClient is made for this call, with the same long timeout used by
                    // the other requests.
                    var response = await new HttpClient { Timeout = TimeSpan.FromMinutes(20) }.PostAsync(new Uri(url), httpContent);
                    if (response.IsSuccessStatusCode)
                    {
                        string result = JsonConvert.DeserializeObject<string>(response.Content.ReadAsStringAsync().Result);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Upload failures are written back into the local audit log.
                AuditController.AuditLog("Lordalia Payment", "Exception at payment tender event in SMS/Email  with error :" + ex.Message);
            }
        }



    }
}
