/*
 * Drives a transfer-out screen built from an indent: it loads indent lines from the server for a
 * chosen indent number, lets barcode scans raise their quantities, and then posts the result or
 * saves it locally. Data arrives through messaging subscriptions set up in the constructor. An
 * indent number triggers TOWithIndentList, a location choice sets ToLocation and LocationName, and
 * a batch popup sends back a chosen batch line. Scans enter through ScanedText, which calls
 * AssignScannedItemToList; batch-flagged items open the batch popup, and other items get their
 * quantity raised in place. IndentListItems is the shared state that every path reads and
 * rewrites, and ItemCount is reset from its count after most changes. SubmitCommand needs a
 * ToLocation and at least one row with a positive Qty before it posts, and it falls back to
 * LocalDBSave only when the device reports no connection at all.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.SimpleAudioPlayer;
using TalriTra.DB;
using TalriTra.Helpers;
using TalriTra.Models.TO;
using TalriTra.Pages;
using TalriTra.SqliteModel;
using TalriTra.Views.TOWithIndent;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TalriTra.ViewModels.TOWithIndent
{
    /// <summary>
    /// Preserve with AllMembers keeps every member from being stripped by the Xamarin linker, since
    /// bindings reach these properties by name at run time.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class TOWithIndentViewModel : ViewModelBase
    {
        #region Property

        private bool _runSpinner;

        /// <summary>
        /// Bound busy flag; each command sets it true while it works and false once the page is
        /// handed back, and the scan paths clear it in their finally blocks.
        /// </summary>
        public bool RunSpinner
        {
            get => _runSpinner;
            set
            {
                // There is no equality check here, unlike Qty and ItemCount, so each assignment
                // raises a change notification even when the value is unchanged.
                _runSpinner = value;
                OnPropertyChanged("RunSpinner");
            }
        }

        private bool isPostButtonEnableDisable;

        /// <summary>
        /// The commands set this false while a load, post or confirm popup is in progress and back
        /// to true on the paths that return control to the user.
        /// </summary>
        public bool IsPostButtonEnableDisable
        {
            get { return isPostButtonEnableDisable; }
            set
            {
                isPostButtonEnableDisable = value;
                OnPropertyChanged("IsPostButtonEnableDisable");
            }
        }

        private bool _kb;

        /// <summary>
        /// Starts false in the constructor, and both scan paths reset it to false in their finally
        /// blocks, whatever the outcome.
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
        /// Null is ignored. A non-null value runs the list lookup before it is stored, so the same
        /// text set twice is handled as two scans.
        /// </summary>
        public string ScanedText
        {
            get { return scanedText; }
            set
            {
                if (value != null)
                {
                    // AssignScannedItemToList is async void, so this call returns at its first
                    // await and the value below is stored and announced before a popup or alert
                    // from that scan has finished.
                    AssignScannedItemToList(value);
                    scanedText = value;
                    OnPropertyChanged("ScanedText");
                }
            }
        }

        private decimal qty;

        /// <summary>
        /// Notifies only on a real change, so setting the same quantity twice raises one
        /// notification.
        /// </summary>
        public decimal Qty
        {
            get { return qty; }
            set
            {
                if (qty != value)
                {
                    qty = value;
                    OnPropertyChanged("Qty");
                }
            }
        }

        private string _processText;

        public string ProcessText
        {
            get => _processText;
            set
            {
                _processText = value;
                OnPropertyChanged("ProcessText");
            }
        }

        private int _ItemCount;

        /// <summary>
        /// The equality guard means reassigning the same count after a move-to-top (where the row
        /// count is unchanged) raises no notification.
        /// </summary>
        public int ItemCount
        {
            get => _ItemCount;
            set
            {
                if (_ItemCount != value)
                {
                    _ItemCount = value;
                    OnPropertyChanged("ItemCount");
                }
            }
        }

        /// <summary>
        /// All four commands are created in the constructor; they are null until it has run.
        /// </summary>
        public Command SubmitCommand { get; set; }
        public Command DeleteCommand { get; set; }
        public Command IndentLoadCommad { get; set; }
        public Command ReturnCommand { get; set; }

        private ObservableCollection<TOIndentModel> toIndentLocalData;

        /// <summary>
        /// A null assignment is ignored, so the collection stays non-null after construction;
        /// LocalDBSave clears and refills it on each save.
        /// </summary>
        public ObservableCollection<TOIndentModel> TOIndentLocalData
        {
            get => toIndentLocalData;
            set
            {
                if (value != null)
                {
                    toIndentLocalData = value;
                    OnPropertyChanged("TOIndentLocalData");
                }
            }
        }

        private string toLocation;

        /// <summary>
        /// Set from the location message; SubmitCommand refuses to post while it is null or empty,
        /// and IndentLoadCommad passes it to the indent-number popup.
        /// </summary>
        public string ToLocation
        {
            get { return toLocation; }
            set
            {
                toLocation = value;
                OnPropertyChanged("ToLocation");
            }
        }

        private ToutReason selectedReason;

        public ToutReason SelectedReason
        {
            get { return selectedReason; }
            set
            {
                selectedReason = value;
                OnPropertyChanged("SelectedReason");
            }
        }

        private ObservableCollection<ToutIndent> indentListItems;

        /// <summary>
        /// Null is ignored. TOWithIndentList swaps in a whole new collection (raising a change),
        /// while the scan and batch paths edit the current collection in place.
        /// </summary>
        public ObservableCollection<ToutIndent> IndentListItems
        {
            get => indentListItems;
            set
            {
                if (value != null)
                {
                    indentListItems = value;
                    OnPropertyChanged("IndentListItems");
                }
            }
        }

        private ObservableCollection<ToutReason> reasonData;

        public ObservableCollection<ToutReason> ReasonData
        {
            get { return reasonData; }
            set
            {
                reasonData = value;
                OnPropertyChanged("ReasonData");
            }
        }

        private string indentNo;

        /// <summary>
        /// Set from the indent-number message just before TOWithIndentList runs, because the load
        /// URL reads it; it is also sent in the post body and stored on each local row.
        /// </summary>
        public string IndentNo
        {
            get { return indentNo; }
            set
            {
                indentNo = value;
                OnPropertyChanged("IndentNo");
            }
        }

        private string _LocationName;

        public string LocationName
        {
            get { return _LocationName; }
            set
            {
                _LocationName = value;
                OnPropertyChanged("LocationName");
            }
        }

        public Command LoadTypes { get; set; }

        #endregion

        #region ViewModel

        /// <summary>
        /// One shared popup helper serves every alert and confirm dialog in this view model.
        /// </summary>
        private Popup_ViewModel pv = new Popup_ViewModel();

        /// <summary>
        /// Sets the initial state, subscribes to three messages and builds the commands; a failure
        /// anywhere in this setup shows a generic alert instead of throwing out of the constructor.
        /// </summary>
        public TOWithIndentViewModel()
        {
            ItemCount = 0;

            try
            {
                IsPostButtonEnableDisable = true;
                // The spinner is switched on and off again with no await in between, so it only
                // shows for as long as the two collections take to create.
                RunSpinner = true;
                KB = false;

                TOIndentLocalData = new ObservableCollection<TOIndentModel>();
                IndentListItems = new ObservableCollection<ToutIndent>();

                RunSpinner = false;

                // The subscriber key here is the string "LordaliaTO", not this instance, so only
                // that same string could remove this subscription. IndentNo is set first because
                // TOWithIndentList builds its URL from it.
                MessagingCenter.Subscribe<string, string>("LordaliaTO", "IndentListItems", (sender, arg) =>
                {
                    try
                    {
                        IndentNo = arg;
                        TOWithIndentList();
                    }

                    catch (Exception ex)
                    {
                    }
                });

                // The location message carries a code and a name; the code is what gets posted as
                // ToLoc, and the name is only shown.
                MessagingCenter
                    .Subscribe<string, LocationsTOModel>("LordaliaTransferOut", "StoreLocSubmit", (sender, arg) =>
                    {
                        try
                        {
                            ToLocation = arg.LocCode;
                            LocationName = arg.LocName;
                        }
                        catch (Exception ex)
                        {
                        }
                    });

                // Barcode Scanning
                MessagingCenter.Subscribe<string, ToutIndent>("LordaliaTO", "SendBatchToutIndentData",
                    async (sender, arg) =>
                    {
                        // Handles a batch line picked in the batch popup. Rows are matched on SKU
                        // and batch number, ignoring case, and there are three outcomes: an
                        // existing batch row, a SKU whose first row has no batch, or a SKU whose
                        // first row has a different batch.
                        try
                        {
                            // define Items for BatchComponenet
                            var itemTrans = IndentListItems.Where(a => a.SKUCode.ToLower() == arg.SKUCode.ToLower() && a.BatchNo.ToLower() == arg.BatchNo.ToLower());
                            // Same SKU and batch already listed: the quantity goes up by one and
                            // the row moves to the top. For example, a row at index 3 with Qty 2
                            // ends at index 0 with Qty 3, and the row count stays the same.
                            if (itemTrans.Count() > 0)
                            {
                                // Un Select Old Selected Item
                                var unSelectInfo = itemTrans.FirstOrDefault();

                                var itemIndex = IndentListItems.IndexOf(unSelectInfo);

                                // The increment is written to the existing row first, because the
                                // rebuilt row below reads its Qty back from this index.
                                IndentListItems[itemIndex].Qty = unSelectInfo.Qty + 1;

                                // Binding The Datas in Item
                                ToutIndent obj = new ToutIndent();
                                obj.AllowDecimal = arg.AllowDecimal;
                                obj.SKUCode = arg.SKUCode;
                                obj.SkuLongName = arg.SkuLongName;
                                obj.EanCode = arg.EanCode;
                                obj.HSNCode = string.IsNullOrEmpty(arg.HSNCode) ? "" : arg.HSNCode;
                                obj.MultipriceId = string.IsNullOrEmpty(arg.MultipriceId) ? "" : arg.MultipriceId;
                                obj.BatchFlag = arg.BatchFlag;
                                obj.BatchNo = arg.BatchNo;
                                obj.BatchType = arg.BatchType;
                                obj.ExpiryDate = arg.ExpiryDate;
                                obj.NoOfDays = arg.NoOfDays;
                                obj.BatchId = arg.BatchId;
                                obj.IndentQty = arg.IndentQty;
                                obj.QOH = arg.QOH;
                                obj.BatchQTY = arg.BatchQTY;
                                obj.Qty = IndentListItems[itemIndex].Qty;

                                // Binding The Items to ListView
                                IndentListItems.RemoveAt(itemIndex);
                                IndentListItems.Insert(0, obj);

                                ItemCount = IndentListItems.Count;
                                var stream = GetStreamFromFile("avand.mp3");
                                var player = CrossSimpleAudioPlayer.Current;
                                player.Load(stream);
                                player.Play();
                            }
                            else
                            {
                                // No row has this batch, so only the first row of the same SKU is
                                // examined; a SKU with no row here leaves firstLine null.
                                var skuLines = IndentListItems.Where(a => a.SKUCode.ToLower() == arg.SKUCode.ToLower());

                                var firstLine = skuLines.FirstOrDefault();
                                var BatchItem = skuLines.FirstOrDefault().BatchNo;

                                // if the last Selected Items has no batch No
                                if (string.IsNullOrWhiteSpace(firstLine.BatchNo))
                                {
                                    var itemIndex = IndentListItems.IndexOf(firstLine);

                                    // Binding The Datas in Item
                                    ToutIndent obj = new ToutIndent();
                                    obj.AllowDecimal = arg.AllowDecimal;
                                    obj.SKUCode = arg.SKUCode;
                                    obj.SkuLongName = arg.SkuLongName;
                                    obj.EanCode = arg.EanCode;
                                    obj.HSNCode = string.IsNullOrEmpty(arg.HSNCode) ? "" : arg.HSNCode;
                                    obj.MultipriceId = string.IsNullOrEmpty(arg.MultipriceId) ? "" : arg.MultipriceId;
                                    obj.BatchFlag = arg.BatchFlag;
                                    obj.BatchNo = arg.BatchNo;
                                    obj.BatchType = arg.BatchType;
                                    obj.ExpiryDate = arg.ExpiryDate;
                                    obj.NoOfDays = arg.NoOfDays;
                                    obj.BatchId = arg.BatchId;
                                    obj.IndentQty = arg.IndentQty;
                                    obj.QOH = arg.QOH;
                                    obj.BatchQTY = arg.BatchQTY;
                                    obj.Qty = 1;

                                    // Binding The Items to ListView
                                    IndentListItems.RemoveAt(itemIndex);
                                    IndentListItems.Insert(0, obj);

                                    ItemCount = IndentListItems.Count;
                                    var stream = GetStreamFromFile("avand.mp3");
                                    var player = CrossSimpleAudioPlayer.Current;
                                    player.Load(stream);
                                    player.Play();
                                }
                                else if (firstLine.BatchNo != arg.BatchNo)
                                {
                                    // Binding The Datas in Item
                                    ToutIndent obj = new ToutIndent();
                                    obj.AllowDecimal = arg.AllowDecimal;
                                    obj.SKUCode = arg.SKUCode;
                                    obj.SkuLongName = arg.SkuLongName;
                                    obj.EanCode = arg.EanCode;
                                    obj.HSNCode = string.IsNullOrEmpty(arg.HSNCode) ? "" : arg.HSNCode;
                                    obj.MultipriceId = string.IsNullOrEmpty(arg.MultipriceId) ? "" : arg.MultipriceId;
                                    obj.BatchFlag = arg.BatchFlag;
                                    obj.BatchNo = arg.BatchNo;
                                    obj.BatchType = arg.BatchType;
                                    obj.ExpiryDate = arg.ExpiryDate;
                                    obj.NoOfDays = arg.NoOfDays;
                                    obj.BatchId = arg.BatchId;
                                    obj.IndentQty = arg.IndentQty;
                                    obj.QOH = arg.QOH;
                                    obj.BatchQTY = arg.BatchQTY;
                                    obj.Qty = 1;

                                    // Binding The Items to ListView
                                    IndentListItems.Insert(0, obj);
                                    ItemCount = IndentListItems.Count;

                                    var stream = GetStreamFromFile("avand.mp3");
                                    var player = CrossSimpleAudioPlayer.Current;
                                    player.Load(stream);
                                    player.Play();
                                }
                            }

                            // Closes the topmost popup after whichever branch ran; an exception
                            // skips it and goes straight to the finally block.
                            await PopupNavigation.Instance.PopAsync(true);
                        }
                        catch (Exception ex)
                        {
                            ;
                        }
                        finally
                        {
                            RunSpinner = false;
                            KB = false;
                            // The finally block always clears the spinner and keyboard flag and
                            // sends LordaliaTOIndent with false, whether the scan was applied or
                            // failed.
                            MessagingCenter.Send("LordaliaPo", "LordaliaTOIndent", false);
                        }
                    });

                //This Method is Load Indent No
                IndentLoadCommad = new Command(async () =>
                {
                    try
                    {
                        // Opens the indent-number list for the current ToLocation; the chosen
                        // number comes back through the IndentListItems message handled above.
                        await PopupNavigation.Instance.PushAsync(
                            new TOWithIndentNoListPop(new TOWithIndentNoListViewModel(ToLocation)), true);
                    }
                    catch (Exception ex)
                    {
                    }
                });

                // Leaving with rows present needs a confirmation, because leaving the page drops
                // every scanned quantity. An empty list leaves at once.
                ReturnCommand = new Command(async () =>
                {
                    IsPostButtonEnableDisable = false;
                    if (IndentListItems.Count() > 0)
                    {
                        Popup_View page = new Popup_View(pv.ClearMethod("Info",
                            "This will clear your TransferOut Indent Items,Are you sure?", "Ok", "Return"));
                        // The button flag is restored right after the answer, whichever choice is
                        // made; only a true result closes the modal page.
                        var result2 = await page.Show();
                        IsPostButtonEnableDisable = true;
                        if (result2)
                        {
                            IsPostButtonEnableDisable = true;
                            await Application.Current.MainPage.Navigation.PopModalAsync(true);
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync(true);
                    }
                });

                //This Method is used Submit/Save the TOWith Indent
                SubmitCommand = new Command(async () =>
                {
                    try
                    {
                        // The checks run in a fixed order: location, then rows, then a positive
                        // quantity, then connectivity. Each failure stops there with its own
                        // message.
                        if (!string.IsNullOrEmpty(ToLocation))
                        {
                            
                                IsPostButtonEnableDisable = false;
                                RunSpinner = true;
                                if (IndentListItems.Count > 0)
                                {
                                    IsPostButtonEnableDisable = false;

                                    // Only one row needs a quantity above zero to pass. For
                                    // example, rows with Qty 0, 0 and 2 pass, and all three rows,
                                    // zero quantities included, are sent in JsonData.
                                    var Qtychk = IndentListItems.Where(a => a.Qty > 0);
                                    if (Qtychk.Any())
                                    {
                                        IsPostButtonEnableDisable = false;
                                        ProcessText = "Checking Internet Available Or not";

                                        if (CrossConnectivity.Current.IsConnected)
                                        {
                                            IsPostButtonEnableDisable = false;
                                            ProcessText = "Checking Mobile Data";
                                            // Being connected is not enough to post. A
                                            // reachability probe confirms the network actually
                                            // reaches the internet; if it fails, nothing is posted
                                            // and nothing is saved locally, and the user is told.
                                            if (await CrossConnectivity.Current.IsRemoteReachable(
                                                "https://google.com"))
                                            {
                                                IsPostButtonEnableDisable = false;
                                                var PostUrl = "";

                                                HttpContent httpContent = null;
                                                try
                                                {
                                                    IsPostButtonEnableDisable = false;
                                                    // The tenant record supplies the LocCode sent in the
                                                    // body, and later it is used to print the
                                                    // transaction.
                                                    var tenantinfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                                                    // The body carries the whole IndentListItems
                                                    // collection as JsonData, along with the tenant
                                                    // location, the user, the target location and the
                                                    // indent number.
                                                    var newObj = new Models.TO.TOIndentNewModel()
                                                    {
                                                        LocCode = tenantinfo.LocCode,
                                                        UserId = LordaliaLocalDB.UserId,
                                                        ToLoc = ToLocation,
                                                        IndentNo = IndentNo,
                                                        JsonData = IndentListItems,
                                                    };

                                                    httpContent = new StringContent(JsonConvert.SerializeObject(newObj),
                                                        Encoding.UTF8,
                                                        "application/json");

                                                    // Posting uses the tenant's TenantAPIUrl as its
                                                    // base, whereas the indent load uses
                                                    // Constants.ApplicationURL; the two empty query
                                                    // values are appended as empty strings.
                                                    var tenantData = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                                                    PostUrl = tenantData.TenantAPIUrl +
                                                              "/api/POAPI/TOIndentPost?zumo-api-version=2.0.0&strEmpt=" +
                                                              string.Empty + "&strindentEmpty=" + string.Empty;


                                                    // A new client is made for each post, with a
                                                    // 20-minute timeout so that large indents are not
                                                    // cut off by the default limit.
                                                    HttpClient client = new HttpClient
                                                    {
                                                        Timeout = TimeSpan.FromMinutes(20)
                                                    };
                                                    var httpResponse =
                                                        await client.PostAsync(PostUrl, httpContent);

                                                    if (httpResponse.IsSuccessStatusCode)
                                                    {
                                                        IsPostButtonEnableDisable = false;
                                                        // The server replies with a JSON string literal, so
                                                        // deserializing to string gives back the plain
                                                        // message text.
                                                        string result =
                                                            JsonConvert.DeserializeObject<string>(httpResponse.Content
                                                                .ReadAsStringAsync().Result);
                                                        // Success is decided only by the word "successfully"
                                                        // appearing in the message, ignoring case; any other
                                                        // message is shown in upper case as a failure, and
                                                        // the list is kept.
                                                        if (result.ToString().ToLower().Contains("successfully"))
                                                        {
                                                            IsPostButtonEnableDisable = false;
                                                            // Order on success: alert, stop the spinner, clear
                                                            // the list, speak the message, re-enable the button,
                                                            // print using the server message, then close the
                                                            // page.
                                                            await Application.Current.MainPage.DisplayAlert("Success",
                                                                result.ToString().ToUpper(), "Return");
                                                            RunSpinner = false;
                                                            IndentListItems.Clear();
                                                            await TextToSpeech.SpeakAsync(result);
                                                            IsPostButtonEnableDisable = true;
                                                            await LordaliaTransactionPrints.PrintTransaction(
                                                                "TOUT",
                                                                tenantinfo.LocCode, result.ToString());

                                                            await Application.Current.MainPage.Navigation
                                                                .PopModalAsync(true);
                                                        }
                                                        else
                                                        {
                                                            IsPostButtonEnableDisable = true;
                                                            await Application.Current.MainPage.DisplayAlert("Fail",
                                                                result.ToString().ToUpper(), "Return");
                                                        }
                                                    }
                                                    else
                                                        pv.PopupAlertMethod("Alert", "Something went Wrong " + httpResponse.ReasonPhrase, "Return");
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Covers failures in building, sending or reading
                                                    // the post; the list is kept so the user can try
                                                    // again.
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
                                            // Only a disconnected device offers the local save; a
                                            // connected device whose probe fails is told so, with
                                            // no save.
                                            LocalDBSave();
                                        }
                                    }
                                    else
                                    {
                                        // Every row has zero or less, so nothing is posted and the
                                        // page is given back.
                                        pv.PopupAlertMethod("Info", "Quantity is Required Please Check Once", "Return");
                                        IsPostButtonEnableDisable = true;
                                        RunSpinner = false;
                                    }
                                }
                                else
                                {
                                    // No rows at all: the page is given back, and the same false
                                    // message that the scan paths send is sent before that
                                    // subscription is dropped.
                                    RunSpinner = false;
                                    IsPostButtonEnableDisable = true;
                                    await Application.Current.MainPage.DisplayAlert("Info", "Data is not found",
                                        "Return");
                                    MessagingCenter.Send("LordaliaPo", "LordaliaTOIndent", false);
                                    // With no rows, the LordaliaTOIndent notification is sent and
                                    // the subscription is then removed.
                                    MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTOIndent");
                                }
                            
                        }
                        else
                        {
                            // Without a location nothing else is checked, and the spinner and
                            // button flag are left as they were.
                            await Application.Current.MainPage.DisplayAlert("Info", "Please Select TOLocation",
                                "Return");
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                });

                // This runs once when the view model is built, removing any earlier
                // LordaliaTOIndent subscription under the same sender and message.
                MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTOIndent");
            }
            catch (Exception ex)
            {
                // The alert is not awaited, because a constructor cannot await.
                Application.Current.MainPage.DisplayAlert("Info", "Something went wrong", "Return");
            }
        }
        #endregion
        /// <summary>
        /// Get Indent List after selected
        /// </summary>
        public async void TOWithIndentList()
        {
            // The flag is set true and then false straight away, so it stays disabled until a
            // branch below re-enables it.
            IsPostButtonEnableDisable = true;
            try
            {
                IsPostButtonEnableDisable = false;
                // Same two-step check as the submit path, but with no local fallback: a
                // disconnected device and an unreachable network each get their own message, and
                // nothing is loaded.
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (await CrossConnectivity.Current.IsRemoteReachable(
                        "https://google.com"))
                    {
                        RunSpinner = true;

                        IsPostButtonEnableDisable = false;
                        var client = new HttpClient();
                        client.Timeout = TimeSpan.FromMinutes(20);

                        var tenantInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                        // The indent is requested by tenant location and IndentNo, with Readtype
                        // set to indentdata.
                        string URL = Constants.ApplicationURL + "/api/POAPI/ToutIndentDataGet?zumo-api-version=2.0.0&LocCode=" + tenantInfo.LocCode + "&Readtype=indentdata&Parameter=" +
                                     IndentNo + "&strempty=null&indentempty=null";
                        var resIndent = await client.GetAsync(new Uri(URL));
                        RunSpinner = true;
                        IsPostButtonEnableDisable = false;
                        if (resIndent.IsSuccessStatusCode)
                        {
                            IsPostButtonEnableDisable = false;
                            // An empty body changes nothing; the spinner and button are restored
                            // after the if-else below.
                            var dataTrans = resIndent.Content.ReadAsStringAsync().Result;
                            if (dataTrans.Length > 0)
                            {
                                // The body is a JSON string that holds JSON text, so it is decoded
                                // twice: first to the array text, then to the collection.
                                var tableData = JsonConvert.DeserializeObject<string>(dataTrans);
                                // The exact text "[]" means the indent has no lines; the current
                                // list is cleared so that rows from an earlier indent do not stay
                                // on screen.
                                if (tableData != "[]")
                                {
                                    IsPostButtonEnableDisable = false;
                                    var ssss =
                                        JsonConvert.DeserializeObject<ObservableCollection<ToutIndent>>(tableData);

                                    // Replacing the collection drops any quantities already
                                    // scanned against a previous indent.
                                    IndentListItems = ssss;

                                    RunSpinner = false;
                                    IsPostButtonEnableDisable = true;
                                    ItemCount = IndentListItems.Count;
                                }
                                else
                                {
                                    IsPostButtonEnableDisable = false;
                                    pv.PopupAlertMethod("Info", "Data is not available", "Return");
                                    
                                    // Reset the ListView Items
                                    IndentListItems.Clear();
                                    IsPostButtonEnableDisable = true;
                                }

                                RunSpinner = false;
                            }
                        }
                        else
                            pv.PopupAlertMethod("Alert", "Something went Wrong " + resIndent.ReasonPhrase, "Return");
                        // Runs after both a good and a bad status, so the page is given back
                        // either way.
                        RunSpinner = false;
                        IsPostButtonEnableDisable = true;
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
            catch (Exception ex)
            {
                // Any failure during the load, including bad JSON, restores the spinner and button
                // before showing the error.
                RunSpinner = false;
                IsPostButtonEnableDisable = true;
                pv.PopupAlertMethod("Alert", "Something went Wrong " + ex.Message, "Return");
            }
        }

        #region Method

        /// <summary>
        /// Sounds are embedded resources named with the "TalriTra.Helpers." prefix; a file that is
        /// not embedded under that name gives a null stream.
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            // Resources are looked up in the assembly that defines App, whichever assembly calls
            // this method.
            var assembly = typeof(App).GetTypeInfo().Assembly;
            return assembly.GetManifestResourceStream("TalriTra.Helpers." + filename);
        }

        /// <summary>
        /// Get Data if Not Connected Data Save to LocalDB
        /// </summary>
        public async void LocalDBSave()
        {
            // Only reached from SubmitCommand when the device reports no connection. The spinner
            // stops and the button is re-enabled before the confirm is awaited, so declining
            // leaves the page as it was.
            Popup_View page = new Popup_View(pv.ClearMethod("Alert",
                "Internet is not available, Do you want to save in Local", "Ok", "Return"));
            RunSpinner = false;
            IsPostButtonEnableDisable = true;
            var res = await page.Show();
            if (res)
            {
                try
                {
                    var tenantItems = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                    // One id is shared by every row of this save, so the rows can be grouped
                    // later. It joins a fixed prefix, the first four characters of a new Guid, the
                    // date, the short time and the row count; with 3 rows it ends in "Items
                    // Count3".
                    var id = "TransferOut -" + Guid.NewGuid().ToString().Substring(0, 4) + DateTime.Now.ToString("dd/MMM/yyy") +
                             "- " + DateTime.Now.ToShortTimeString() + "Items Count" +
                             IndentListItems.Count().ToString();
                    // Cleared first so that rows from an earlier save in this session are not
                    // inserted again.
                    TOIndentLocalData.Clear();
                    // Each listed row becomes one stored row, zero-quantity rows included, and
                    // each carries the same LocCode, UserId and IndentNo.
                    foreach (var item in IndentListItems)
                    {
                        var model = new TOIndentModel();
                        model.Id = id;
                        model.LocCode = tenantItems.LocCode;
                        model.UserId = LordaliaLocalDB.UserId;
                        model.SKUCode = item.SKUCode;
                        model.SkuLongName = item.SkuLongName;
                        model.EanCode = item.EanCode;
                        model.Qty = item.Qty;
                        model.HSNCode = item.HSNCode;
                        model.BatchFlag = item.BatchFlag;
                        model.BatchType = item.BatchType;
                        model.BatchNo = item.BatchNo;
                        model.NoOfDays = item.NoOfDays;
                        model.ExpiryDate = item.ExpiryDate;
                        model.QOH = item.QOH;
                        model.IndentQty = item.IndentQty;
                        model.BatchId = item.BatchId;
                        model.MultipriceId = item.MultipriceId;
                        model.IndentNo = IndentNo;

                        TOIndentLocalData.Add(model);
                    }

                    // The list is cleared and the page closed only after the insert returns; if
                    // the insert throws, the list and the page stay as they are.
                    LordaliaLocalDB.Instance.InsertTOIndentLocalData(TOIndentLocalData);
                    IndentListItems.Clear();
                    RunSpinner = false;
                    await Application.Current.MainPage.Navigation.PopModalAsync(true);
                }
                catch (Exception ex)
                {
                    // Only the spinner is reset; the rows remain, so the user can submit again.
                    RunSpinner = false;
                }
            }
        }

        #region AssignItemToList

        /// <summary>
        /// This Method is to assign scanned Barcode Items to The List
        /// </summary>
        /// <param name="strScannedItem"></param>
        public async void AssignScannedItemToList(string strScannedItem)
        {
            try
            {
                // A scan matches a row on either its SKU or its EAN code, ignoring case; rows with
                // a null code are skipped by the null-conditional operator instead of throwing.
                var result = IndentListItems.Where(a =>
                    a.SKUCode?.ToLower() == strScannedItem.ToLower() || a.EanCode?.ToLower() == strScannedItem.ToLower());

                // Check any Condition Based 
                if (result.Any())
                {
                    // Only the first match is checked. A QOH of zero or less stops the scan with
                    // the error sound and an alert, and no quantity changes.
                    if(result.FirstOrDefault().QOH>0)
                    {
                        var item = result.FirstOrDefault();

                        // Its Open Batch PopUp
                        if (result.FirstOrDefault().BatchFlag)
                        {
                            await PopupNavigation.Instance.PushAsync(
                                new TOWithIndentBatchPop(new TOWithIndentBatchViewModel(item, item.SKUCode)), true);
                        }

                        else
                        {
                            // Always non-empty at this point, because a match was found above.
                            if (IndentListItems.Count > 0)
                            {
                                var itemTrans = indentListItems.Where(a =>
                                    a.SKUCode?.ToLower() == strScannedItem.ToLower() ||
                                    a.EanCode?.ToLower() == strScannedItem.ToLower());

                                if (itemTrans.Count() > 0)
                                {
                                    // Un Select Old Selected Item
                                    var unSelectInfo = itemTrans.FirstOrDefault();

                                    var itemIndex = IndentListItems.IndexOf(unSelectInfo);

                                    // The row's Qty is raised in place and written back to the
                                    // same index, then copied below so the list shows it as a new
                                    // item at the top. For example, a row at index 2 with Qty 4
                                    // ends at index 0 with Qty 5.
                                    unSelectInfo.Qty = unSelectInfo.Qty + 1;

                                    IndentListItems[itemIndex] = unSelectInfo;

                                    var mm = itemTrans.FirstOrDefault();

                                    // Binding The Datas in Item
                                    ToutIndent obj = new ToutIndent();
                                    obj.AllowDecimal = mm.AllowDecimal;
                                    obj.SKUCode = mm.SKUCode;
                                    obj.SkuLongName = mm.SkuLongName;
                                    // Null text fields become empty strings, and null numbers
                                    // become 0, so the row that is posted or stored has no nulls
                                    // in these fields.
                                    obj.EanCode = string.IsNullOrEmpty(mm.EanCode) ? "" : mm.EanCode;
                                    obj.HSNCode = string.IsNullOrEmpty(mm.HSNCode) ? "" : mm.HSNCode;
                                    obj.MultipriceId = string.IsNullOrEmpty(mm.MultipriceId) ? "" : mm.MultipriceId;
                                    obj.BatchFlag = mm.BatchFlag;
                                    obj.BatchNo = string.IsNullOrEmpty(mm.BatchNo) ? "" : mm.BatchNo;
                                    // A missing expiry is filled with today's date in the same
                                    // "dd/MMM/yyy" pattern that LocalDBSave uses in its id.
                                    obj.ExpiryDate =
                                        mm.ExpiryDate == null ? DateTime.Now.ToString("dd/MMM/yyy") : mm.ExpiryDate;
                                    obj.NoOfDays = string.IsNullOrEmpty(mm.NoOfDays) ? ("") : mm.NoOfDays;
                                    obj.BatchId = string.IsNullOrEmpty(mm.BatchId) ? ("") : mm.BatchId;
                                    obj.IndentQty = mm.IndentQty == null ? (0) : mm.IndentQty;
                                    obj.BatchQTY = mm.BatchQTY == null ? (0) : mm.BatchQTY;
                                    obj.Qty = mm.Qty;
                                    obj.BatchType = string.IsNullOrEmpty(mm.BatchType) ? ("") : mm.BatchType;
                                    obj.QOH = mm.QOH == null ? (0) : mm.QOH;

                                    // Binding The Items to ListView
                                    IndentListItems.RemoveAt(itemIndex);
                                    IndentListItems.Insert(0, obj);

                                    ItemCount = IndentListItems.Count;

                                    RunSpinner = false;
                                }

                                // RunSpeeker
                                var stream = GetStreamFromFile("avand.mp3");
                                var player = CrossSimpleAudioPlayer.Current;
                                player.Load(stream);
                                player.Play();
                                KB = false;
                            }
                        }
                    }
                    else
                    {
                        var stream = GetStreamFromFile("mbeep.mp3");
                        var player = CrossSimpleAudioPlayer.Current;
                        player.Load(stream);
                        player.Play();
                        await Application.Current.MainPage.DisplayAlert("Info", "QOH not Available for this Product. Please Select Another Product", "Return");
                    }
                }
                else
                {
                    var stream = GetStreamFromFile("mbeep.mp3");
                    var player = CrossSimpleAudioPlayer.Current;
                    player.Load(stream);
                    player.Play();
                    pv.PopupAlertMethod(
                        "Alert",
                        "No data Found ",
                        "Return");
                }

                // This is overwritten by the finally block, which always leaves the spinner off.
                RunSpinner = true;
            }
            catch (Exception ex)
            {
                pv.PopupAlertMethod(
                    "Alert",
                    "Something went Wrong " + ex.Message,
                    "Return");
            }
            finally
            {
                // Whether the scan matched, failed or threw, the spinner ends off and KB ends
                // false.
                RunSpinner = false;
                KB = false;
                // Every scan, even a failed one, sends LordaliaTOIndent with false.
                MessagingCenter.Send("LordaliaPo", "LordaliaTOIndent", false);
            }
        }
        #endregion

        #endregion
    }
}
