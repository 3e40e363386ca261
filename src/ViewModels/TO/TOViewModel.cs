/*
 * Builds a transfer-out list of items that go from the tenant's configured location to a chosen
 * destination, then posts it to the tenant API or, with no connection, offers to store it in the
 * local database. Scans arrive through ScanedText, whose setter passes each code to
 * AssignScannedItemToList. That method either raises the count of a row already in TOData or looks
 * the code up on the server, splitting a weight barcode once when the plain lookup finds nothing
 * and capping quantities at stock on hand. Batch-tracked items go to a batch popup, and the chosen
 * batch comes back through a MessagingCenter subscription set up in the constructor, which inserts
 * or updates the row. The constructor also loads the reason list, listens for the destination
 * location, and builds the submit and return commands; SubmitCommand needs ToLocation and
 * SelectedReason set and no zero quantities before it sends anything.
 */
using TalriTra.DB;
using TalriTra.Models;
using TalriTra.Models.TO;
using TalriTra.Pages;
using TalriTra.SqliteModel;
using TalriTra.Views.TO;
using Newtonsoft.Json;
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
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
namespace TalriTra.ViewModels.TO
{
    /// <summary>
    /// Preserve with AllMembers keeps every member of the class through the Xamarin linker, so
    /// properties reached only by reflection, such as XAML bindings, are not stripped.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class TOViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared popup helper for alerts and confirmations. Its ClearMethod result is wrapped in a
        /// Popup_View for the yes/no dialogs in ReturnCommand and LocalDBSave, and PopupAlertMethod
        /// shows the network and error messages.
        /// </summary>
        Popup_ViewModel pv = new Popup_ViewModel();
        #region Properties

        /// <summary>
        /// Busy flag for the page. It is raised while network calls run and lowered on the exit
        /// paths of the commands; AssignScannedItemToList also lowers it in its finally block.
        /// </summary>
        bool _runSpinner;
        public bool RunSpinner { get { return _runSpinner; } set { _runSpinner = value; OnPropertyChanged("RunSpinner"); } }
        /// <summary>
        /// Enables the submit and return buttons. SubmitCommand turns it off while a post is in
        /// flight and turns it back on before each early return, so the user can correct the input
        /// and try again.
        /// </summary>
        private bool isPostButtonEnableDisable;

        public bool IsPostButtonEnableDisable
        {
            get
            {
                return isPostButtonEnableDisable;
            }
            set
            {
                isPostButtonEnableDisable = value; OnPropertyChanged("IsPostButtonEnableDisable");
            }
        }

        private bool _kb;
       /// <summary>
       /// Set false after each scan ends and after a batch message is handled; nothing in this
       /// class sets it to true.
       /// </summary>
       public  bool KB {get { return _kb; }set { _kb = value; OnPropertyChanged("KB"); } }

        private string scanedText;

        /// <summary>
        /// The setter is the entry point for scanned codes from the page.
        /// </summary>
        public string ScanedText
        {

            get
            {
                return scanedText;
            }

            set
            {
                // Null is ignored, so assigning null neither starts a lookup nor clears the stored
                // text.
                if (value != null)
                {
                    // AssignScannedItemToList is async void, so the setter does not wait for it;
                    // control comes back here at the method's first await and the rest of the scan
                    // finishes later on the UI context. The field is stored after the call starts,
                    // so during that first part ScanedText still holds the previous scan.
                    AssignScannedItemToList(value);
                    scanedText = value;


                    OnPropertyChanged("ScanedText");
                }
            }
        }


        private Decimal quantity;

        public Decimal Quantity
        {

            get
            {
                return quantity;
            }
            set
            {
                // Change notification is raised only when the value actually differs, so setting
                // the same amount twice causes no binding update.
                if (quantity != value)
                {
                    quantity = value;
                    OnPropertyChanged("Quantity");
                }
            }
        }


        private string _processText;
        public string ProcessText { get { return _processText; } set { _processText = value; OnPropertyChanged("ProcessText"); } }
        /// <summary>
        /// Built in the constructor; checks the input in a fixed order and then posts TOData or
        /// falls back to a local save.
        /// </summary>
        public Command SubmitCommand { get; set; }
        public Command DeleteCommand { get; set; }
        public Command ReturnCommand { get; set; }
        /// <summary>
        /// Weight digits split off the end of a weight barcode, kept as text. For decimal items the
        /// scan divides them by 1000; for whole-unit items they are used unchanged as the quantity.
        /// </summary>
        private string _weight; public string Weight { get { return _weight; } set { _weight = value; OnPropertyChanged("Weight"); } }
        /// <summary>
        /// True only between a weight-barcode split and the point where the scan has placed its
        /// quantity; both scan methods clear it together with Weight.
        /// </summary>
        private bool _fromBarcodeWight; public bool FromBarcodeWight { get { return _fromBarcodeWight; } set { _fromBarcodeWight = value; OnPropertyChanged("FromBarcodeWight"); } }
        private string _AssignedStringValue;
        /// <summary>
        /// Holds the code being looked up by AssignScannedItemToList. After a weight-barcode split
        /// it is narrowed to the code part, so it can differ from ScanedText.
        /// </summary>
        public string AssignedStringValue { get { return _AssignedStringValue; } set { _AssignedStringValue = value; OnPropertyChanged("AssignedStringValue"); } }
        private ObservableCollection<TOSqlModel> toLocalData;
        /// <summary>
        /// Staging list filled by LocalDBSave just before it is written to the local database. The
        /// setter ignores null so the bound collection reference stays usable.
        /// </summary>
        public ObservableCollection<TOSqlModel> TOLocalData { get { return toLocalData; } set { if (value != null) { toLocalData = value; OnPropertyChanged("TOLocalData"); } } }

        private ObservableCollection<TOutModel> toData;
        /// <summary>
        /// The rows of the transfer being built, newest first: the scan methods and the batch
        /// message insert at index 0. SubmitCommand posts the whole collection. The scan methods
        /// also read the same collection through the toData field directly.
        /// </summary>
        public ObservableCollection<TOutModel> TOData
        {
            get
            {
                return toData;
            }

            set
            {
                toData = value; OnPropertyChanged("TOData");
            }
        }

        private ObservableCollection<ToutSkuCodeListdata> skuData;
        /// <summary>
        /// Assigned an empty collection in the constructor; the scan methods deserialize server
        /// results into a local list instead of this one.
        /// </summary>
        public ObservableCollection<ToutSkuCodeListdata> SkuData
        {
            get
            {
                return skuData;
            }
            set
            {
                skuData = value; OnPropertyChanged("SkuData");
            }
        }
        /// <summary>
        /// Destination location set by the location message; SubmitCommand refuses to post while it
        /// is null or its LocCode is empty.
        /// </summary>
        private LocationsTOModel toLocation; public LocationsTOModel ToLocation { get { return toLocation; } set { toLocation = value; OnPropertyChanged("ToLocation"); } }
        private string _LocationName; public string LocationName { get { return _LocationName; } set { _LocationName = value; OnPropertyChanged("LocationName"); } }


