/*
 * Holds the state and commands behind an indent screen: scanned codes build a list of SKU rows
 * with quantities, which is then posted to the tenant API or saved to the local database. Text set
 * on ScanedText goes to AssignScannedItemToList. That method raises the quantity of a row already
 * on IndentData, or asks the server about an unknown code and inserts a new row at index 0.
 * SubmitCommand sends the whole IndentData as JSON when the device is connected and a remote host
 * is reachable; with no connection it hands over to LocalDBSave. ReturnCommand closes the modal
 * page, asking for confirmation first when rows exist. RunSpinner and IsPostButtonEnableDisable
 * are bound flags that every path turns on while it works and resets when it ends.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.SimpleAudioPlayer;
using TalriTra.DB;
using TalriTra.Models.Indent;
using TalriTra.Pages;
using TalriTra.SqliteModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TalriTra.ViewModels.Indent
{
    /// <summary>
    /// Keeps every member through linking, since the page reaches these properties and commands
    /// only through bindings by name.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class IndentViewModel : ViewModelBase
    {
        #region Declaration

        bool _runSpinner;
        /// <summary>
        /// Each command clears this while it works and sets it back when it finishes or stops
        /// early, so a bound control can be blocked in between.
        /// </summary>
        bool isPostButtonEnableDisable;
        bool _kb;
        string scanedText;
        decimal quantity;
        string _processText;
        ObservableCollection<IndentSqlModel> indentLocalData;
        ObservableCollection<IndentModel> indentData;
        ObservableCollection<SkuList> skuData;
        int _ItemCount;

        /// <summary>
        /// The one popup helper for this view model; it builds the confirm dialogs and shows the
        /// plain alerts for both the commands and the scan handling.
        /// </summary>
        Popup_ViewModel pv = new Popup_ViewModel();
        #endregion

        #region Properties
        /// <summary>
        /// Change notices use literal property names, so renaming a property also means changing
        /// the string passed to OnPropertyChanged.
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
        /// <summary>
        /// Reset to false after each scan that adds or raises a row.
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
        /// <summary>
        /// AssignScannedItemToList is async void, so this setter gets control back at its first
        /// await; the text is stored and announced before any server lookup or dialog has finished.
        /// </summary>
        public string ScanedText
        {
            set
            {
                // A null, empty or blank value is ignored. Any other value, including a repeat of the
                // last scan, runs the scan handling before the text is stored and the change is raised.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    AssignScannedItemToList(value);
                    scanedText = value;
                    OnPropertyChanged("ScanedText");
                }
            }
            get
            {
                return scanedText;
            }
        }

        /// <summary>
        /// Raises a change notice only when the value really differs.
        /// </summary>
        public decimal Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                if (quantity != value)
                {
                    quantity = value;
                    OnPropertyChanged("Quantity");
                }
            }
        }
        public string ProcessText
        {
            get { return _processText; }
            set { _processText = value; OnPropertyChanged("ProcessText"); }
        }

        #endregion

        #region Command

        public Command SubmitCommand { get; set; }
        public Command DeleteCommand { get; set; }
        public Command ReturnCommand { get; set; }
        #endregion

      
        #region Collections
        

        /// <summary>
        /// A null assignment is ignored. LocalDBSave clears and refills this collection before each
        /// insert into the local database.
        /// </summary>
        public ObservableCollection<IndentSqlModel> IndentLocalData
        {
            set
            {
                if (value != null)
                {
                    indentLocalData = value;
                    OnPropertyChanged("IndentLocalData");
                }
            }

            get
            {
                return indentLocalData;
            }
        }

        /// <summary>
        /// A null assignment is ignored, so after the constructor this list is never null. Rows
        /// that are added or raised move to index 0, which keeps the most recent scan at the top.
        /// </summary>
        public ObservableCollection<IndentModel> IndentData
        {
            set
            {
                if (value != null)
                {
                    indentData = value;
                    OnPropertyChanged("IndentData");
                }
            }

            get
            {
                return indentData;
            }
        }

        /// <summary>
        /// Unlike the other collections, this setter accepts null. The constructor writes the
        /// backing field directly, so no change notice is raised at start.
        /// </summary>
        public ObservableCollection<SkuList> SkuData
        {
            set
            {


                skuData = value;
                OnPropertyChanged("SkuData");
            }

            get
            {
                return skuData;
            }
        }
        /// <summary>
        /// Set from IndentData.Count at the end of a successful server lookup. The setter notifies
        /// only when the count changes.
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
        /// RunSpinner goes true and then false within the same synchronous run, so bindings see
        /// both notices before any command can run.
        /// </summary>
        public IndentViewModel()
        {
            ItemCount = 0;
            IsPostButtonEnableDisable = true;
            RunSpinner = true;
            KB = false;
            IndentLocalData = new ObservableCollection<IndentSqlModel>();

            IndentData = new ObservableCollection<IndentModel>();
            skuData = new ObservableCollection<SkuList>();
            RunSpinner = false;

            // Clears the button flag before any await and sets it back after the popup, so a
            // second tap cannot stack dialogs.
            ReturnCommand = new Command(async () =>
            {
                IsPostButtonEnableDisable = false;
                // With an empty list the modal closes at once; otherwise it closes only when the
                // popup's Show returns true.
                if (IndentData.Count() > 0)
                {
                    Popup_View clearPopup = new Popup_View(pv.ClearMethod("Info", "This will clear your Indent Items,Are you sure?", "Ok", "Return"));
                    var clear = await clearPopup.Show();
                    IsPostButtonEnableDisable = true;
                    if (clear)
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
            // Checks run in order: the list must not be empty, at least one row must have a
            // positive quantity, and there must be a connection. After that comes a reachability
            // test, and only then the post.
            SubmitCommand = new Command(async () =>
            {
                IsPostButtonEnableDisable = false;
                RunSpinner = true;
                if (IndentData.Count > 0)
                {
                    IsPostButtonEnableDisable = false;
                    // A single row above zero is enough. Rows with a zero quantity are still sent,
                    // because JsonData takes the whole IndentData. Example: quantities 0, 0, 2
                    // pass this check and all three rows are posted.
                    if (IndentData.Where(a => a.Quantity > 0).Any())
                    {
                        IsPostButtonEnableDisable = false;
                        ProcessText = "Checking Internet Available Or not";

                        // Being connected but unable to reach the remote host does not lead to the
                        // local save. That case just skips the post and resets the flags below.
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            IsPostButtonEnableDisable = false;
                            ProcessText = "Checking Mobile Data";
                            if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com"))
                            {
                                IsPostButtonEnableDisable = false;
                                string url = "";
                                StringContent content = null;
                                try
                                {
                                    IsPostButtonEnableDisable = false;
                                    // The tenant record supplies LocCode for the body and the base
                                    // URL for the endpoint; it is fetched again when the URL is
                                    // built.
                                    var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                                    // The body is one object holding the location, the user id and
                                    // the full list of rows, sent as UTF-8 JSON.
                                    content = new StringContent(JsonConvert.SerializeObject(
                                              new IndentNewModel
                                              {
                                                  LocCode = tenant.LocCode,
                                                  UserId = LordaliaLocalDB.UserId,
                                                  JsonData = IndentData
                                              }), Encoding.UTF8, "application/json");
                                    url = LordaliaLocalDB.Instance.GetTenantAPIURLInfo().TenantAPIUrl + "/api/IndentApi?zumo-api-version=2.0.0";
                                    // A new client is created for each submit, with a 20-minute
                                    // timeout, so a slow server keeps the spinner up that long. A
                                    // failed status skips both alerts and goes straight to the
                                    // reset.
                                    var response = await new HttpClient { Timeout = TimeSpan.FromMinutes(20) }.PostAsync(new Uri(url), content);
                                    if (response.IsSuccessStatusCode)
                                    {
                                        IsPostButtonEnableDisable = false;
                                        // The reply is a JSON string literal, so it is
                                        // deserialized to a plain string before the message is
                                        // inspected.
                                        string POItemsresult = JsonConvert.DeserializeObject<string>(response.Content.ReadAsStringAsync().Result);

                                        // Success is recognized only by the word "successfully"
                                        // anywhere in the message, in any case. Example: "Indent
                                        // Saved Successfully" passes; any other text shows the
                                        // Fail alert and leaves the rows in place.
                                        if (POItemsresult.ToString().ToLower().Contains("successfully"))
                                        {
                                            IsPostButtonEnableDisable = false;
                                            await Application.Current.MainPage.DisplayAlert("Success", POItemsresult.ToString().ToUpper(), "Return");
                                            RunSpinner = false;
                                            // The rows are cleared before the text is spoken and
                                            // the modal closes, so the page is already empty when
                                            // the speech finishes.
                                            IndentData.Clear();
                                            await TextToSpeech.SpeakAsync(POItemsresult, CancellationToken.None);
                                            IsPostButtonEnableDisable = true;
                                            await Application.Current.MainPage.Navigation.PopModalAsync();     
                                        }
                                        else
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Fail", POItemsresult.ToString().ToUpper(), "Return");
                                            IsPostButtonEnableDisable = true;
                                        }
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                            // An unreachable server, a refused reply or an error gives the page back.
                            RunSpinner = false;
                            IsPostButtonEnableDisable = true;
                        }
                        else
                        {
                            // LocalDBSave is async void, so the command's lambda ends here without
                            // waiting for the user's answer; the popup and the reset are handled
                            // inside it.
                            LocalDBSave();
                        }


                    }
                    else
                    {
                        // The alert is not awaited, so both flags are reset while it is still on
                        // screen.
                        pv.PopupAlertMethod("Info", "Quantity is Required Please Check Once", "Return");
                        IsPostButtonEnableDisable = true;
                        RunSpinner = false;
                    }
                }
                else
                {
                    RunSpinner = false;
                    IsPostButtonEnableDisable = true;
                    await Application.Current.MainPage.DisplayAlert("Info", "Data is not found", "Return");
                    // Sends false with "LordaliaPo" as sender and "LordaliaIndent" as message,
                    // then removes the subscription that uses the same string as subscriber. The
                    // same pair appears in the scan handling when a code is not found.
                    MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaIndent", false);
                    MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                }
            });
            // The constructor ends by dropping any subscription registered with "LordaliaPo" as
            // subscriber for this message, so a new instance starts without it.
            MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");




        }
        /// <summary>
        /// Resources are looked up in the assembly that holds App under the prefix
        /// "TalriTra.Helpers."; for example "avand.mp3" becomes "TalriTra.Helpers.avand.mp3".
        /// GetManifestResourceStream returns null when no resource has that name.
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream("TalriTra.Helpers." + filename);

            return stream;
        }
        #region Methods

        /// <summary>
        /// Resets the spinner and the button before the popup so the page stays usable while the
        /// question is open. If the user answers with the other button, nothing is written and the
        /// rows stay on the list.
        /// </summary>
        public async void LocalDBSave()
        {
            
            Popup_View popup = new Popup_View(pv.ClearMethod("Alert", "Internet is not available, Do you want to save in Local", "Ok", "Return"));
            RunSpinner = false;
            IsPostButtonEnableDisable = true;
            var clear = await popup.Show();
            if (clear)
            {
                try
                {
                    IsPostButtonEnableDisable = true;
                    var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                    //Grouping of Id
                    String strGroupedId = "Indent -" + Guid.NewGuid().ToString().Substring(0, 4) + DateTime.Now.ToString("dd/MMM/yyy") + "- " + DateTime.Now.ToShortTimeString()+ "Items Count"+ IndentData.Count().ToString();

                    // Each indent row becomes one local row that carries the location and user,
                    // with the same SKU, name, EAN, quantity, decimal flag and pack fields.
                    IndentLocalData.Clear();
                    foreach (var itm in IndentData)
                    {
                        IndentSqlModel dsNew = new IndentSqlModel();
                            dsNew.Id = strGroupedId;

                        dsNew.LocCode = tenant.LocCode;
                        dsNew.UserId = LordaliaLocalDB.UserId;
                        dsNew.SkuCode = itm.SkuCode;
                        dsNew.SkuLongName = itm.SkuLongName;
                        dsNew.EanCode = itm.EanCode;
                        dsNew.Quantity = itm.Quantity;
                        dsNew.AllowDecimal = itm.AllowDecimal;
                        dsNew.ParentSkuCode = itm.ParentSkuCode;
                        dsNew.PackItem = itm.PackItem;
                        dsNew.PackType = itm.PackType;
                        IndentLocalData.Add(dsNew);

                    }
                    // All rows go to the local database in one call, and IndentData is cleared
                    // only after that call returns. If the insert throws, the catch below stops
                    // the spinner and leaves the list and the page as they were.
                    LordaliaLocalDB.Instance.InsertIndentLocalData(IndentLocalData);
                    IndentData.Clear();
                   
                    RunSpinner = false;
                    IsPostButtonEnableDisable = true;
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                    RunSpinner = false;
                }
            }
        }
        /// <summary>
        /// A scanned code is matched without case against the SKU, EAN and parent SKU of rows
        /// already on the list. A match raises that row by one and moves it to the top; no match
        /// leads to a lookup on the server. Every path ends in the finally below, so RunSpinner is
        /// cleared even after an early return.
        /// </summary>
        public async void AssignScannedItemToList(String strScannedItem)
        {
            try
            {
                RunSpinner = true;
                // The ToLower calls need non-null EanCode and ParentSkuCode on every row; rows
                // built later in this method store "" in place of a null for those fields.
                var PoItems = IndentData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower()||a.ParentSkuCode.ToLower()==strScannedItem.ToLower()).ToList();

                if (PoItems.Any())
                {
                    var item = PoItems.FirstOrDefault();
                    if (item.SkuCode.ToLower() == strScannedItem.ToLower() || item.EanCode.ToLower() == strScannedItem.ToLower()||item.ParentSkuCode.ToLower()==strScannedItem.ToLower())
                    {
                        IndentModel IM1 = new IndentModel();
                        IM1.SkuCode = item.SkuCode;
                        IM1.EanCode = item.EanCode;
                        IM1.Quantity = 1;
                        if (IndentData.Count() > 0)
                        {
                            // varDataexist is a deferred query, so each FirstOrDefault call
                            // filters IndentData again as it stands. Once rows have been removed
                            // or inserted, it can return a different object than before.
                            var varDataexist = indentData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower()||a.ParentSkuCode.ToLower()==strScannedItem.ToLower());
                            if (varDataexist.Count() > 0)
                            {
                                // The index is taken before the count goes up. Raising the
                                // quantity in place and then assigning the same object back at
                                // that index sends a replace notice to the bound list. Example: a
                                // row at quantity 2 becomes 3.
                                var varExistRowIndex = IndentData.IndexOf(varDataexist.FirstOrDefault());
                                varDataexist.FirstOrDefault().Quantity = varDataexist.FirstOrDefault().Quantity + 1;
                                IndentData[varExistRowIndex] = varDataexist.FirstOrDefault();
                                IndentModel IM = new IndentModel();
                                if (varDataexist.FirstOrDefault().PackItem)
                                {
                                    // Pack type "c" marks a child pack, compared without case. The
                                    // user must confirm the switch to the parent; Cancel takes back
                                    // the count raised above.
                                    if (varDataexist.FirstOrDefault().PackType.ToLower() == "c")
                                    {
                                        varDataexist.FirstOrDefault().PackItem = varDataexist.FirstOrDefault().PackItem;
                                        varDataexist.FirstOrDefault().PackType = varDataexist.FirstOrDefault().PackType;
                                        if (await Application.Current.MainPage.DisplayAlert("Warning", "You have scanned child item, Replacing with Parent Item, Please enter parent QTY", "OK", "Cancel"))
                                        {
                                            IM.SkuCode = varDataexist.FirstOrDefault().SkuCode;
                                            IM.SkuLongName = varDataexist.FirstOrDefault().SkuLongName;
                                            IM.EanCode = String.IsNullOrEmpty(varDataexist.FirstOrDefault().EanCode) == true ? "" : varDataexist.FirstOrDefault().EanCode;
                                            IM.AllowDecimal = varDataexist.FirstOrDefault().AllowDecimal;
                                            IM.Quantity = varDataexist.FirstOrDefault().Quantity;
                                            IM.ParentSkuCode = String.IsNullOrEmpty(varDataexist.FirstOrDefault().ParentSkuCode) == true ? "" : varDataexist.FirstOrDefault().ParentSkuCode;
                                            IM.PackItem = varDataexist.FirstOrDefault().PackItem;
                                            // The rebuilt row stores "C" in upper case; because
                                            // the comparison above lowers the case, a later scan
                                            // of the same row still takes this child branch.
                                            IM.PackType = "C";
                                            // The row is removed at its old index and put back at
                                            // 0. Example: a row at index 2 with quantity 3 becomes
                                            // a new object at index 0 with quantity 3, and the
                                            // rows that were before it move down by one.
                                            IndentData.RemoveAt(varExistRowIndex);
                                            IndentData.Insert(0, IM);
                                        }
                                        else
                                        {
                                            // Cancel undoes the increment on the original row,
                                            // leaves it where it was and returns without a tone.
                                            varDataexist.FirstOrDefault().Quantity = varDataexist.FirstOrDefault().Quantity - 1;
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        IM.SkuCode = varDataexist.FirstOrDefault().SkuCode;
                                        IM.SkuLongName = varDataexist.FirstOrDefault().SkuLongName;
                                        IM.EanCode = String.IsNullOrEmpty(varDataexist.FirstOrDefault().EanCode) == true ? "" : varDataexist.FirstOrDefault().EanCode;
                                        IM.AllowDecimal = varDataexist.FirstOrDefault().AllowDecimal;
                                        IM.Quantity = varDataexist.FirstOrDefault().Quantity;
                                        IM.ParentSkuCode = String.IsNullOrEmpty(varDataexist.FirstOrDefault().ParentSkuCode) == true ? "" : varDataexist.FirstOrDefault().ParentSkuCode;
                                        IM.PackItem = varDataexist.FirstOrDefault().PackItem;
                                        // Any pack row that is not a child is rebuilt with
                                        // PackType "P", whatever type it carried before.
                                        IM.PackType = "P";
                                        IndentData.RemoveAt(varExistRowIndex);
                                        IndentData.Insert(0, IM);
                                    }

                                }
                                else
                                {
                                    IM.SkuCode = varDataexist.FirstOrDefault().SkuCode;
                                    IM.SkuLongName = varDataexist.FirstOrDefault().SkuLongName;
                                    IM.EanCode = String.IsNullOrEmpty(varDataexist.FirstOrDefault().EanCode) == true ? "" : varDataexist.FirstOrDefault().EanCode;
                                    IM.AllowDecimal = varDataexist.FirstOrDefault().AllowDecimal;
                                    IM.Quantity = varDataexist.FirstOrDefault().Quantity;
                                    IM.ParentSkuCode = String.IsNullOrEmpty(varDataexist.FirstOrDefault().ParentSkuCode) == true ? "" : varDataexist.FirstOrDefault().ParentSkuCode;
                                    IM.PackItem = varDataexist.FirstOrDefault().PackItem;
                                    // A row that is not a pack keeps its PackType, with null
                                    // turned into "".
                                    IM.PackType = string.IsNullOrEmpty(varDataexist.FirstOrDefault().PackType) == true ? "" : varDataexist.FirstOrDefault().PackType;
                                    IndentData.RemoveAt(varExistRowIndex);
                                    IndentData.Insert(0, IM);
                                }                                
                                RunSpinner = false;
                            }
                            // The success tone plays after every repeat scan that reaches this
                            // point, even one that was moved or converted.
                            Stream audioStream = GetStreamFromFile("avand.mp3");
                            ISimpleAudioPlayer player = CrossSimpleAudioPlayer.Current;
                            player.Load(audioStream);
                            player.Play();
                            KB = false;
                            return;
                        }
                    }
                    else
                    {
                        Stream audioStream = GetStreamFromFile("mbeep.mp3");
                        ISimpleAudioPlayer player = CrossSimpleAudioPlayer.Current;
                        player.Load(audioStream);
                        player.Play();
                        await Application.Current.MainPage.DisplayAlert("Alert", "Invalid Data", "Return");
                        return;
                    }
                }

                else
                {
                    // A lookup needs both a connection and a reachable remote host; each failure
                    // shows its own network popup.
                    if (CrossConnectivity.Current.IsConnected)
                    {

                        ProcessText = "Checking Mobile Data";
                        if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com"))
                        {

                            RunSpinner = true;
                            HttpClient hc = new HttpClient();
                            hc.Timeout = TimeSpan.FromMinutes(20);
                            string Skuurl = String.Empty;
                            var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                            // The scanned text is appended to the query as typed, next to the
                            // tenant's location code.
                            Skuurl = tenant.TenantAPIUrl + "/api/IndentApi?zumo-api-version=2.0.0&strLocCode=" + tenant.LocCode + "&strSkuCode=" + strScannedItem;

                            var response = await hc.GetAsync(new Uri(Skuurl));
                            RunSpinner = true;
                            if (response.IsSuccessStatusCode)
                            {
                                // The body is a JSON string that itself holds a JSON array, so it
                                // is deserialized twice: first into a string, then into SkuList
                                // items. A failed status or an empty body ends with no tone or
                                // alert; only the finally runs.
                                string Skuresult = response.Content.ReadAsStringAsync().Result;
                                if (Skuresult.Length > 0)
                                {
                                    string SkuItemresult = JsonConvert.DeserializeObject<string>(Skuresult);
                                    if (SkuItemresult != "[]")
                                    {
                                        // Only the first entry of the result is used.
                                        ObservableCollection<SkuList> IndentResult = JsonConvert.DeserializeObject<ObservableCollection<SkuList>>(SkuItemresult);
                                        IndentModel IM = new IndentModel();
                                        //If Pack System
                                        if (IndentResult.FirstOrDefault().PackItem)
                                        {
                                            //if scaned item is child pack
                                            if (IndentResult.FirstOrDefault().PackType.ToLower() == "c")
                                            {
                                                if (await Application.Current.MainPage.DisplayAlert("Warning", "You have scanned child item, Replacing with Parent Item, Please enter parent QTY", "OK", "Cancel"))
                                                {
                                                    IM.SkuCode = IndentResult.FirstOrDefault().ParentSku;
                                                    IM.SkuLongName = IndentResult.FirstOrDefault().ParentSkuLongName;
                                                    IM.EanCode = String.IsNullOrEmpty(IndentResult.FirstOrDefault().ParentEanCode) == true ? "" : IndentResult.FirstOrDefault().ParentEanCode;
                                                    IM.AllowDecimal = IndentResult.FirstOrDefault().AllowDecimal;
                                                    IM.Quantity = 1;
                                                    IM.ParentSkuCode = String.IsNullOrEmpty(IndentResult.FirstOrDefault().SkuCode) == true ? "" : IndentResult.FirstOrDefault().SkuCode;
                                                    IM.PackItem = IndentResult.FirstOrDefault().PackItem;
                                                    IM.PackType = string.IsNullOrEmpty(IndentResult.FirstOrDefault().PackType) == true ? "" : IndentResult.FirstOrDefault().PackType;
                                                    if (IndentData.Count() > 0)
                                                    {
                                                        // Rows are matched here only on SkuCode equal to the
                                                        // scanned text; a match passes its quantity plus one
                                                        // to the new row and is removed.
                                                        var varDataexist = indentData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower());
                                                        if (varDataexist.Count() > 0)
                                                        {
                                                            IM.Quantity = varDataexist.FirstOrDefault().Quantity + 1;
                                                            IndentData.Remove(varDataexist.FirstOrDefault());
                                                        }
                                                    }
                                                    IndentData.Insert(0, IM);
                                                }
                                                else
                                                {
                                                    return;
                                                }


                                            }
                                            else
                                            {
                                                // Any other pack row is built from its own fields,
                                                // with ChildPackSkuCode stored as ParentSkuCode.
                                                IM.SkuCode = IndentResult.FirstOrDefault().SkuCode;
                                                IM.SkuLongName = IndentResult.FirstOrDefault().SkuLongName;
                                                IM.EanCode = String.IsNullOrEmpty(IndentResult.FirstOrDefault().EanCode) == true ? "" : IndentResult.FirstOrDefault().EanCode;
                                                IM.AllowDecimal = IndentResult.FirstOrDefault().AllowDecimal;
                                                IM.Quantity = 1;
                                                IM.ParentSkuCode = String.IsNullOrEmpty(IndentResult.FirstOrDefault().ChildPackSkuCode) == true ? "" : IndentResult.FirstOrDefault().ChildPackSkuCode;
                                                IM.PackItem = IndentResult.FirstOrDefault().PackItem;
                                                IM.PackType = string.IsNullOrEmpty(IndentResult.FirstOrDefault().PackType) == true ? "" : IndentResult.FirstOrDefault().PackType;

                                                if (IndentData.Count() > 0)
                                                {
                                                    var varDataexist = indentData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower());
                                                    if (varDataexist.Count() > 0)
                                                    {
                                                        IM.Quantity = varDataexist.FirstOrDefault().Quantity + 1;
                                                        IndentData.Remove(varDataexist.FirstOrDefault());
                                                    }
                                                }
                                                // This comparison is exact, with no case folding. If
                                                // a row with the same SKU already exists, it is
                                                // replaced at the top by a copy with its quantity
                                                // plus one. Example: an existing quantity of 4
                                                // becomes 5 at index 0.
                                                var parentExist = IndentData.Where(a => a.SkuCode == IM.SkuCode);
                                                if (parentExist.Any())
                                                {
                                                    IndentModel IM1 = new IndentModel();
                                                    IM1.SkuCode = IndentResult.FirstOrDefault().SkuCode;
                                                    IM1.SkuLongName = IndentResult.FirstOrDefault().SkuLongName;
                                                    IM1.EanCode = String.IsNullOrEmpty(IndentResult.FirstOrDefault().EanCode) == true ? "" : IndentResult.FirstOrDefault().EanCode;
                                                    IM1.AllowDecimal = IndentResult.FirstOrDefault().AllowDecimal;
                                                    IM1.Quantity = parentExist.FirstOrDefault().Quantity + 1;
                                                    IM1.ParentSkuCode = String.IsNullOrEmpty(IndentResult.FirstOrDefault().ChildPackSkuCode) == true ? "" : IndentResult.FirstOrDefault().ChildPackSkuCode;
                                                    IM1.PackItem = IndentResult.FirstOrDefault().PackItem;
                                                    IM1.PackType = string.IsNullOrEmpty(IndentResult.FirstOrDefault().PackType) == true ? "" : IndentResult.FirstOrDefault().PackType;
                                                    var index = IndentData.IndexOf(parentExist.FirstOrDefault());
                                                    IndentData.RemoveAt(index);
                                                    IndentData.Insert(0, IM1);
                                                }
                                                else
                                                {
                                                    IndentData.Insert(0, IM);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // For a row that is not a pack, ParentSkuCode comes
                                            // from ParentSku, while PackItem and PackType are left
                                            // at the values IndentModel starts with.
                                            IM.SkuCode = IndentResult.FirstOrDefault().SkuCode;
                                            IM.SkuLongName = IndentResult.FirstOrDefault().SkuLongName;
                                            IM.EanCode = String.IsNullOrEmpty(IndentResult.FirstOrDefault().EanCode) == true ? "" : IndentResult.FirstOrDefault().EanCode;
                                            IM.AllowDecimal = IndentResult.FirstOrDefault().AllowDecimal;
                                            IM.Quantity = 1;
                                            IM.ParentSkuCode = string.IsNullOrEmpty(IndentResult.FirstOrDefault().ParentSku) == true ? "" : IndentResult.FirstOrDefault().ParentSku;

                                            if (IndentData.Count() > 0)
                                            {
                                                var varDataexist = indentData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower());
                                                if (varDataexist.Count() > 0)
                                                {
                                                    IM.Quantity = varDataexist.FirstOrDefault().Quantity + 1;
                                                    IndentData.Remove(varDataexist.FirstOrDefault());
                                                }
                                            }
                                            IndentData.Insert(0, IM);
                                        }
                                        RunSpinner = false;
                                        Stream audioStream = GetStreamFromFile("avand.mp3");
                                        ISimpleAudioPlayer player = CrossSimpleAudioPlayer.Current;
                                        player.Load(audioStream);
                                        player.Play();
                                        KB = false;
                                        // The count is refreshed only here, after a row has been
                                        // added from the server.
                                        ItemCount = IndentData.Count();
                                        return;
                                    }
                                    else
                                    {
                                        // A "[]" result plays the error tone and shows the alert,
                                        // then sends and unsubscribes the same message pair as a
                                        // submit with an empty list.
                                        Stream audioStream = GetStreamFromFile("mbeep.mp3");
                                        ISimpleAudioPlayer player = CrossSimpleAudioPlayer.Current;
                                        player.Load(audioStream);
                                        player.Play();
                                        await Application.Current.MainPage.DisplayAlert("Info", "SKU/EAN is not found", "Return");
                                        RunSpinner = false;


                                        MessagingCenter.Send<string, bool>("LordaliaPo", "LordaliaIndent", false);
                                        MessagingCenter.Unsubscribe<string, bool>("LordaliaPo", "LordaliaIndent");
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // ProcessText keeps "Checking Mobile Data" on this path; only the
                            // no-connection path below clears it.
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

            }
            catch (Exception ex)
            {
                // Any exception in the scan handling shows its message; the finally that follows
                // clears the spinner on every path, early returns included.
                pv.PopupAlertMethod("Alert", "Something went Wrong " + ex.Message, "Return");

            }
            finally
            {
                RunSpinner = false;
            }

        }
        #endregion
    }
}
