/*
 * Drives a transfer-in screen. A location chosen elsewhere arrives by message, and LoadTypes
 * fetches the transfer numbers for it. Picking a transfer number starts TIReasonLoad and
 * TIListLoad, which fill ReasonCode and the TIData lines. Each scan, or each batch chosen in the
 * batch popup, adds one to a line's Qty and moves that line to the top. SubmitCommand posts every
 * line to the tenant API, or, when the device has no connection at all, LocalDBSave can store the
 * lines in the local database. ToLocation and SelectedTOutNo must both be set before a submit can
 * succeed, and RunSpinner and IsPostButtonEnableDisable are shared busy flags that every flow sets
 * and resets.
 */
using TalriTra.DB;
using TalriTra.Models.TI;
using TalriTra.Models.TO;
using TalriTra.Pages;
using TalriTra.SqliteModel;
using TalriTra.Views.TI;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.SimpleAudioPlayer;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TalriTra.ViewModels.TI
{
    /// <summary>
    /// Preserve with AllMembers asks the Xamarin linker to keep every member, so properties that
    /// are reached only through bindings are not stripped from linked builds.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class TIViewModel : ViewModelBase
    {
        #region Class Variable
        /// <summary>
        /// One popup helper serves every alert and confirmation in this view model.
        /// </summary>
        private Popup_ViewModel pv = new Popup_ViewModel();
        #endregion
        #region Property Members
        /// <summary>
        /// Backs the busy indicator. The setter raises PropertyChanged on every assignment, even
        /// when the value does not change.
        /// </summary>
        private bool _runSpinner;
        public bool RunSpinner
        {
            set
            {
                _runSpinner = value;
                OnPropertyChanged("RunSpinner");
            }
            get { return _runSpinner; }
        }

        /// <summary>
        /// Set to false while a request or prompt is running, so repeated taps cannot start a
        /// second one, and set back to true when a flow ends.
        /// </summary>
        private bool isPostButtonEnableDisable;
        public bool IsPostButtonEnableDisable
        {
            set
            {
                isPostButtonEnableDisable = value;
                OnPropertyChanged("IsPostButtonEnableDisable");
            }
            get { return isPostButtonEnableDisable; }
        }

        /// <summary>
        /// Set to false in the constructor and after each non-batch scan. Nothing else in this
        /// class reads it.
        /// </summary>
        private bool _kb;
        public bool KB
        {
            set
            {
                _kb = value;
                OnPropertyChanged("KB");
            }
            get { return _kb; }
        }

        /// <summary>
        /// A null value is ignored. Any other value is processed before it is stored. There is no
        /// equality check, so writing the same code twice counts it twice: scanning "ABC" two times
        /// adds 2 to the matching line's Qty.
        /// </summary>
        private string scanedText;
        public string ScanedText
        {
            set
            {
                if (value != null)
                {
                    // AssignScannedItemToList is async void, so the setter goes on at its first
                    // await. A scan that opens the batch popup may still be running when the
                    // property notifies.
                    AssignScannedItemToList(value);
                    scanedText = value;
                    OnPropertyChanged("ScanedText");
                }
            }
            get { return scanedText; }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        private Decimal qty;
        public Decimal Qty
        {
            set
            {
                if (qty != value)
                {
                    qty = value;
                    OnPropertyChanged("Qty");
                }
            }
            get { return qty; }
        }

        /// <summary>
        /// Shows which connectivity check is running. It is emptied when the device reports no
        /// connection.
        /// </summary>
        private string _processText;
        public string ProcessText
        {
            set
            {
                _processText = value;
                OnPropertyChanged("ProcessText");
            }
            get { return _processText; }
        }

        public Command SubmitCommand { get; set; }
        public Command DeleteCommand { get; set; }
        public Command ReturnCommand { get; set; }
        /// <summary>
        /// Working buffer for LocalDBSave. It is cleared and refilled on each save, so it only ever
        /// holds the rows of one save.
        /// </summary>
        private ObservableCollection<TISqlModel> tiLocalData;
        /// <summary>
        /// Null assignments are ignored, so the collection can never be replaced with null through
        /// this setter.
        /// </summary>
        public ObservableCollection<TISqlModel> TILocalData
        {
            set
            {
                if (value != null)
                {
                    tiLocalData = value;
                    OnPropertyChanged("TILocalData");
                }
            }
            get { return tiLocalData; }
        }

        /// <summary>
        /// The lines of the selected transfer. TIListLoad fills it, scans and the batch message
        /// change Qty, SubmitCommand posts it and LocalDBSave stores it. Null assignments are
        /// ignored.
        /// </summary>
        private ObservableCollection<TransferInModel> tiData;
        public ObservableCollection<TransferInModel> TIData
        {
            set
            {
                if (value != null)
                {
                    tiData = value;
                    OnPropertyChanged("TIData");
                }
            }
            get { return tiData; }
        }

        /// <summary>
        /// Null assignments are ignored.
        /// </summary>
        private ObservableCollection<TInModel> tIPostData;
        public ObservableCollection<TInModel> TIPostData
        {
            set
            {
                if (value != null)
                {
                    tIPostData = value;
                    OnPropertyChanged("TIPostData");
                }
            }
            get { return tIPostData; }
        }

        /// <summary>
        /// Code of the location picked through the TInToLocation message. It is the Parameter in
        /// the transfer-number query, the LocCode in the line query and FromLoc in the post.
        /// SubmitCommand refuses to run while it is empty.
        /// </summary>
        private string toLocation;
        public string ToLocation
        {
            set
            {
                toLocation = value;
                OnPropertyChanged("ToLocation");
            }
            get { return toLocation; }
        }

        /// <summary>
        /// Filled from the first reason returned by TIReasonLoad.
        /// </summary>
        private string reasonDesc;
        public string ReasonDesc
        {
            set
            {
                reasonDesc = value;
                OnPropertyChanged("ReasonDesc");
            }
            get { return reasonDesc; }
        }

        /// <summary>
        /// Filled from the first reason returned by TIReasonLoad, sent as Remarks in the post, and
        /// emptied after a successful submit.
        /// </summary>
        private string reasonCode;
        public string ReasonCode
        {
            set
            {
                reasonCode = value;
                OnPropertyChanged("ReasonCode");
            }
            get { return reasonCode; }
        }

        private TransferInNo selectedTOutNo;
        /// <summary>
        /// A null value is ignored, so clearing a picker keeps the last transfer. The field is
        /// stored before the loaders run because both loaders read it. Neither loader is awaited,
        /// so the two requests overlap, and PropertyChanged fires once both have reached their
        /// first await.
        /// </summary>
        public TransferInNo SelectedTOutNo
        {
            set
            {
                if (value == null)
                    return;
                selectedTOutNo = value;
                TIReasonLoad();
                TIListLoad();
                OnPropertyChanged("SelectedTOutNo");
            }
            get { return selectedTOutNo; }
        }

        /// <summary>
        /// List of transfer numbers for ToLocation, replaced as a whole by LoadTypes. Unlike the
        /// other collections, its setter accepts null.
        /// </summary>
        private ObservableCollection<TransferInNo> transferInNo;
        public ObservableCollection<TransferInNo> TransferInNo
        {
            set
            {
                    transferInNo = value;
                    OnPropertyChanged("TransferInNo");
            }
            get { return transferInNo; }
        }

        /// <summary>
        /// Only stored and notified. No other code in this class reads it.
        /// </summary>
        private TransferInBatch selectedTIBatch;
        public TransferInBatch SelectedTIBatch
        {
            set
            {
                selectedTIBatch = value;
                OnPropertyChanged("SelectedTIBatch");
            }
            get { return selectedTIBatch; }
        }

        private TransferInModel _TInModelObj;
        public TransferInModel TInModelObj
        {
            set
            {
                _TInModelObj = value;
                OnPropertyChanged("TInModelObj");
            }
            get { return _TInModelObj; }
        }

        private string _LocationName;
        public string LocationName
        {
            set
            {
                _LocationName = value;
                OnPropertyChanged("LocationName");
            }
            get { return _LocationName; }
        }

        /// <summary>
        /// Set to the number of lines after TIListLoad loads them. Scans do not change it. The
        /// setter notifies only when the value changes.
        /// </summary>
        private int _ItemCount;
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
            get { return _ItemCount; }
        }

        /// <summary>
        /// Fetches the transfer numbers for ToLocation. The TInToLocation handler runs it.
        /// </summary>
        public Command LoadTypes { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the collections, subscribes to the two messages and builds the commands. The
        /// handlers and commands assume the collections already exist.
        /// </summary>
        public TIViewModel()
        {

            ItemCount = 0;
            IsPostButtonEnableDisable = true;
            RunSpinner = true;
            KB = false;
            // The collections are created before any subscription, so a handler never sees a null
            // list.
            TILocalData = new ObservableCollection<TISqlModel>();
            TIData = new ObservableCollection<TransferInModel>();
            TIPostData = new ObservableCollection<TInModel>();
            TransferInNo = new ObservableCollection<TransferInNo>();
            RunSpinner = false;
            // When another page picks a location, the handler stores its code and name and then
            // runs LoadTypes. Any exception is caught and dropped, with no alert.
            MessagingCenter.Subscribe<string, LocationsTOModel>("LordaliaTO", "TInToLocation", (sender, arg) =>
            {

                try
                {
                    ToLocation = arg.LocCode;
                    LocationName = arg.LocName;
                    // LoadTypes is assigned further down in this constructor. This works because
                    // the handler only runs when a message arrives, which is after construction
                    // has finished.
                    LoadTypes.Execute(null);
                }
                catch (Exception ex)
                {
                    return;
                }

            });

            // Handles the batch chosen in TIBatchPop. The matching line gets one more unit and
            // moves to the top, then the popup closes. For example, a line with Qty 2 at position
            // 4 ends with Qty 3 at position 0.
            MessagingCenter.Subscribe<string, TransferInModel>("LordaliaTI", "SendBatchTInData", async (sender, arg) =>
            {
                try
                {
                    // SkuCode and BatchNo are compared without regard to case. result is a
                    // deferred query, so each later FirstOrDefault runs it again over TIData. It
                    // still finds the same row after the increment, because the keys do not
                    // change.
                    var result = TIData.Where(a => a.SkuCode.ToLower() == arg.SkuCode.ToLower() && a.BatchNo.ToLower() == arg.BatchNo.ToLower());

                    var data = result.FirstOrDefault();
                    // When no row matches, data is null, IndexOf returns -1 and the indexer
                    // throws. The empty catch then drops the scan and leaves the popup open.
                    int index = TIData.IndexOf(data);
                    // The Qty change is made on the existing row object. The copy built below
                    // reads the increased value from that same row.
                    TIData[index].Qty = data.Qty + 1;



                    // The row is rebuilt as a new object so that removing it and inserting it at
                    // index 0 moves it to the top. Null or empty text fields become "".
                    TransferInModel Tindata = new TransferInModel();
                    Tindata.AllowDecimal = result.FirstOrDefault().AllowDecimal;
                    Tindata.BatchFlag = result.FirstOrDefault().BatchFlag;
                    Tindata.BatchId = string.IsNullOrEmpty(result.FirstOrDefault().BatchId) ? "" : result.FirstOrDefault().BatchId;
                    Tindata.BatchNo = string.IsNullOrEmpty(result.FirstOrDefault().BatchNo) ? "" : result.FirstOrDefault().BatchNo;
                    Tindata.BatchQty = result.FirstOrDefault().BatchQty;
                    Tindata.BatchType = string.IsNullOrEmpty(result.FirstOrDefault().BatchType) ? "" : result.FirstOrDefault().BatchType;
                    Tindata.EanCode = string.IsNullOrEmpty(result.FirstOrDefault().EanCode) ? "" : result.FirstOrDefault().EanCode;
                    // Only null is replaced, so an empty ExpiryDate is kept as it is. The fallback
                    // uses today's date in the "dd/MMM/yyy" pattern, which still prints a
                    // four-digit year in full.
                    Tindata.ExpiryDate = result.FirstOrDefault().ExpiryDate == null ? DateTime.Now.ToString("dd/MMM/yyy") : result.FirstOrDefault().ExpiryDate;
                    Tindata.HSNCode = string.IsNullOrEmpty(result.FirstOrDefault().HSNCode) ? "" : result.FirstOrDefault().HSNCode;
                    Tindata.LocCode = string.IsNullOrEmpty(result.FirstOrDefault().LocCode) ? "" : result.FirstOrDefault().LocCode;
                    Tindata.MultiPriceId = string.IsNullOrEmpty(result.FirstOrDefault().MultiPriceId) ? "" : result.FirstOrDefault().MultiPriceId;
                    Tindata.NoOfDays = string.IsNullOrEmpty(result.FirstOrDefault().NoOfDays) ? "" : result.FirstOrDefault().NoOfDays;
                    Tindata.Qoh = result.FirstOrDefault().Qoh;
                    Tindata.Qty = result.FirstOrDefault().Qty;
                    Tindata.Quantity = result.FirstOrDefault().Quantity;
                    Tindata.Remarks = string.IsNullOrEmpty(result.FirstOrDefault().Remarks) ? "" : result.FirstOrDefault().Remarks;
                    Tindata.SkuCode = string.IsNullOrEmpty(result.FirstOrDefault().SkuCode) ? "" : result.FirstOrDefault().SkuCode;
                    Tindata.SkuLongName = string.IsNullOrEmpty(result.FirstOrDefault().SkuLongName) ? "" : result.FirstOrDefault().SkuLongName;
                    Tindata.TOutNo = result.FirstOrDefault().TOutNo;
                    // The old row is removed before the copy is inserted. index was taken before
                    // the list changed, and inserting first would shift the row to index + 1.
                    TIData.RemoveAt(index);
                    TIData.Insert(0, Tindata);
                    // Plays the embedded avand.mp3 resource as the scan sound.
                    var stream = GetStreamFromFile("avand.mp3");

                    var player1 = CrossSimpleAudioPlayer.Current;
                    player1.Load(stream);
                    player1.Play();
                    // The batch popup is closed only after the count is applied and the sound is
                    // played. Then LordaliaTransferInScan is sent with false to the scan page.
                    await PopupNavigation.Instance.PopAsync(true);
                    MessagingCenter.Send("LordaliaPo", "LordaliaTransferInScan", false);
                }
                catch (Exception e)
                {

                }
            });
            #region commands
            LoadTypes = new Command(async () =>
            {
                IsPostButtonEnableDisable = true;
                try
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        ProcessText = "Checking Mobile Data";
                        // IsConnected only reports a network. This check also needs a public host
                        // to answer on port 80 within 5000 ms.
                        if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                        {
                            RunSpinner = true;
                            // Each call creates its own HttpClient with a 20-minute timeout.
                            var _httpClient = new HttpClient();
                            _httpClient.Timeout = TimeSpan.FromMinutes(20);
                            string uri = string.Empty;

                            TenantAPIURLInfo tenantdata = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                            // LocCode is the device's own tenant location, Readtype=tno asks for
                            // transfer numbers, and Parameter is the picked ToLocation.
                            uri = tenantdata.TenantAPIUrl + "/api/TransferIn/TIGet?zumo-api-version=2.0.0&LocCode=" + tenantdata.LocCode + "&Readtype=tno&Parameter=" + ToLocation + "";
                            var calibriInfo = await _httpClient.GetAsync(new Uri(uri));
                            if (calibriInfo.IsSuccessStatusCode)
                            {
                                // GetAsync buffers the body by default, so blocking on Result here
                                // only reads content that has already arrived.
                                var JData = calibriInfo.Content.ReadAsStringAsync().Result;
                                if (JData.Length > 0)
                                {
                                    // The body is a JSON string that contains JSON, so it is
                                    // decoded twice. For example, the body "\"[{...}]\"" first
                                    // becomes "[{...}]", which is then parsed into the list.
                                    var content = JsonConvert.DeserializeObject<string>(JData);
                                    if (content != "[]")
                                    {
                                        var TOutNumber = JsonConvert.DeserializeObject<ObservableCollection<TransferInNo>>(content);

                                        TransferInNo = TOutNumber;
                                        IsPostButtonEnableDisable = true;
                                        MessagingCenter.Unsubscribe<string, string>("LordaliaTO", "TInToLocation");
                                    }
                                    else
                                    {
                                        IsPostButtonEnableDisable = true;
                                    }
                                    RunSpinner = false;
                                }
                            }
                            else
                                pv.PopupAlertMethod("Alert", "Something went Wrong " + calibriInfo.ReasonPhrase, "Return");
                        }
                        else
                        {
                            pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        }
                        // Every connected path ends here, after an alert or not. The spinner
                        // stops, the button is enabled, and the return skips the offline branch.
                        RunSpinner = false;
                        IsPostButtonEnableDisable = true;
                        return;
                    }
                    else
                    {
                        // With no connection this only alerts. Nothing is saved locally here.
                        pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                        ProcessText = string.Empty;
                        IsPostButtonEnableDisable = true;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the request or the parsing stops the spinner and shows
                    // its message.
                    RunSpinner = false;
                    pv.PopupAlertMethod("Alert", "Something went Wrong " + ex.Message, "Return");
                }
            });

            // Closes the modal page. When lines are present, the user is asked first and the page
            // closes only on a true answer, so the scanned lines are kept otherwise.
            ReturnCommand = new Command(async () =>
            {
                IsPostButtonEnableDisable = false;
                if (TIData.Count() > 0)
                {
                    var response = pv.ClearMethod("Info", "This will clear your TransferIn Items,Are you sure?", "Ok", "Return");
                    Popup_View view = new Popup_View(response);
                    var res = await view.Show();
                    // The button is enabled again as soon as the prompt is answered, whatever the
                    // answer was.
                    IsPostButtonEnableDisable = true;
                    if (res)
                    {
                        IsPostButtonEnableDisable = true;

                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                }
                else
                {
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                }
            });

            // Checks run in this order: ToLocation is set, there are lines, at least one line has
            // Qty above zero, there is a connection, and a public host is reachable. Only then is
            // the post sent. For example, lines with Qty 0, 0 and 3 pass, while all zeros show
            // "Quantity is Required". Having no connection at all offers a local save instead.
            SubmitCommand = new Command(async () =>
            {
                try
                {
                    if (!string.IsNullOrEmpty(ToLocation))
                    {
                        IsPostButtonEnableDisable = false;
                        RunSpinner = true;
                        if (TIData.Count > 0)
                        {
                            IsPostButtonEnableDisable = false;
                            // One counted line is enough. The other lines are still posted with
                            // Qty 0.
                            if (TIData.Where(a => a.Qty > 0).Any())
                            {
                                IsPostButtonEnableDisable = false;
                                ProcessText = "Checking Internet Available Or not";
                                if (CrossConnectivity.Current.IsConnected)
                                {

                                    IsPostButtonEnableDisable = false;
                                    ProcessText = "Checking Mobile Data";
                                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                                    {
                                        IsPostButtonEnableDisable = false;
                                        string uri = "";
                                        HttpContent httpContent = null;
                                        try
                                        {
                                            IsPostButtonEnableDisable = false;
                                            TenantAPIURLInfo vaTenantData = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                                            // The body sends the whole TIData list, rows with Qty
                                            // 0 included, as JsonData. ReasonCode is sent as
                                            // Remarks. SelectedTOutNo must be set, or building the
                                            // body throws and the inner catch shows it.
                                            httpContent = new StringContent(JsonConvert.SerializeObject(new TInModelNew { LocCode = vaTenantData.LocCode, UserId = LordaliaLocalDB.UserId, FromLoc = ToLocation, Remarks = ReasonCode, ToutNo = SelectedTOutNo.TOutNo.ToString(), JsonData = TIData }), Encoding.UTF8, "application/json");
                                            uri = LordaliaLocalDB.Instance.GetTenantAPIURLInfo().TenantAPIUrl + "/api/TransferIn/Post?zumo-api-version=2.0.0";
                                            // A new HttpClient with a 20-minute timeout sends the
                                            // body to TransferIn/Post.
                                            HttpResponseMessage response = await new HttpClient() { Timeout = TimeSpan.FromMinutes(20) }.PostAsync(new Uri(uri), httpContent);
                                            if (response.IsSuccessStatusCode)
                                            {
                                                IsPostButtonEnableDisable = false;
                                                // The reply is again a JSON-encoded string. result
                                                // holds the server's message text.
                                                var result = JsonConvert.DeserializeObject<string>(response.Content.ReadAsStringAsync().Result);
                                                // Success is decided only by the message containing
                                                // "successfully", in any case. Any other message is
                                                // shown as Fail, and the lines stay on the page for
                                                // another try.
                                                if (result.ToString().ToLower().Contains("successfully"))
                                                {
                                                    IsPostButtonEnableDisable = false;

                                                    // The alert is awaited before anything else. Then
                                                    // the lines and ReasonCode are cleared and the
                                                    // message is spoken aloud. The print gets the
                                                    // message text and not the lines, so clearing the
                                                    // lines first does not affect it. The page closes
                                                    // only after printing finishes.
                                                    await Application.Current.MainPage.DisplayAlert("Success", result.ToString().ToUpper(), "Return");
                                                    RunSpinner = false;
                                                    TIData.Clear();
                                                    ReasonCode = "";
                                                    await TextToSpeech.SpeakAsync(result);
                                                    IsPostButtonEnableDisable = true;
                                                    await LordaliaTransactionPrints.PrintTransaction("TIN", vaTenantData.LocCode, result.ToString());
                                                    await Application.Current.MainPage.Navigation.PopModalAsync();
                                                }
                                                else
                                                {
                                                    // On Fail, the button is enabled before the alert so
                                                    // the user can resubmit.
                                                    IsPostButtonEnableDisable = true;
                                                    await Application.Current.MainPage.DisplayAlert("Fail", result.ToString().ToUpper(), "Return");
                                                    RunSpinner = false;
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
                                    // An unreachable server, a refused reply or an error gives the page back.
                                    RunSpinner = false;
                                    IsPostButtonEnableDisable = true;
                                }
                                else
                                {
                                    // LocalDBSave is async void and is not awaited, so the command
                                    // ends here. The save prompt resets the spinner and the button
                                    // itself.
                                    LocalDBSave();
                                }
                            }
                            else
                            {
                                pv.PopupAlertMethod("Info", "Quantity is Required Please Check Once", "Return");
                                IsPostButtonEnableDisable = true;
                                RunSpinner = false;
                            }
                        }
                        else
                        {
                            // There are no lines. The page is given back, the user is told, and
                            // LordaliaIndent is handled as the comment below says.
                            RunSpinner = false;
                            IsPostButtonEnableDisable = true;
                            await Application.Current.MainPage.DisplayAlert("Info", "Data is not found", "Return");
                            // This clears LordaliaIndent with false and then unsubscribes that
                            // message.
                            MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaIndent", false);
                            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                        }

                    }
                    else
                    {
                        // Nothing is sent until a location has been chosen.
                        await Application.Current.MainPage.DisplayAlert("Info", "Please Select TOLocation", "Return");

                        RunSpinner = false;
                        IsPostButtonEnableDisable = true;
                    }
                }
                catch (Exception e)
                {
                    // Catches exceptions from the checks themselves. The post has its own inner
                    // catch.
                    await Application.Current.MainPage.DisplayAlert("Catch", "Transfer In submmition this Error " + e.Message, "Return");
                }
            });
            #endregion


        }
        #endregion

        #region user-defined methods
        /// <summary>
        /// Loads the lines of SelectedTOutNo from TIDataGet. It is called from the SelectedTOutNo
        /// setter without being awaited. Success replaces TIData with a new collection and sets
        /// ItemCount.
        /// </summary>
        public async void TIListLoad()
        {
            // The transfer's lines are on the page already (restored from a local save), so they
            // keep their counts.
            if (TIData.Any(a => a.TOutNo == SelectedTOutNo?.TOutNo))
                return;
            // Lines from a different transfer do not stop the reload. They are replaced by the
            // lines of the new transfer.
            IsPostButtonEnableDisable = true;
            try
            {
                IsPostButtonEnableDisable = false;
                ProcessText = "Checking Internet Available Or not";
                if (CrossConnectivity.Current.IsConnected)
                {
                    ProcessText = "Checking Mobile Data";
                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        RunSpinner = true;
                        IsPostButtonEnableDisable = false;
                        var _httpClient = new HttpClient();
                        _httpClient.Timeout = TimeSpan.FromMinutes(20);
                        string uri = string.Empty;

                        TenantAPIURLInfo tenantdata = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                        // Here LocCode is the picked ToLocation, not the device location. The
                        // appended string.Empty adds nothing, so the query ends with an empty
                        // StrEmpty parameter and a trailing ampersand.
                        uri = tenantdata.TenantAPIUrl + "/api/TransferIn/TIDataGet?zumo-api-version=2.0.0&LocCode=" + ToLocation + "&ReadType=toutdata&Parameter=" + SelectedTOutNo.TOutNo + "&StrEmpty=&" + string.Empty + "";

                        var calibriInfo = await _httpClient.GetAsync(new Uri(uri));
                        RunSpinner = true;
                        IsPostButtonEnableDisable = false;
                        if (calibriInfo.IsSuccessStatusCode)
                        {
                            IsPostButtonEnableDisable = false;
                            var JData = calibriInfo.Content.ReadAsStringAsync().Result;
                            if (JData.Length > 0)
                            {
                                // The same double decoding as in LoadTypes: first the outer JSON
                                // string, then the list inside it.
                                var content = JsonConvert.DeserializeObject<string>(JData);
                                if (content != "[]")
                                {
                                    IsPostButtonEnableDisable = false;
                                    var TInData = JsonConvert.DeserializeObject<ObservableCollection<TransferInModel>>(content);
                                    // The whole collection is replaced, so later scans and submits
                                    // work on the new instance, and bindings hear of it through
                                    // TIData's PropertyChanged.
                                    TIData = TInData;

                                    ItemCount = TIData.Count;
                                    RunSpinner = false;
                                    IsPostButtonEnableDisable = true;
                                }
                                else
                                {
                                    IsPostButtonEnableDisable = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    // An empty reply clears the current collection in place.
                                    // ItemCount keeps its old value.
                                    TIData.Clear();
                                    IsPostButtonEnableDisable = true;
                                }

                                RunSpinner = false;
                                IsPostButtonEnableDisable = true;
                            }
                        }

                    }
                    else
                    {
                        // A failed reachability check only alerts. ProcessText is left as it was.
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        return;
                    }
                }
                else
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                    ProcessText = string.Empty;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Fetches the reasons for SelectedTOutNo from TIReason, using the device LocCode. It runs
        /// at the same time as TIListLoad, so their updates to the spinner and the button
        /// interleave, and the one that finishes last decides what the page shows.
        /// </summary>
        public async void TIReasonLoad()
        {
            IsPostButtonEnableDisable = true;
            try
            {
                IsPostButtonEnableDisable = false;
                ProcessText = "Checking Internet Available Or not";
                if (CrossConnectivity.Current.IsConnected)
                {
                    ProcessText = "Checking Mobile Data";
                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        RunSpinner = true;
                        IsPostButtonEnableDisable = false;
                        var _httpClient = new HttpClient();
                        _httpClient.Timeout = TimeSpan.FromMinutes(20);
                        string uri = string.Empty;

                        TenantAPIURLInfo tenantdata = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                        // The two string.Empty parts add nothing, so StrEmpty and StrEmpt are sent
                        // empty.
                        uri = tenantdata.TenantAPIUrl + "/api/TransferIn/TIReason?zumo-api-version=2.0.0&LocCode=" + tenantdata.LocCode + "&ReadType=reason&Parameter=" + SelectedTOutNo.TOutNo + "&StrEmpty=&" + string.Empty + "&StrEmpt=" + string.Empty + "";

                        var calibriInfo = await _httpClient.GetAsync(new Uri(uri));
                        RunSpinner = true;
                        IsPostButtonEnableDisable = false;
                        if (calibriInfo.IsSuccessStatusCode)
                        {
                            IsPostButtonEnableDisable = false;
                            var JData = calibriInfo.Content.ReadAsStringAsync().Result;
                            if (JData.Length > 0)
                            {
                                var content = JsonConvert.DeserializeObject<string>(JData);
                                // An empty "[]" reply keeps the previous ReasonCode, which is then
                                // what a submit sends.
                                if (content != "[]")
                                {

                                    var viewObj = JsonConvert.DeserializeObject<ObservableCollection<TransferInReason>>(content);
                                    // Only the first reason is used. Any other reasons in the list
                                    // are ignored.
                                    ReasonDesc = viewObj.FirstOrDefault().ReasonDesc;
                                    ReasonCode = viewObj.FirstOrDefault().ReasonCode;
                                    IsPostButtonEnableDisable = true;
                                }

                                RunSpinner = false;
                                IsPostButtonEnableDisable = true;
                            }
                        }
                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        return;
                    }
                }
                else
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                    ProcessText = string.Empty;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Matches a scanned code against every line by SkuCode or EanCode, without regard to case.
        /// For a batch item with one matching line, or for a non-batch item, the first match gains
        /// one unit and moves to the top. A batch item with several matching lines opens TIBatchPop
        /// instead. An unknown code shows an alert.
        /// </summary>
        public async void AssignScannedItemToList(string strScannedItem)
        {

            try
            {
                // Both SkuCode and EanCode are lowered on every row; a row without one of them
                // does not match on it.
                if ((from TOut in TIData where TOut.SkuCode?.ToLower() == strScannedItem.ToLower() || TOut.EanCode?.ToLower() == strScannedItem.ToLower() select TOut).Any())
                {
                    var result = TIData.Where(a => a.SkuCode?.ToLower() == strScannedItem.ToLower() || a.EanCode?.ToLower() == strScannedItem.ToLower());
                    // The BatchFlag of the first match decides how all the matches are handled.
                    if (result.FirstOrDefault().BatchFlag)
                    {
                        // This is a single line of a batch item, handled the same way as the
                        // SendBatchTInData handler but without closing a popup.
                        if (result.Count() == 1)
                        {
                            // index is read before the row changes. The Qty is increased on the
                            // row itself, and the copy below carries the new value.
                            int index = TIData.IndexOf(result.FirstOrDefault());
                            result.FirstOrDefault().Qty = result.FirstOrDefault().Qty + 1;



                            TransferInModel Tindata = new TransferInModel();
                            Tindata.AllowDecimal = result.FirstOrDefault().AllowDecimal;
                            Tindata.BatchFlag = result.FirstOrDefault().BatchFlag;
                            Tindata.BatchId = string.IsNullOrEmpty(result.FirstOrDefault().BatchId) ? "" : result.FirstOrDefault().BatchId;
                            Tindata.BatchNo = string.IsNullOrEmpty(result.FirstOrDefault().BatchNo) ? "" : result.FirstOrDefault().BatchNo;
                            Tindata.BatchQty = result.FirstOrDefault().BatchQty;
                            Tindata.BatchType = string.IsNullOrEmpty(result.FirstOrDefault().BatchType) ? "" : result.FirstOrDefault().BatchType;
                            Tindata.EanCode = string.IsNullOrEmpty(result.FirstOrDefault().EanCode) ? "" : result.FirstOrDefault().EanCode;
                            Tindata.ExpiryDate = result.FirstOrDefault().ExpiryDate == null ? DateTime.Now.ToString("dd/MMM/yyy") : result.FirstOrDefault().ExpiryDate;
                            Tindata.HSNCode = string.IsNullOrEmpty(result.FirstOrDefault().HSNCode) ? "" : result.FirstOrDefault().HSNCode;
                            Tindata.LocCode = string.IsNullOrEmpty(result.FirstOrDefault().LocCode) ? "" : result.FirstOrDefault().LocCode;
                            Tindata.MultiPriceId = string.IsNullOrEmpty(result.FirstOrDefault().MultiPriceId) ? "" : result.FirstOrDefault().MultiPriceId;
                            Tindata.NoOfDays = string.IsNullOrEmpty(result.FirstOrDefault().NoOfDays) ? "" : result.FirstOrDefault().NoOfDays;
                            Tindata.Qoh = result.FirstOrDefault().Qoh;
                            Tindata.Qty = result.FirstOrDefault().Qty;
                            Tindata.Quantity = result.FirstOrDefault().Quantity;
                            Tindata.Remarks = string.IsNullOrEmpty(result.FirstOrDefault().Remarks) ? "" : result.FirstOrDefault().Remarks;
                            Tindata.SkuCode = string.IsNullOrEmpty(result.FirstOrDefault().SkuCode) ? "" : result.FirstOrDefault().SkuCode;
                            Tindata.SkuLongName = string.IsNullOrEmpty(result.FirstOrDefault().SkuLongName) ? "" : result.FirstOrDefault().SkuLongName;
                            Tindata.TOutNo = result.FirstOrDefault().TOutNo;
                            TIData.RemoveAt(index);
                            TIData.Insert(0, Tindata);
                            var stream = GetStreamFromFile("avand.mp3");

                            var player1 = CrossSimpleAudioPlayer.Current;
                            player1.Load(stream);
                            player1.Play();

                            MessagingCenter.Send("LordaliaPo", "LordaliaTransferInScan", false);
                        }

                        // result is queried again here. After the move above, the copy still
                        // matches exactly one row, so the popup opens only when more than one line
                        // matched at first. For example, code 8901 on batches 1 and 2 opens the
                        // popup, and picking batch 2 sends SendBatchTInData for that row.
                        if (result.Count() > 1)
                        {
                            var Data = result.ToList();
                            // The popup's view model gets a list of the matching rows.
                            await PopupNavigation.Instance.PushAsync(new TIBatchPop(new TIBatchViewModel(Data)));
                        }
                    }
                    else
                    {
                        // Always true on this path, because the outer check already found a
                        // matching line.
                        if (TIData.Count() > 0)
                        {
                            // tiData is the field behind TIData, so the query runs over the same
                            // collection.
                            result = tiData.Where(a => a.SkuCode?.ToLower() == strScannedItem.ToLower() || a.EanCode?.ToLower() == strScannedItem.ToLower());
                            if (result.Count() > 0)
                            {
                                int index = TIData.IndexOf(result.FirstOrDefault());
                                result.FirstOrDefault().Qty = result.FirstOrDefault().Qty + 1;
                                // Assigning the row to its own position raises a Replace change
                                // before the row is moved to the top.
                                TIData[index] = result.FirstOrDefault();





                                // A non-batch row is copied and moved the same way as a batch row,
                                // with the same defaults for empty fields.
                                TransferInModel Tindata = new TransferInModel();
                                Tindata.AllowDecimal = result.FirstOrDefault().AllowDecimal;
                                Tindata.BatchFlag = result.FirstOrDefault().BatchFlag;
                                Tindata.BatchId = string.IsNullOrEmpty(result.FirstOrDefault().BatchId) ? "" : result.FirstOrDefault().BatchId;
                                Tindata.BatchNo = string.IsNullOrEmpty(result.FirstOrDefault().BatchNo) ? "" : result.FirstOrDefault().BatchNo;
                                Tindata.BatchQty = result.FirstOrDefault().BatchQty;
                                Tindata.BatchType = string.IsNullOrEmpty(result.FirstOrDefault().BatchType) ? "" : result.FirstOrDefault().BatchType;
                                Tindata.EanCode = string.IsNullOrEmpty(result.FirstOrDefault().EanCode) ? "" : result.FirstOrDefault().EanCode;
                                Tindata.ExpiryDate = result.FirstOrDefault().ExpiryDate == null ? DateTime.Now.ToString("dd/MMM/yyy") : result.FirstOrDefault().ExpiryDate;
                                Tindata.HSNCode = string.IsNullOrEmpty(result.FirstOrDefault().HSNCode) ? "" : result.FirstOrDefault().HSNCode;
                                Tindata.LocCode = string.IsNullOrEmpty(result.FirstOrDefault().LocCode) ? "" : result.FirstOrDefault().LocCode;
                                Tindata.MultiPriceId = string.IsNullOrEmpty(result.FirstOrDefault().MultiPriceId) ? "" : result.FirstOrDefault().MultiPriceId;
                                Tindata.NoOfDays = string.IsNullOrEmpty(result.FirstOrDefault().NoOfDays) ? "" : result.FirstOrDefault().NoOfDays;
                                Tindata.Qoh = result.FirstOrDefault().Qoh;
                                Tindata.Qty = result.FirstOrDefault().Qty;
                                Tindata.Quantity = result.FirstOrDefault().Quantity;
                                Tindata.Remarks = string.IsNullOrEmpty(result.FirstOrDefault().Remarks) ? "" : result.FirstOrDefault().Remarks;
                                Tindata.SkuCode = string.IsNullOrEmpty(result.FirstOrDefault().SkuCode) ? "" : result.FirstOrDefault().SkuCode;
                                Tindata.SkuLongName = string.IsNullOrEmpty(result.FirstOrDefault().SkuLongName) ? "" : result.FirstOrDefault().SkuLongName;
                                Tindata.TOutNo = result.FirstOrDefault().TOutNo;
                                TIData.RemoveAt(index);
                                TIData.Insert(0, Tindata);

                                RunSpinner = false;
                            }

                            // The scan sound and the LordaliaTransferInScan message fire for every
                            // non-batch scan, even when result is empty.
                            var stream = GetStreamFromFile("avand.mp3");

                            var player1 = CrossSimpleAudioPlayer.Current;
                            player1.Load(stream);
                            player1.Play();
                            KB = false;
                            MessagingCenter.Send("LordaliaPo", "LordaliaTransferInScan", false);
                        }
                    }
                }
                else
                {
                    // For an unmatched code, the alert is followed by the same false
                    // LordaliaTransferInScan message that a matched scan sends.
                    pv.PopupAlertMethod("Alert", "No data Found ", "Return");
                    MessagingCenter.Send("LordaliaPo", "LordaliaTransferInScan", false);
                }

                // Also runs after the batch popup has been pushed, because that push is awaited
                // above.
                RunSpinner = false;

            }
            catch (Exception e)
            {
                // Any exception during matching or moving is shown as an alert. Nothing is
                // reverted, so a Qty that was already increased stays increased.
                pv.PopupAlertMethod("Alert", "Something went Wrong " + e.Message, "Return");
            }
        }

        /// <summary>
        /// Reads an embedded resource from the assembly that holds App. For example, "avand.mp3" is
        /// looked up as "TalriTra.Helpers.avand.mp3".
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            // Resources are looked up under the TalriTra.Helpers namespace. A missing name
            // gives a null stream.
            var stream = assembly.GetManifestResourceStream("TalriTra.Helpers." + filename);

            return stream;
        }

        /// <summary>
        /// Offers to store the lines in the local database when there is no connection. The page is
        /// given back before the answer is awaited. A yes writes every line under one shared id,
        /// clears TIData and closes the page, and a no leaves everything as it was.
        /// </summary>
        public async void LocalDBSave()
        {
            var response = pv.ClearMethod("Alert", "Internet is not available, Do you want to save in Local", "Ok", "Return");
            Popup_View view = new Popup_View(response);
            RunSpinner = false;
            IsPostButtonEnableDisable = true;
            var result = await view.Show();
            if (result)
            {
                try
                {
                    TenantAPIURLInfo vaTenantData = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                    // The id is shared by all rows of one save. It joins "TransferOut -", the
                    // first 4 characters of a new Guid, the date, "- ", the short time, "Items
                    // Count" and the line count. For example, a Guid starting "3f2a" with 12 lines
                    // gives "TransferOut -3f2a<date>- <time>Items Count12".
                    string id = "TransferOut -" + Guid.NewGuid().ToString().Substring(0, 4) + DateTime.Now.ToString("dd/MMM/yyy") + "- " + DateTime.Now.ToShortTimeString() + "Items Count" + TIData.Count().ToString();
                    // Cleared first, so that only this save's rows are written.
                    TILocalData.Clear();
                    foreach (var item in TIData)
                    {
                        // Every row in TIData is stored, including rows with Qty 0.
                        TILocalData.Add(new TISqlModel { Id = id, UserId = LordaliaLocalDB.UserId, SkuCode = item.SkuCode, SkuLongName = item.SkuLongName, Remarks = item.Remarks, Qoh = item.Qoh, EanCode = item.EanCode, Qty = item.Qty, Quantity = item.Quantity, HSNCode = item.HSNCode, BatchFlag = item.BatchFlag, BatchQty = item.BatchQty, BatchType = item.BatchType, BatchNo = item.BatchNo, NoOfDays = item.NoOfDays, ExpiryDate = item.ExpiryDate, BatchId = item.BatchId, MultiPriceId = item.MultiPriceId, AllowDecimal = item.AllowDecimal ,LocCode=item.LocCode, TOutNo = item.TOutNo});
                    }
                    // TIData is cleared only after this insert returns. If the insert throws, the
                    // lines stay on the page and the page stays open.
                    LordaliaLocalDB.Instance.InsertTILocalData(TILocalData);

                    TIData.Clear();
                    RunSpinner = false;

                    await Application.Current.MainPage.Navigation.PopModalAsync();
                }
                catch (Exception ex)
                {
                    // A failed save only stops the spinner. No alert is shown.
                    RunSpinner = false;
                }
            }
        }
        #endregion
    }
}