        private ToutReason selectedReason;
        /// <summary>
        /// Chosen by the user from ReasonData. Its ReasonCode is sent as the Remarks of the post
        /// and must be non-empty for the post to go ahead.
        /// </summary>
        public ToutReason SelectedReason
        {
            get
            {
                return selectedReason;
            }
            set
            {
                selectedReason = value; OnPropertyChanged("SelectedReason");
            }
        }
        private ObservableCollection<ToutReason> reasonData;
        /// <summary>
        /// Replaced as a whole by LoadTypes when the server returns a non-empty list; it stays as
        /// it was when the reply is an empty array or the call fails.
        /// </summary>
        public ObservableCollection<ToutReason> ReasonData
        {
            get
            {
                return reasonData;
            }
            set
            {
                reasonData = value; OnPropertyChanged("ReasonData");
            }
        }
        /// <summary>
        /// Row count shown to the user. It is set where a new row is inserted; moving an existing
        /// row to the top keeps the count the same, so those paths leave it alone.
        /// </summary>
        private int _ItemCount; public int ItemCount
        {
            get
            {
                return _ItemCount;
            }
            set
            {
                if (_ItemCount != value)
                {
                    _ItemCount = value; OnPropertyChanged("ItemCount");
                }
            }
        }



        /// <summary>
        /// Loads the transfer reasons from the server; executed once at the end of construction and
        /// can be executed again to reload.
        /// </summary>
        public Command LoadTypes { get; set; }

        #endregion Properties
        /// <summary>
        /// Order matters here: the collections are created before the subscriptions and commands
        /// that read them, and LoadTypes is assigned before it is executed.
        /// </summary>
        public TOViewModel()
        {
            ItemCount = 0;
            IsPostButtonEnableDisable = true;
            RunSpinner = true;
            KB = false;
            TOLocalData = new ObservableCollection<TOSqlModel>();
            TOData = new ObservableCollection<TOutModel>();
            skuData = new ObservableCollection<ToutSkuCodeListdata>();
            ReasonData = new ObservableCollection<ToutReason>();

            // LoadTypes raises the spinner again once its network checks pass.
            RunSpinner = false;
            // Batch popup result: each message adds one unit of the chosen batch. A row whose
            // SkuCode and BatchNo match ignoring case has its Qty raised by one. That row is replaced by a
            // fresh model built from the message and moved to index 0, so the latest scan is
            // always on top.
            MessagingCenter.Subscribe<string, TOutModelBatch>("LordaliaTO", "SendBatchToutData", async (sender, arg) =>
            {
                try
                {
                    // The match is on SkuCode and BatchNo, so two SKUs that share a batch number
                    // keep a row each.
                    var _itemAvailable = TOData.Where(a => a.SkuCode.ToLower() == arg.SkuCode.ToLower() && a.BatchNo.ToLower() == arg.BatchNo.ToLower());
                    // The first matching row is the one updated below; later duplicates, if any,
                    // are left untouched.
                    if (_itemAvailable.Count() > 0)
                    {
                        var getitem = _itemAvailable.FirstOrDefault();
                        // For example, a row with Qty 3 at index 2 gets Qty 4, is removed, and a
                        // rebuilt row with Qty 4 is put at index 0. The batch fields of the
                        // rebuilt row, such as ExpiryDate and BatchQty, come from the message, not
                        // from the old row, and ItemCount is not touched because the row count is
                        // unchanged.
                        int previtemindex = TOData.IndexOf(getitem);
                        TOData[previtemindex].Qty = getitem.Qty + 1;

                        TOutModel model = new TOutModel
                        {
                            SkuCode = arg.SkuCode,
                            SkuLongName = arg.SkuLongName,
                            EanCode = arg.EanCode,
                            HSNCode = arg.HSNCode,
                            MultipriceId = arg.MultipriceId,
                            BatchFlag = arg.BatchFlag,
                            BatchNo = arg.BatchNo,
                            BatchType = arg.BatchType,
                            ExpiryDate = arg.ExpiryDate,
                            NoOfDays = arg.NoOfDays,
                            BatchId = arg.BatchId,
                            Qoh = arg.Qoh,
                            BatchQty = arg.BatchQty,
                            Qty = TOData[previtemindex].Qty


                        };
                        TOData.RemoveAt(previtemindex);
                        TOData.Insert(0,model);

                        // The sound resource is played for each accepted batch; the error sound is
                        // used elsewhere for rejected scans.
                        Stream audioStream = GetStreamFromFile("avand.mp3");
                        var player = CrossSimpleAudioPlayer.Current;
                        player.Load(audioStream);
                        player.Play();
                    }
                    else
                    {
                        // A SKU and batch pair not yet in the list starts at one unit and is
                        // placed on top.
                        TOutModel model = new TOutModel
                        {
                            SkuCode = arg.SkuCode,
                            SkuLongName = arg.SkuLongName,
                            EanCode = arg.EanCode,
                            HSNCode = arg.HSNCode,
                            MultipriceId = arg.MultipriceId,
                            BatchFlag = arg.BatchFlag,
                            BatchNo = arg.BatchNo,
                            BatchType = arg.BatchType,
                            ExpiryDate = arg.ExpiryDate,
                            NoOfDays = arg.NoOfDays,
                            BatchId = arg.BatchId,
                            Qoh = arg.Qoh,
                            BatchQty = arg.BatchQty,
                            Qty = 1

                        };

                        TOData.Insert(0, model);
                        // Counted here only, because the matched branch above removes one row and
                        // inserts one, leaving the count the same.
                        ItemCount = TOData.Count;
                        Stream audioStream = GetStreamFromFile("avand.mp3");
                        var player = CrossSimpleAudioPlayer.Current;
                        player.Load(audioStream);
                        player.Play();

                    }
                    // The batch popup is closed only after the row is in place. If anything above
                    // throws, the popup stays open, the exception is dropped, and the finally
                    // block still runs.
                    await PopupNavigation.Instance.PopAsync(true);


                }
                catch (Exception ex)
                {
                }
                finally
                {
                    // Whether or not the batch was applied, the bool message is sent with false
                    // under this sender string and the keyboard flag is cleared.
                    MessagingCenter.Send("LordaliaPo", "LordaliaTout", false);
                    KB = false;
                }

            });




            // The destination location arrives as a message, and both the model and its display
            // name are stored. A null argument sets ToLocation to null and then throws on LocName,
            // which the empty catch drops.
            MessagingCenter.Subscribe<string, LocationsTOModel>("LordaliaTO", "ToutToLocation", (sender, arg) =>
            {
                try
                {
                    ToLocation = arg;
                    LocationName = arg.LocName;

                }
                catch (Exception ex)
                {

                }
            });





            // Fetches the reason list only when the device reports a connection and a reachability
            // probe to an outside host on port 80 answers within 5000 ms. Otherwise a network
            // popup is shown and ReasonData keeps its current contents.
            LoadTypes = new Command(async () =>
            {
                try
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        ProcessText = "Checking Mobile Data";
                        if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                        {
                            RunSpinner = true;
                            HttpClient client = new HttpClient();
                            // The timeout is twenty minutes, so a stalled server keeps the spinner
                            // up for that long before the catch popup appears.
                            client.Timeout = TimeSpan.FromMinutes(20);
                            string url = string.Empty;
                            // The endpoint is built on each call from the tenant API base URL read
                            // from the local database.
                            url = LordaliaLocalDB.Instance.GetTenantAPIURLInfo().TenantAPIUrl + "/api/POAPI/ToutReasonGet?zumo-api-version=2.0.0";
                            HttpResponseMessage httpResponse = await client.GetAsync(new Uri(url));
                            if (httpResponse.IsSuccessStatusCode)
                            {
                                var data = httpResponse.Content.ReadAsStringAsync().Result;
                                if (data.Length > 0)
                                {
                                    // The body is a JSON string whose content is itself JSON, so
                                    // it is decoded twice: first to a string, then to the list. An
                                    // empty list arrives as the text "[]" and leaves ReasonData
                                    // unchanged.
                                    string alert = JsonConvert.DeserializeObject<string>(data);
                                    if (alert != "[]")
                                    {
                                        ObservableCollection<ToutReason> items = JsonConvert.DeserializeObject<ObservableCollection<ToutReason>>(alert);
                                        ReasonData = items;

                                    }

                                    RunSpinner = false;
                                }
                            }
                            else
                                pv.PopupAlertMethod("Alert", "Something went Wrong " + httpResponse.ReasonPhrase, "Return");

                        }
                        else
                        {
                            pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        }
                    }
                    else
                    {
                        // With no connection at all, the progress text is also cleared, unlike the
                        // unreachable-server case above.
                        pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");

                        ProcessText = string.Empty;
                    }
                    // Reached on every path that does not throw, so the spinner is off even after
                    // a popup was shown.
                    RunSpinner = false;
                }
                catch (Exception ex)
                {
                    // Any exception, including a malformed reply or a failed reachability probe,
                    // ends here with the spinner lowered and the message shown.
                    RunSpinner = false;
                    pv.PopupAlertMethod("Alert", "Something went Wrong " + ex.Message, "Return");
                }
            });
            LoadTypes.Execute(null);
            // The buttons are disabled while the confirmation is open. With rows in TOData the
            // modal is closed only if the user confirms; with no rows it closes at once. Declining
            // leaves the list and page as they were, and the buttons are enabled again in every
            // case.
            ReturnCommand = new Command(async () =>
            {
                IsPostButtonEnableDisable = false;
                if (TOData.Count() > 0)
                {
                    Popup_View pv_view = new Popup_View(pv.ClearMethod("Info", "This will clear your TransferOut Items,Are you sure?", "Ok", "Return"));
                    var dialogrsult = await pv_view.Show();
                    IsPostButtonEnableDisable = true;
                    if (dialogrsult)
                    {
                        IsPostButtonEnableDisable = true;
                        await Application.Current.MainPage.Navigation.PopModalAsync(true);
                    }
                }

                else
                {
                    IsPostButtonEnableDisable = true;
                    await Application.Current.MainPage.Navigation.PopModalAsync(true);
                }

            });
            // Checks run in order: destination chosen, reason chosen, no zero quantity, non-empty
            // location code, non-empty reason code, at least one row. Each failing check shows a
            // message and, for the first three, re-enables the button. Only then does it post, or
            // offer a local save when the device reports no connection. Exceptions that reach the
            // outer catch are dropped silently.
            SubmitCommand = new Command(async () =>
            {

                try
                {

                    if (ToLocation == null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Info", "Please Select Location", "Return");
                        RunSpinner = false;
                        IsPostButtonEnableDisable = true;
                        return;
                    }
                    if (SelectedReason == null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Info", "Please Select Reason", "Return");
                        RunSpinner = false;
                        IsPostButtonEnableDisable = true;
                        return;
                    }
                    // A single row with Qty zero blocks the whole post, however many other rows
                    // are valid.
                    var toCheckZero = TOData.Where(a => a.Qty == 0);
                    if (toCheckZero.Any())
                    {
                        await Application.Current.MainPage.DisplayAlert("Info", "QTY Should Not Be Zero", "Return");
                        RunSpinner = false;
                        IsPostButtonEnableDisable = true;
                        return;
                    }

                    // SelectedReason is known to be non-null here, so only an empty ReasonCode can
                    // reach the second reason message below.
                    var reason = SelectedReason.ReasonCode;
                    if (!string.IsNullOrEmpty(ToLocation.LocCode))
                    {

                        if (!string.IsNullOrEmpty(reason))
                        {

                            IsPostButtonEnableDisable = false;
                            RunSpinner = true;
                            if (TOData.Count > 0)
                            {

                                IsPostButtonEnableDisable = false;
                                // Zero rows were rejected above, so this test fails only when no
                                // row has a positive Qty, for example when every row holds a
                                // negative amount.
                                var fitedData = TOData.Where(a => a.Qty > 0);
                                if (fitedData.Any())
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
                                            string apiUrl = "";
                                            HttpContent content = null;

                                            try
                                            {
                                                IsPostButtonEnableDisable = false;
                                                TenantAPIURLInfo vaTenantData = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                                                // LocCode is the tenant's own location and ToLoc the
                                                // destination; Remarks carries the reason code.
                                                // JsonData is the full TOData collection rather than
                                                // the positive-only filter above, and it is
                                                // serialized together with the other fields into one
                                                // JSON body.
                                                TONewModel _tout = new TONewModel
                                                {
                                                    LocCode = vaTenantData.LocCode,
                                                    UserId = LordaliaLocalDB.UserId,
                                                    ToLoc = ToLocation.LocCode,
                                                    Remarks = SelectedReason.ReasonCode,
                                                    JsonData = TOData
                                                };
                                                // The body is sent as UTF-8 JSON; the tenant record
                                                // is read again for the URL on the next line.
                                                content = new StringContent(JsonConvert.SerializeObject(_tout), Encoding.UTF8, "application/json");
                                                apiUrl = LordaliaLocalDB.Instance.GetTenantAPIURLInfo().TenantAPIUrl + "/api/POAPI/TOPost?zumo-api-version=2.0.0&strEmpt=" + string.Empty;
                                                HttpClient client1 = new HttpClient();
                                                client1.Timeout = TimeSpan.FromMinutes(20);

                                                HttpResponseMessage httpResponse = await client1.PostAsync(new Uri(apiUrl), content);
                                                if (httpResponse.IsSuccessStatusCode)
                                                {
                                                    IsPostButtonEnableDisable = false;
                                                    // The reply is a JSON-encoded string. Success is
                                                    // recognized only by the word "successfully"
                                                    // appearing in it, in any letter case; any other
                                                    // text is shown as a failure and the list is kept
                                                    // for another try.
                                                    var alert = JsonConvert.DeserializeObject<string>(httpResponse.Content.ReadAsStringAsync().Result);

                                                    if (alert.ToString().ToLower().Contains("successfully"))
                                                    {
                                                        IsPostButtonEnableDisable = false;
                                                        await Application.Current.MainPage.DisplayAlert("Success", alert.ToString().ToUpper(), "Return");
                                                        RunSpinner = false;

                                                        // The list is cleared right after the success alert,
                                                        // so the rows are gone even if speech, printing or
                                                        // navigation then throws into the silent outer
                                                        // catch.
                                                        TOData.Clear();
                                                        await TextToSpeech.SpeakAsync(alert);
                                                        // The button is enabled again before printing, so it
                                                        // is usable while the print and the closing of the
                                                        // modal are still running.
                                                        IsPostButtonEnableDisable = true;
                                                        // The transaction type, the source location and the
                                                        // server's reply text are handed to the print
                                                        // routine.
                                                        await LordaliaTransactionPrints.PrintTransaction("TOUT", vaTenantData.LocCode, alert.ToString());
                                                        await Application.Current.MainPage.Navigation.PopModalAsync(true);
                                                    }
                                                    else
                                                    {
                                                        IsPostButtonEnableDisable = true;
                                                        await Application.Current.MainPage.DisplayAlert("Fail", alert.ToString().ToUpper(), "Return");
                                                    }


                                                }
                                                else
                                                    pv.PopupAlertMethod("Alert", "Something went Wrong " + httpResponse.ReasonPhrase, "Return");

                                            }
                                            catch (Exception ex)
                                            {
                                                // A failure while building or sending the request,
                                                // or while reading the reply, is shown here; the
                                                // spinner and button are then reset below.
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
                                        // This path is reached only when the device reports no
                                        // connection.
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
                                // With no rows, the bool message is sent with false and then
                                // unsubscribed under the same subscriber object and message name.
                                RunSpinner = false;
                                IsPostButtonEnableDisable = true;
                                await Application.Current.MainPage.DisplayAlert("Info", "Data is not found", "Return");
                                MessagingCenter.Send("LordaliaPo", "LordaliaTout", false);
                                MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTout");
                            }
                        }
                        else
                        {
                            // Reached only when a reason is selected but its ReasonCode is empty;
                            // the button state is not changed on this path.
                            await Application.Current.MainPage.DisplayAlert("Info", "Please Select Reason", "Return");
                        }


                    }
                    else
                    {
                        // Reached when a destination is selected but its LocCode is empty; the
                        // button state is not changed on this path.
                        await Application.Current.MainPage.DisplayAlert("Info", "Please Select TOLocation", "Return");

                    }

                }
                catch (Exception ex)
                {
                }
            });
            // Removes the bool message subscription for that subscriber object when construction
            // ends; this class only sends that message and does not subscribe to it.
            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaTout");
        }

        /// <summary>
        /// Sounds are embedded resources under the TalriTra.Helpers namespace. The name must match
        /// the resource name exactly, or the stream is null.
        /// </summary>
        Stream GetStreamFromFile(string filename)
        {
            // The resources are looked up in the assembly that defines App, so the sound files
            // must be embedded there.
            var assembly = typeof(App).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("TalriTra.Helpers." + filename);
            return stream;
        }
        /// <summary>
        /// async void, so SubmitCommand does not wait for it. The spinner is lowered and the button
        /// enabled before the dialog opens, and nothing is written unless the user confirms.
        /// </summary>
        public async void LocalDBSave()
        {
            Popup_View pv_view = new Popup_View(pv.ClearMethod("Alert", "Internet is not available, Do you want to save in Local", "Ok", "Return"));
            RunSpinner = false;
            IsPostButtonEnableDisable = true;
            var _dialogresult = await pv_view.Show();
            if (_dialogresult)
            {
                try
                {
                    TenantAPIURLInfo vaTenantData = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                    // One ID is shared by every row of this save, so the rows can be read back as
                    // one transfer. It joins the first 4 characters of a new GUID, the date in
                    // dd/MMM/yyy form, the short time and the row count; with 3 rows it ends in
                    // "Items Count3". The slash in the format is the culture's date separator, and
                    // the date and time come from the device clock.
                    string _uniqueID = "TransferOut -" + System.Guid.NewGuid().ToString().Substring(0, 4) + DateTime.Now.ToString("dd/MMM/yyy") + "- " + DateTime.Now.ToShortTimeString() + "Items Count" + TOData.Count().ToString();
                    // Cleared first so rows from an earlier save on this page are not written a
                    // second time.
                    TOLocalData.Clear();
                    foreach (var _item in TOData)
                    {
                        // Each row copies the scanned item field by field, including AllowDecimal
                        // and the batch fields, together with the shared ID, the tenant location
                        // and the user.
                        TOSqlModel _toSql = new TOSqlModel
                        {
                            Id = _uniqueID,
                            LocCode = vaTenantData.LocCode,
                            UserId = LordaliaLocalDB.UserId,
                            SkuCode = _item.SkuCode,
                            SkuLongName = _item.SkuLongName,
                            EanCode = _item.EanCode,
                            Qty = _item.Qty,
                            HSNCode = _item.HSNCode,
                            BatchFlag = _item.BatchFlag,
                            BatchType = _item.BatchType,
                            BatchNo = _item.BatchNo,
                            NoOfDays = _item.NoOfDays,
                            ExpiryDate = _item.ExpiryDate,
                            BatchId = _item.BatchId,
                            MultipriceId = _item.MultipriceId,
                            Qoh = _item.Qoh,
                            AllowDecimal = _item.AllowDecimal,
                            BatchQty = _item.BatchQty
                        };
                        TOLocalData.Add( _toSql);

                    }



                    // Rows are written before TOData is cleared and the modal closed. If the
                    // insert throws, the list stays as it was and only the spinner is reset.
                    LordaliaLocalDB.Instance.InsertTOLocalData(TOLocalData);
                    TOData.Clear();
                    RunSpinner = false;
                    await Application.Current.MainPage.Navigation.PopModalAsync(true);

                }
                catch (Exception ex)
                {
                    RunSpinner = false;
                }
            }
        }

        /// <summary>
        /// Scan handler with the same local-then-server flow as AssignScannedItemToList. It works
        /// on strScannedItem directly, does not reset Weight or FromBarcodeWight on entry, and sets
        /// no stock-on-hand limits or WeighItemDisable values.
        /// </summary>
        public async void AssignScannedItemToListOld(string strScannedItem)
        {

            AssignedStringValue = strScannedItem;
            try
            {


                RunSpinner = true;


                #region ScannedItem
                // A local hit matches SkuCode or EanCode ignoring case; a batch-tracked match
                // opens the batch popup instead of being counted here.
                var filteredData = TOData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower()).ToList();
                if (filteredData.Any())
                {


                    var _checkItem = filteredData.FirstOrDefault();


                    if (_checkItem.SkuCode.ToLower() == strScannedItem.ToLower() || _checkItem.EanCode.ToLower() == strScannedItem.ToLower())
                    {

                        #region Batch

                        if (_checkItem.BatchFlag)
                        {
                            await PopupNavigation.Instance.PushAsync(new TOBatchPop(new TOBatchViewModel(_checkItem, _checkItem.SkuCode)), true);

                            return;
                        }


                        #endregion Batch

                        #region ScannedItem



                        TOutModel _tOutModelitem = new TOutModel
                        {
                            SkuCode = _checkItem.SkuCode,
                            EanCode = _checkItem.EanCode,
                            Qty = 1,
                            BatchNo = "",

                        };
                        if (toData.Count() > 0)
                        {


                            var fitedData = toData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower());
                            if (fitedData.Count() > 0)
                            {
                                // The first match has its Qty raised in place and is then rebuilt
                                // at the top. The rebuilt row keeps the SKU data but sets BatchNo
                                // and BatchId to empty and ExpiryDate to today's date in
                                // dd/MMM/yyy form. For example, a row with Qty 2 becomes a top row
                                // with Qty 3.
                                int previtemindex = TOData.IndexOf(fitedData.FirstOrDefault());

                                fitedData.FirstOrDefault().Qty = fitedData.FirstOrDefault().Qty + 1;
                                TOData[previtemindex] = fitedData.FirstOrDefault();


                                TOutModel model1 = new TOutModel
                                {
                                    SkuCode = fitedData.FirstOrDefault().SkuCode,
                                    SkuLongName = fitedData.FirstOrDefault().SkuLongName,
                                    EanCode = string.IsNullOrEmpty(fitedData.FirstOrDefault().EanCode) ? "" : fitedData.FirstOrDefault().EanCode,
                                    HSNCode = fitedData.FirstOrDefault().HSNCode,
                                    MultipriceId = fitedData.FirstOrDefault().MultipriceId,
                                    AllowDecimal = fitedData.FirstOrDefault().AllowDecimal,
                                    Qoh = fitedData.FirstOrDefault().Qoh,
                                    Qty = fitedData.FirstOrDefault().Qty,
                                    BatchNo = "",
                                    BatchType = string.IsNullOrEmpty(fitedData.FirstOrDefault().BatchType) ? "" : fitedData.FirstOrDefault().BatchType,
                                    ExpiryDate = DateTime.Now.ToString("dd/MMM/yyy"),
                                    BatchId = "",
                                };


                                TOData.RemoveAt(previtemindex);
                                TOData.Insert(0,model1);

                                RunSpinner = false;
                            }


                            // Plays the accepted-scan sound and returns, so a code already in the
                            // list does not reach the server lookup.
                            Stream audioStream = GetStreamFromFile("avand.mp3");
                            var player = CrossSimpleAudioPlayer.Current;
                            player.Load(audioStream);
                            player.Play();
                            KB = false;
                            return;



                        }

                        #endregion ScannedItem
                    }
                    else
                    {
                        Stream audioStream = GetStreamFromFile("mbeep.mp3");
                        var player = CrossSimpleAudioPlayer.Current;
                        player.Load(audioStream);
                        player.Play();
                        await Application.Current.MainPage.DisplayAlert("Alert", "Invalid Data", "Return");
                        return;
                    }
                }
                #endregion ScannedItem

                #region SkuDetails
                else
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {

                        ProcessText = "Checking Mobile Data";
                        if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                        {
                            // Each pass queries the server by the current code. When the plain
                            // lookup returns an empty list, the weight-barcode branch rewrites
                            // strScannedItem and the loop queries again with the shortened code.
                            while (true)
                            {
                                RunSpinner = true;
                                HttpClient client = new HttpClient();
                                client.Timeout = TimeSpan.FromMinutes(20);



                                string url = string.Empty;

                                TenantAPIURLInfo vaTenantData = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                                url = vaTenantData.TenantAPIUrl + "/api/POAPI/ToutskuGet?zumo-api-version=2.0.0&LocCode=" + vaTenantData.LocCode + "&Readtype=skucodelist&strParameter=" + strScannedItem;
                                HttpResponseMessage httpResponse = await client.GetAsync(new Uri(url));
                                RunSpinner = true;
                                if (httpResponse.IsSuccessStatusCode)
                                {

                                    var data = httpResponse.Content.ReadAsStringAsync().Result;
                                    if (data.Length > 0)
                                    {

                                        string alert = JsonConvert.DeserializeObject<string>(data);
                                        if (alert != "[]")
                                        {


                                            ObservableCollection<ToutSkuCodeListdata> items = JsonConvert.DeserializeObject<ObservableCollection<ToutSkuCodeListdata>>(alert);
                                            // Only the first item of the reply is used. Its stock
                                            // on hand must be positive, or the error sound and a
                                            // message end the scan.
                                            if (items.FirstOrDefault().Qoh > 0)
                                            {
                                                TOutModel _checkItem = new TOutModel();

                                                _checkItem.SkuCode = items.FirstOrDefault().SkuCode;
                                                _checkItem.SkuLongName = items.FirstOrDefault().SkuLongName;
                                                _checkItem.EanCode = string.IsNullOrEmpty(items.FirstOrDefault().EanCode) ? "" : items.FirstOrDefault().EanCode;
                                                _checkItem.HSNCode = items.FirstOrDefault().HSNCode;
                                                _checkItem.BatchFlag = items.FirstOrDefault().BatchFlag;
                                                _checkItem.MultipriceId = items.FirstOrDefault().MultipriceId;
                                                _checkItem.AllowDecimal = items.FirstOrDefault().AllowDecimal;
                                                _checkItem.Qoh = items.FirstOrDefault().Qoh;
                                                _checkItem.BatchNo = "";
                                                _checkItem.BatchType = string.IsNullOrEmpty(items.FirstOrDefault().BatchType) ? "" : items.FirstOrDefault().BatchType;
                                                _checkItem.ExpiryDate = DateTime.Now.ToString("dd/MMM/yyy");
                                                _checkItem.BatchId = "";
                                                // Decimal items take the barcode weight divided by
                                                // 1000, so "1234" becomes 1.234. Whole-unit items
                                                // take the weight digits unchanged, or one unit when
                                                // there is no weight.
                                                if (items.FirstOrDefault().AllowDecimal)
                                                {
                                                    if (!string.IsNullOrEmpty(Weight) && FromBarcodeWight)
                                                    {
                                                        Decimal _qtyPower = default;
                                                        if (items.FirstOrDefault().AllowDecimal)
                                                        {
                                                            _qtyPower = Convert.ToDecimal(Weight) / 1000;
                                                        }

                                                        _checkItem.Qty = _qtyPower;
                                                    }
                                                }
                                                else
                                                {
                                                    if (FromBarcodeWight && !string.IsNullOrEmpty(Weight))
                                                    {
                                                        _checkItem.Qty = Convert.ToDecimal(Weight);


                                                    }
                                                    else
                                                    {
                                                        _checkItem.Qty = 1;
                                                    }
                                                }
                                                if (toData.Count() > 0)
                                                {
                                                    var fitedData = toData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower());


                                                    if (fitedData.Count() > 0)
                                                    {
                                                        if (FromBarcodeWight && !string.IsNullOrEmpty(Weight))
                                                        {
                                                            _checkItem.Qty = fitedData.FirstOrDefault().Qty + _checkItem.Qty;
                                                            Weight = string.Empty;
                                                            FromBarcodeWight = false;
                                                        }
                                                        else
                                                        {
                                                            // A unit scan of a listed code removes the old row
                                                            // and carries its Qty plus one into the new row.
                                                            _checkItem.Qty = fitedData.FirstOrDefault().Qty + 1;
                                                            TOData.Remove(fitedData.FirstOrDefault());
                                                        }

                                                        Stream audioStream = GetStreamFromFile("avand.mp3");
                                                        var player = CrossSimpleAudioPlayer.Current;
                                                        player.Load(audioStream);
                                                        player.Play();
                                                    }


                                                }
                                                Weight = string.Empty;
                                                FromBarcodeWight = false;

                                                #region Batch

                                                // Batch items go to the popup with their batch
                                                // fields blanked; the row is added later by the
                                                // batch message handler, not here.
                                                if (items.FirstOrDefault().BatchFlag)
                                                {
                                                    _checkItem.BatchNo = "";
                                                    _checkItem.ExpiryDate = "";
                                                    _checkItem.BatchType = "";
                                                    _checkItem.NoOfDays = "";
                                                    _checkItem.BatchId = "";
                                                    await PopupNavigation.Instance.PushAsync(new TOBatchPop(new TOBatchViewModel(_checkItem, _checkItem.SkuCode)), true);

                                                    return;
                                                }


                                                #endregion Batch

                                                #region ScannedItem

                                                TOData.Insert(0,_checkItem);


                                                Stream audioStream1 = GetStreamFromFile("avand.mp3");
                                                var player1 = CrossSimpleAudioPlayer.Current;
                                                player1.Load(audioStream1);
                                                player1.Play();


                                                ItemCount = TOData.Count;
                                                return;
                                                #endregion ScannedItem
                                            }
                                            else
                                            {
                                                Stream audioStream2 = GetStreamFromFile("mbeep.mp3");
                                                var player2 = CrossSimpleAudioPlayer.Current;
                                                player2.Load(audioStream2);
                                                player2.Play();
                                                await Application.Current.MainPage.DisplayAlert("Info", "QOH not Available for this Product. Please Select Another Product", "Return");
                                                return;
                                            }


                                        }
                                        else
                                        {
                                            #region AllowDecimal 




                                            // With weight barcodes enabled, the check digit is
                                            // stripped and the trailing BarcodeLength characters
                                            // become Weight, the rest the code for the next pass.
                                            if (LordaliaLocalDB.WeightBarcodeEnable && LordaliaLocalDB.BarcodeLength > 0)
                                            {
                                                if (LordaliaLocalDB.CheckIsDigitLength > 0)
                                                {
                                                    strScannedItem = strScannedItem.Remove(strScannedItem.Length - LordaliaLocalDB.CheckIsDigitLength);
                                                }
                                                var _cvjj = strScannedItem.Remove(strScannedItem.Length - LordaliaLocalDB.BarcodeLength);

                                                var _kkj = strScannedItem.Substring(strScannedItem.Length - LordaliaLocalDB.BarcodeLength);
                                                strScannedItem = _cvjj;
                                                Weight =  _kkj;
                                                FromBarcodeWight = true;

                                            }
                                            else
                                            {
                                                // With weight barcodes off, an unknown code ends the
                                                // scan without a message; the finally block still
                                                // runs.
                                                return;
                                            }
                                            #endregion AllowDecimal 

                                        }

                                    }
                                    else
                                    {
                                        return;
                                    }


                                }
                                else
                                {
                                    return;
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
                #endregion SkuDetails



            }
            catch (Exception ex)
            {
                // Any exception, including a failed number conversion of the weight, is reported
                // here.
                pv.PopupAlertMethod("Alert", "Something went Wrong " + ex.Message, "Return");
            }
            finally
            {
                // Runs after every exit, including each early return: the bool message is sent
                // with false and KB is cleared.
                MessagingCenter.Send("LordaliaPo", "LordaliaTout", false);
                KB = false;
            }
        }




        /// <summary>
        /// Scan handler called from the ScanedText setter. A code already in TOData is counted
        /// locally; otherwise the server is asked, with at most one retry after splitting a weight
        /// barcode. On the server path, quantities are capped at the item's Qoh, and every exit
        /// runs the finally block.
        /// </summary>
        public async void AssignScannedItemToList(string strScannedItem)
        {

            // The lookups below read AssignedStringValue, which the weight split rewrites. Weight
            // and FromBarcodeWight are cleared so a previous scan's weight cannot carry into this
            // one.
            AssignedStringValue = strScannedItem;

            // Allows the weight-barcode split once per scan; after the split, a second empty reply
            // ends the scan with a warning.
            bool SkucodeChecked = true;
            Weight = string.Empty;
            FromBarcodeWight = false;
            try
            {


                RunSpinner = true;


                #region ScannedItem
                // The local lookup uses the full scanned text, before any weight split, and runs
                // once at entry; the retry loop below goes straight to the server.
                var filteredData = TOData.Where(a => a.SkuCode.ToLower() == AssignedStringValue.ToLower() || a.EanCode.ToLower() == AssignedStringValue.ToLower()).ToList();
                if (filteredData.Any())
                {


                    var _checkItem = filteredData.FirstOrDefault();


                    if (_checkItem.SkuCode.ToLower() == AssignedStringValue.ToLower() || _checkItem.EanCode.ToLower() == AssignedStringValue.ToLower())
                    {

                        #region Batch

                        // A batch-tracked row already in the list reopens the batch popup with
                        // that row, so its count is raised by the batch message handler rather
                        // than here.
                        if (_checkItem.BatchFlag)
                        {
                            await PopupNavigation.Instance.PushAsync(new TOBatchPop(new TOBatchViewModel(_checkItem, _checkItem.SkuCode)), true);

                            return;
                        }


                        #endregion Batch

                        #region ScannedItem


                        if (toData.Count() > 0)
                        {


                            var fitedData = toData.Where(a => a.SkuCode.ToLower() == AssignedStringValue.ToLower() || a.EanCode.ToLower() == AssignedStringValue.ToLower());
                            if (fitedData.Count() > 0)
                            {
                                // The first match has its Qty raised in place and is then rebuilt
                                // at the top, keeping its WeighItemDisable value while BatchNo and
                                // BatchId are set to empty and ExpiryDate to today's date. For
                                // example, a row with Qty 2 becomes a top row with Qty 3.
                                int previtemindex = TOData.IndexOf(fitedData.FirstOrDefault());

                                fitedData.FirstOrDefault().Qty = fitedData.FirstOrDefault().Qty + 1;
                                TOData[previtemindex] = fitedData.FirstOrDefault();


                                TOutModel model1 = new TOutModel
                                {
                                    SkuCode = fitedData.FirstOrDefault().SkuCode,
                                    SkuLongName = fitedData.FirstOrDefault().SkuLongName,
                                    EanCode = string.IsNullOrEmpty(fitedData.FirstOrDefault().EanCode) ? "" : fitedData.FirstOrDefault().EanCode,
                                    HSNCode = fitedData.FirstOrDefault().HSNCode,
                                    MultipriceId = fitedData.FirstOrDefault().MultipriceId,
                                    AllowDecimal = fitedData.FirstOrDefault().AllowDecimal,
                                    Qoh = fitedData.FirstOrDefault().Qoh,
                                    Qty = fitedData.FirstOrDefault().Qty,
                                    BatchNo = "",
                                    BatchType = string.IsNullOrEmpty(fitedData.FirstOrDefault().BatchType) ? "" : fitedData.FirstOrDefault().BatchType,
                                    ExpiryDate = DateTime.Now.ToString("dd/MMM/yyy"),
                                    BatchId = "",
                                    WeighItemDisable = fitedData.FirstOrDefault().WeighItemDisable
                                };


                                TOData.RemoveAt(previtemindex);
                                TOData.Insert(0, model1);

                                RunSpinner = false;
                            }


                            // The accepted-scan sound plays and KB is cleared before returning, so
                            // codes already in the list skip the server lookup.
                            Stream audioStream = GetStreamFromFile("avand.mp3");
                            var player = CrossSimpleAudioPlayer.Current;
                            player.Load(audioStream);
                            player.Play();
                            KB = false;
                            return;



                        }

                        #endregion ScannedItem
                    }
                    else
                    {
                        Stream audioStream = GetStreamFromFile("mbeep.mp3");
                        var player = CrossSimpleAudioPlayer.Current;
                        player.Load(audioStream);
                        player.Play();
                        await Application.Current.MainPage.DisplayAlert("Alert", "Invalid Data", "Return");
                        return;
                    }
                }
                #endregion ScannedItem

                #region SkuDetails
                else
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {

                        ProcessText = "Checking Mobile Data";
                        if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                        {
                            // The loop runs at most twice. The second pass happens only through
                            // the continue in the weight-barcode branch, which clears
                            // SkucodeChecked so that branch cannot run again; every other path
                            // returns.
                            while (true)
                            {
                                RunSpinner = true;
                                HttpClient client = new HttpClient();
                                client.Timeout = TimeSpan.FromMinutes(20);



                                string url = string.Empty;

                                TenantAPIURLInfo vaTenantData = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                                // AssignedStringValue is placed in the query as it stands, so
                                // after a split it is the code part. The tenant's own location
                                // code is sent as well.
                                url = vaTenantData.TenantAPIUrl + "/api/POAPI/ToutskuGet?zumo-api-version=2.0.0&LocCode=" + vaTenantData.LocCode + "&Readtype=skucodelist&strParameter=" + AssignedStringValue;
                                HttpResponseMessage httpResponse = await client.GetAsync(new Uri(url));
                                RunSpinner = true;
                                if (httpResponse.IsSuccessStatusCode)
                                {

                                    var data = httpResponse.Content.ReadAsStringAsync().Result;
                                    if (data.Length > 0)
                                    {

                                        // As in LoadTypes, the body is a JSON string holding JSON,
                                        // decoded to text first; the text "[]" means the code is
                                        // unknown and leads to the weight-barcode branch.
                                        string alert = JsonConvert.DeserializeObject<string>(data);
                                        if (alert != "[]")
                                        {


                                            ObservableCollection<ToutSkuCodeListdata> items = JsonConvert.DeserializeObject<ObservableCollection<ToutSkuCodeListdata>>(alert);
                                            // Only the first item of the reply is used; a Qoh of
                                            // zero or less plays the error sound and ends the
                                            // scan.
                                            if (items.FirstOrDefault().Qoh > 0)
                                            {
                                                TOutModel _checkItem = new TOutModel();

                                                _checkItem.SkuCode = items.FirstOrDefault().SkuCode;
                                                _checkItem.SkuLongName = items.FirstOrDefault().SkuLongName;
                                                _checkItem.EanCode = string.IsNullOrEmpty(items.FirstOrDefault().EanCode) ? "" : items.FirstOrDefault().EanCode;
                                                _checkItem.HSNCode = items.FirstOrDefault().HSNCode;
                                                _checkItem.BatchFlag = items.FirstOrDefault().BatchFlag;
                                                _checkItem.MultipriceId = items.FirstOrDefault().MultipriceId;
                                                _checkItem.AllowDecimal = items.FirstOrDefault().AllowDecimal;
                                                _checkItem.Qoh = items.FirstOrDefault().Qoh;
                                                _checkItem.BatchNo = "";
                                                _checkItem.BatchType = string.IsNullOrEmpty(items.FirstOrDefault().BatchType) ? "" : items.FirstOrDefault().BatchType;
                                                _checkItem.ExpiryDate = DateTime.Now.ToString("dd/MMM/yyy");
                                                _checkItem.BatchId = "";
                                                // Defaults set before weight handling: one unit with
                                                // WeighItemDisable true. A barcode weight that
                                                // passes the Qoh check below switches
                                                // WeighItemDisable to false.
                                                _checkItem.WeighItemDisable = true;
                                                _checkItem.Qty = 1;
                                                // Decimal items without a barcode weight keep the
                                                // default of one unit.
                                                if (items.FirstOrDefault().AllowDecimal)
                                                {
                                                    if (!string.IsNullOrEmpty(Weight) && FromBarcodeWight)
                                                    {
                                                        // For example, Weight "1234" gives 1.234 units.
                                                        Decimal _qtyPower = default;
                                                        if (items.FirstOrDefault().AllowDecimal)
                                                        {
                                                            _qtyPower = Convert.ToDecimal(Weight) / 1000;
                                                        }

                                                        // The amount may be up to Qoh: for example, Qoh 2
                                                        // takes a weight of 2.000 but not 2.001.
                                                        if (_checkItem.Qoh >= _qtyPower)
                                                        {
                                                            _checkItem.Qty = _qtyPower;
                                                            _checkItem.WeighItemDisable = false;
                                                        }
                                                        else
                                                        {
                                                            await Application.Current.MainPage.DisplayAlert("Info", "Qty Should Not be More Than " + _checkItem.Qoh.ToString(), "Return");
                                                            return;
                                                        }

                                                    }
                                                }
                                                else
                                                {
                                                    // Whole-unit items use the weight digits unchanged,
                                                    // so "0003" gives 3 units. Convert.ToDecimal throws
                                                    // on non-numeric digits, which the outer catch
                                                    // reports.
                                                    if (FromBarcodeWight && !string.IsNullOrEmpty(Weight))
                                                    {
                                                        if (_checkItem.Qoh >= Convert.ToDecimal(Weight))
                                                        {
                                                            _checkItem.Qty = Convert.ToDecimal(Weight);
                                                            _checkItem.WeighItemDisable = false;
                                                        }
                                                        else
                                                        {
                                                            await Application.Current.MainPage.DisplayAlert("Info", "Qty Should Not be More Than " + _checkItem.Qoh.ToString(), "Return");
                                                            return;
                                                        }

                                                    }
                                                    else
                                                    {
                                                        _checkItem.Qty = 1;
                                                        _checkItem.WeighItemDisable = true;
                                                    }
                                                }
                                                if (toData.Count() > 0)
                                                {
                                                    // The merge lookup uses AssignedStringValue, so
                                                    // after a split the code part, not the full barcode,
                                                    // is matched against the listed rows.
                                                    var fitedData = toData.Where(a => a.SkuCode.ToLower() == AssignedStringValue.ToLower() || a.EanCode.ToLower() == AssignedStringValue.ToLower());


                                                    if (fitedData.Count() > 0)
                                                    {
                                                        if (FromBarcodeWight && !string.IsNullOrEmpty(Weight))
                                                        {
                                                            // For example, 1.25 already in the list plus a new
                                                            // 0.50 gives 1.75, which is accepted only if Qoh is
                                                            // at least 1.75.
                                                            var throughscannertotal = fitedData.FirstOrDefault().Qty + _checkItem.Qty;
                                                            if (_checkItem.Qoh >= throughscannertotal)
                                                            {
                                                                _checkItem.Qty = fitedData.FirstOrDefault().Qty + _checkItem.Qty;
                                                                // The old row is removed only once the summed
                                                                // quantity passes the Qoh check; on failure the list
                                                                // is left untouched and the scan ends.
                                                                TOData.Remove(fitedData.FirstOrDefault());
                                                                _checkItem.WeighItemDisable = false;
                                                            }
                                                            else
                                                            {
                                                                await Application.Current.MainPage.DisplayAlert("Info", "Qty Should Not be More Than " + _checkItem.Qoh.ToString(), "Return");
                                                                return;

                                                            }
                                                            // Cleared here for the weighed merge, then again
                                                            // below for every path that reaches placement.
                                                            Weight = string.Empty;
                                                            FromBarcodeWight = false;

                                                        }
                                                        else
                                                        {
                                                            // A unit scan adds one unit. For example, 4 already
                                                            // in the list needs Qoh of at least 5 to become 5.
                                                            var throughscannernotTotal = fitedData.FirstOrDefault().Qty + _checkItem.Qty;
                                                            if (_checkItem.Qoh >= throughscannernotTotal)
                                                            {
                                                                _checkItem.Qty = throughscannernotTotal;
                                                                _checkItem.WeighItemDisable = true;
                                                                // The old row is removed only once the total passes
                                                                // the check; its Qty is carried into the new row.
                                                                TOData.Remove(fitedData.FirstOrDefault());
                                                            }
                                                            else
                                                            {
                                                                await Application.Current.MainPage.DisplayAlert("Info", "Qty Should Not be More Than " + _checkItem.Qoh.ToString(), "Return");
                                                                return;
                                                            }
                                                        }

                                                        Stream audioStream2 = GetStreamFromFile("avand.mp3");
                                                        var player2 = CrossSimpleAudioPlayer.Current;
                                                        player2.Load(audioStream2);
                                                        player2.Play();
                                                    }


                                                }
                                                // Clears the weight state before the item is placed,
                                                // whether or not a listed row was merged above.
                                                Weight = string.Empty;
                                                FromBarcodeWight = false;

                                                #region Batch

                                                // Batch items open the popup with blank batch fields
                                                // and return without inserting; the batch message
                                                // handler adds or updates the row once a batch is
                                                // chosen.
                                                if (items.FirstOrDefault().BatchFlag)
                                                {
                                                    _checkItem.BatchNo = "";
                                                    _checkItem.ExpiryDate = "";
                                                    _checkItem.BatchType = "";
                                                    _checkItem.NoOfDays = "";
                                                    _checkItem.BatchId = "";
                                                    await PopupNavigation.Instance.PushAsync(new TOBatchPop(new TOBatchViewModel(_checkItem, _checkItem.SkuCode)), true);

                                                    return;
                                                }


                                                #endregion Batch

                                                #region ScannedItem

                                                // New or merged rows go to index 0 and ItemCount is
                                                // refreshed; after a merge the count is unchanged
                                                // because the old row was removed first.
                                                TOData.Insert(0, _checkItem);

                                                Stream audioStream1 = GetStreamFromFile("avand.mp3");
                                                var player1 = CrossSimpleAudioPlayer.Current;
                                                player1.Load(audioStream1);
                                                player1.Play();


                                                ItemCount = TOData.Count;
                                                return;
                                                #endregion ScannedItem
                                            }
                                            else
                                            {
                                                // Plays the error sound before the message, matching
                                                // the rejected-scan path of the local lookup.
                                                Stream audioStream2 = GetStreamFromFile("mbeep.mp3");
                                                var player2 = CrossSimpleAudioPlayer.Current;
                                                player2.Load(audioStream2);
                                                player2.Play();
                                                await Application.Current.MainPage.DisplayAlert("Info", "QOH not Available for this Product. Please Select Another Product", "Return");
                                                return;
                                            }


                                        }
                                        else
                                        {


                                            #region AllowDecimal 

                                            // Reached when the server reply is an empty list.
                                            // Example: with check digit length 1 and BarcodeLength
                                            // 4, the scan "ABC12345" drops "5", leaving "ABC1234",
                                            // which splits into code "ABC" and Weight "1234"; the
                                            // loop then looks up "ABC".
                                            if ((LordaliaLocalDB.WeightBarcodeEnable && LordaliaLocalDB.BarcodeLength > 0) && SkucodeChecked)
                                            {
                                                if (LordaliaLocalDB.CheckIsDigitLength > 0)
                                                {
                                                    // If CheckIsDigitLength exceeds the scanned length,
                                                    // Remove throws and the outer catch shows the error
                                                    // popup.
                                                    strScannedItem = strScannedItem.Remove(strScannedItem.Length - LordaliaLocalDB.CheckIsDigitLength);
                                                }
                                                // The code part must be non-empty: with
                                                // BarcodeLength 4, a remainder of exactly 4
                                                // characters gives the warning instead of a split.
                                                if (strScannedItem.Length >LordaliaLocalDB.BarcodeLength)
                                                {
                                                    var _cvjj = strScannedItem.Remove(strScannedItem.Length - LordaliaLocalDB.BarcodeLength);

                                                    var _kkj = strScannedItem.Substring(strScannedItem.Length - LordaliaLocalDB.BarcodeLength);
                                                    AssignedStringValue = _cvjj;
                                                    Weight = _kkj;
                                                    FromBarcodeWight = true;
                                                    SkucodeChecked = false;
                                                    continue;
                                                }
                                                else
                                                {
                                                    await Application.Current.MainPage.DisplayAlert("Warning", "SkuCode is not available", "Ok");
                                                    return;
                                                }


                                            }
                                            else
                                            {
                                                // Reached with weight barcodes disabled, or on the
                                                // second pass after a split when the code part is
                                                // also unknown.
                                                await Application.Current.MainPage.DisplayAlert("Warning", "SkuCode is not available", "Ok");
                                                return;
                                            }

                                            #endregion AllowDecimal 

                                        }

                                    }
                                    else
                                    {
                                        // An empty body ends the scan with no message; the finally
                                        // block still sends the message and lowers the spinner.
                                        return;
                                    }


                                }
                                else
                                {
                                    // A non-success status also ends the scan silently, unlike
                                    // LoadTypes, which shows the reason phrase.
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // The reachability probe failed, so no lookup is made and the scanned
                            // code is not added.
                            pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        }
                    }
                    else
                    {
                        // With no connection, only codes already in the list can be counted; new
                        // codes are refused here and the progress text is cleared.
                        pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");

                        ProcessText = string.Empty;
                    }
                }
                #endregion SkuDetails



            }
            catch (Exception ex)
            {
                // Any exception, including a failed weight conversion or an out-of-range Remove,
                // is reported here before the finally block runs.
                pv.PopupAlertMethod("Alert", "Something went Wrong " + ex.Message, "Return");
            }
            finally
            {
                // Runs after every return above: sends the bool message with false, clears KB and
                // lowers the spinner, so the page is usable again after each scan.
                MessagingCenter.Send("LordaliaPo", "LordaliaTout", false);
                KB = false;
                RunSpinner = false;
            }
        }
    }
}
