/*
 * Builds a goods-receipt list by scanning items against one purchase order, then posts it with a
 * vendor invoice number. The first constructor starts two fetches without waiting for them: the
 * order lines go into POScanDataSearch and the vendor's earlier invoices into InvoiceDataCheck. It
 * then creates the commands and a MessagingCenter subscription. Each value set through ScannedText
 * is matched to an order line by SKU or EAN code and added to POScanData, or counted up there,
 * newest line first. Batch items open the receiving page, and lines arriving on the SendListCMY
 * message are merged into the same list.
 */
using TalriTra.DB;
using TalriTra.Helpers;
using TalriTra.Models;
using TalriTra.Models.LPOModel;
using TalriTra.Pages;
using TalriTra.SqliteModel;
using TalriTra.Views.POList;
using TalriTra.Views.POScan;
using Rg.Plugins.Popup.Services;
using Syncfusion.DataSource.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Plugin.Connectivity;
using Plugin.SimpleAudioPlayer;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace TalriTra.ViewModels.POScan
{
    /// <summary>
    /// Two sets of lines are kept. POScanDataSearch is the order as loaded and is used for lookups
    /// and for the missing-items check. POScanData holds what has been received so far and is the
    /// payload PostCommand sends. The totals text and ItemCount are recalculated from POScanData
    /// each time it changes.
    /// </summary>
    public class POScanViewModel : ViewModelBase
    {
        /// <summary>
        /// Backs RunSpinner. It is raised while the order load, a scan, the message handler or a
        /// post is working, and cleared when each of them finishes or fails.
        /// </summary>
        bool _runSpinner;
        /// <summary>
        /// Backs IsPostButtonEnableDisable. BackCommand and PostCommand set it false while they
        /// run, and their finally blocks set it back to true whichever way they exit.
        /// </summary>
        bool isPostButtonEnableDisable;
        public bool RunSpinner

        {
            set
            {
                _runSpinner = value;
                OnPropertyChanged("RunSpinner");
            }
            get { return _runSpinner; }
        }
        public bool IsPostButtonEnableDisable
        {
            set
            {
                isPostButtonEnableDisable = value;
                OnPropertyChanged(nameof(IsPostButtonEnableDisable));

            }
            get
            {
                return isPostButtonEnableDisable;
            }
        }
        /// <summary>
        /// The vendor's invoice number. PostCommand requires it to be non-empty and not already in
        /// InvoiceDataCheck, comparing case-insensitively, and sends it as InvoiceNo in the posted
        /// body.
        /// </summary>
        string invoiceNo;
        public string InvoiceNo
        {
            set
            {
                invoiceNo = value;
                OnPropertyChanged(nameof(InvoiceNo));
            }
            get
            {
                return invoiceNo;
            }
        }


        string scannedText;

        /// <summary>
        /// The scan entry point. A non-blank value is handed to AssignScannedItemToList before it
        /// is stored. That method is async void, so the value is stored and announced as soon as
        /// the scan reaches its first await, not when the scan completes.
        /// </summary>
        public string ScannedText
        {
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    AssignScannedItemToList(value);
                    scannedText = value;
                    OnPropertyChanged(nameof(ScannedText));
                }
                else
                {
                    // Null and whitespace-only values are dropped without changing the stored
                    // text. The empty string is stored and announced without triggering a scan, so
                    // the entry can be cleared after each scan.
                    if (value == "")
                    {
                        scannedText = value;
                        OnPropertyChanged(nameof(ScannedText));
                    }

                }

            }
            get
            {
                return scannedText;
            }
        }
        /// <summary>
        /// The order number. POScanLoad puts it into the order-lines URL, and PostCommand sends it
        /// as PoNo.
        /// </summary>
        string pONO;
        public string PONO
        {
            set
            {
                pONO = value;
                OnPropertyChanged(nameof(PONO));
            }
            get
            {
                return pONO;
            }
        }
        int recQty;
        public int RecQty
        {
            set
            {
                recQty = value;
                OnPropertyChanged(nameof(RecQty));
            }
            get
            {
                return recQty;
            }
        }

        string incTValue;
        public string IncTValue
        {
            set
            {
                incTValue = value;
                OnPropertyChanged(nameof(IncTValue));
            }
            get
            {
                return incTValue;
            }
        }
        string exlTValue;
        public string ExlTValue
        {
            set
            {
                exlTValue = value;
                OnPropertyChanged(nameof(ExlTValue));
            }
            get
            {
                return exlTValue;
            }
        }



        /// <summary>
        /// Received lines, newest first. Every add or update removes the touched line and reinserts
        /// it at index 0. A null assignment through the setter is ignored and leaves the current
        /// collection in place.
        /// </summary>
        ObservableCollection<PODetailModel> pOScanData;
        public ObservableCollection<PODetailModel> POScanData
        {
            set
            {
                if (value != null)
                {
                    pOScanData = value;
                    OnPropertyChanged(nameof(POScanData));
                }
            }
            get
            {
                return pOScanData;
            }
        }
        /// <summary>
        /// Order lines loaded by POScanLoad. The constructor does not create this collection, so it
        /// stays null until that load assigns the deserialized lines. Scans that arrive before then
        /// throw in AssignScannedItemToList, and its catch block ends them without a message.
        /// </summary>
        ObservableCollection<PODetailModel> pOScanDataSearch;

        public ObservableCollection<PODetailModel> POScanDataSearch
        {
            set
            {
                pOScanDataSearch = value;
                OnPropertyChanged(nameof(POScanDataSearch));
            }
            get
            {
                return pOScanDataSearch;
            }
        }

        /// <summary>
        /// Progress text shown during the connectivity checks in POScanLoad and PostCommand. It is
        /// reset to empty only on their no-connection branches.
        /// </summary>
        string _processText;
        public string ProcessText
        {
            set
            {
                _processText = value;
                OnPropertyChanged("ProcessText");

            }
            get
            {
                return _processText;
            }
        }
        /// <summary>
        /// The number of lines in POScanData, not the sum of their quantities. The setter raises a
        /// change notice only when the value differs from the current one.
        /// </summary>
        int _ItemCount;
        public int ItemCount
        {
            set
            {
                if (_ItemCount != value)
                {
                    _ItemCount = value;
                    OnPropertyChanged(nameof(ItemCount));
                }
            }
            get
            {
                return _ItemCount;
            }
        }
        /// <summary>
        /// Defaults to the time the constructor runs. When posting, it is formatted as
        /// "dd/MMM/yyy": a two-digit day, the current culture's abbreviated month name, and a year
        /// of at least three digits, so four-digit years print in full. The "/" is replaced by the
        /// culture's date separator.
        /// </summary>
        DateTime _InvoiceDate;
        public DateTime InvoiceDate
        {
            get
            {
                return _InvoiceDate;
            }
            set
            {
                _InvoiceDate = value;
                OnPropertyChanged(nameof(InvoiceDate));
            }
        }

        /// <summary>
        /// Invoices already recorded for this vendor, loaded by Invoice. PostCommand refuses an
        /// InvoiceNo that matches any SalesInvNo here, ignoring case. For example, "inv-7" is
        /// refused when "INV-7" is listed.
        /// </summary>
        ObservableCollection<InvoiceCheckModel> _InvoiceDataCheck;
        public ObservableCollection<InvoiceCheckModel> InvoiceDataCheck
        {
            set
            {
                _InvoiceDataCheck = value;
                OnPropertyChanged("LPODataCheck");
            }
            get
            {
                return _InvoiceDataCheck;
            }
        }



        /// <summary>
        /// Display text for the total quantity: "T.QTY- " followed by the sum of RecQty over
        /// POScanData, with two decimals. For example, lines with 2 and 3 give "T.QTY- 5.00".
        /// </summary>
        string _TotalQTY;
        public string TotalQTY
        {
            set
            {
                _TotalQTY = value;
                OnPropertyChanged(nameof(TotalQTY));
            }
            get
            {
                return _TotalQTY;
            }
        }
        /// <summary>
        /// Display text for the total value: "Total- " followed by the sum of CostPrice × RecQty
        /// over POScanData, with two decimals. For example, 10.50 × 2 plus 4 × 3 gives 21 + 12 =
        /// 33, shown as "Total- 33.00".
        /// </summary>
        string _TotalIncl;
        public string TotalIncl
        {
            set
            {
                _TotalIncl = value;
                OnPropertyChanged(nameof(TotalIncl));
            }
            get
            {
                return _TotalIncl;
            }
        }

        public Command BackCommand { get; set; }
        public Command PostCommand { get; set; }
        public Command DetailsCommand { get; set; }
        Popup_ViewModel pv = new Popup_ViewModel();
        /// <summary>
        /// Sets up a receiving session for one order and vendor. PONO is assigned before POScanLoad
        /// runs, because that load builds its URL from PONO.
        /// </summary>
        public POScanViewModel(string poNO,string VendorCode)
        {
            InvoiceDate= System.DateTime.Now;
            ItemCount = 0;
            IsPostButtonEnableDisable = true;
            PONO = poNO;
            POScanLoad();
            // POScanLoad and Invoice are async void, so the constructor continues once each
            // reaches an await. Their results are assigned later, when the responses arrive.
            Invoice(VendorCode);
            TotalQTY = "T.QTY- 0.00";
            ItemCount = 0;
            TotalIncl = "Total-0.00";
            POScanData = new ObservableCollection<PODetailModel>();
            // An empty list for PostCommand's duplicate check until the Invoice fetch replaces it.
            // If the vendor has no invoices ("[]") or the fetch fails, it stays empty and no
            // invoice number is refused.
            InvoiceDataCheck = new ObservableCollection<InvoiceCheckModel>();
            // Leaves the scan page. Without scanned lines, it pops this modal. With scanned lines,
            // it first asks for confirmation, because the lines are not saved anywhere else.
            BackCommand = new Command(async () =>
             {
                 try
                 {
                     IsPostButtonEnableDisable = false;
                     // Only a true result from the confirmation popup leaves the page. Any other
                     // answer keeps the page and its scanned lines as they are.
                     if (POScanData.Count() > 0)
                     {

                         Popup_View popup_View = new Popup_View(pv.ClearMethod("Info", "This will clear your PO GRN Items,Are you sure?", "Ok", "Return"));
                         var result = await popup_View.Show();
                         IsPostButtonEnableDisable = true;
                         if (result == true)
                         {
                             IsPostButtonEnableDisable = true;
                             // Pushes a new order-list page with a new view model rather than
                             // popping this page, so this page and its state stay below it on the
                             // modal stack.
                             await Application.Current.MainPage.Navigation.PushModalAsync(new POListPage(new ViewModels.POList.POListViewModel()));
                         }
                     }
                     else
                     {
                         await Application.Current.MainPage.Navigation.PopModalAsync();
                     }
                 }
                 catch (Exception ex)
                 {


                 }
                 finally
                 {
                     IsPostButtonEnableDisable = true;
                 }
             });
            // Posts the receipt. In order, it checks the invoice number is present and unused,
            // checks at least one line was scanned, confirms if some order SKUs were never
            // scanned, checks connectivity, then posts. Every early return runs the finally block,
            // which re-enables the button and stops the spinner.
            PostCommand = new Command(async () =>
            {
                try
                {
                    IsPostButtonEnableDisable = false;
                    RunSpinner = true;
                    if (!string.IsNullOrEmpty(InvoiceNo))
                    {
                        // Case-insensitive duplicate check against the vendor's earlier invoices.
                        // A SalesInvNo of null makes ToLower throw, and the outer catch reports
                        // the exception message.
                        var checkpo = InvoiceDataCheck.Where(a => a.SalesInvNo.ToLower() == InvoiceNo.ToLower()).Count();
                        if (checkpo > 0)
                        {
                           
                            pv.PopupAlertMethod("Info", "Invoice Number Already Exist in Vendor", "Return");
                            return;
                        }
                    }
                    else
                    {
                        pv.PopupAlertMethod("Info", "Invoice Number Required", "Return");
                        return;
                    }
                    if (POScanData.Count() == 0)
                    {
                        IsPostButtonEnableDisable = false;
                        RunSpinner = true;
                        pv.PopupAlertMethod("Info", "Data not available,Please scan atleast one item", "OK");
                        IsPostButtonEnableDisable = true;
                        RunSpinner = false;
                        return;
                    }
                    IsPostButtonEnableDisable = false;
                    List<string> varPoSKUs;
                    // Collects the SKUs of the order lines that have no scanned line.
                    // List.Contains compares exactly, so case matters here, unlike the scan
                    // lookups, which ignore case.
                    varPoSKUs = POScanData.Select(a => a.skucode).ToList();
                    List<string> varNewPoSKUs = POScanDataSearch.Select(e => e.skucode).Where(
                                                e => !varPoSKUs.Contains(e)).ToList();
                    // When some order SKUs are missing, the counts are shown for confirmation. For
                    // example, an order of 5 lines with 3 SKUs scanned once each shows "Total Line
                    // Items Count 5 , Scanned Line Items Count 3". The second count is the number
                    // of scanned lines, so separate batch lines of one SKU each count. The spinner
                    // is turned off while the popup waits.
                    if (varNewPoSKUs.Count() > 0)
                    {
                        IsPostButtonEnableDisable = false;
                        var messageToShow = "Total Line Items Count " + POScanDataSearch.Count().ToString() + " , Scanned Line Items Count " + POScanData.Count().ToString();
                        Popup_View popup_View = new Popup_View(pv.ClearMethod("Info", messageToShow, "OK", "Cancel"));
                        RunSpinner = false;
                        var result = await popup_View.Show();
                        // A false answer cancels the post and keeps the scanned lines.
                        if (result == false)
                        {
                            IsPostButtonEnableDisable = true;
                            return;
                        }

                    }
                    IsPostButtonEnableDisable = false;
                    RunSpinner = true;
                    if (!string.IsNullOrEmpty(InvoiceNo))
                    {
                        ProcessText = "Checking Internet Available Or not";
                        // IsConnected checks only that a network is present. IsRemoteReachable
                        // then tries a public host on port 80 with a 5000 ms timeout, and a failed
                        // try takes the "Bad internet connectivity" branch.
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            ProcessText = "Checking Mobile Data";
                            var conn = await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000);
                            if (conn)
                            {
                                RunSpinner = true;
                                IsPostButtonEnableDisable = false;
                                string varurl = "";
                                HttpContent httpContent = null;
                                // The locally stored tenant info supplies both the API base URL
                                // and the location code sent with the receipt.
                                TenantAPIURLInfo varrTenantInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                                // The JSON body carries the location, the user id from the local
                                // database, the invoice number and date, the order number, and
                                // every scanned line as JsonData. Because it serializes
                                // POScanData, each line's quantities, prices, batch and dates are
                                // sent exactly as they stand in the list.
                                httpContent = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new POModel
                                {
                                    LocCode = varrTenantInfo.LocCode,
                                    UserId = LordaliaLocalDB.UserId,
                                    InvoiceNo = InvoiceNo,
                                    InvoiceDate = InvoiceDate.ToString("dd/MMM/yyy"),
                                    PoNo = PONO,
                                    JsonData = POScanData
                                }), Encoding.UTF8, "application/json");
                                RunSpinner = true;


                                // The receipt is POSTed to the tenant's POAPI endpoint, with the
                                // API version passed as a query parameter.
                                varurl = varrTenantInfo.TenantAPIUrl + "/api/POAPI?ZUMO-API-VERSION=2.0.0";
                                // A new client is created for each post, with a 20-minute timeout.
                                // A slow server therefore keeps the spinner up and the button
                                // disabled for up to that long.
                                HttpClient clients = new HttpClient
                                {
                                    Timeout = TimeSpan.FromMinutes(20)

                                };
                                HttpResponseMessage response = await clients.PostAsync(new Uri(varurl), httpContent);
                                if (response.IsSuccessStatusCode)
                                { 
                                    // The body is a JSON string literal, so it is deserialized to
                                    // a string first. Success is recognised only by that text
                                    // containing "successfully" in any letter case. For example,
                                    // "GRN saved successfully" counts as success, while any other
                                    // message goes to the failure branch.
                                    string data = response.Content.ReadAsStringAsync().Result;
                                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(data);
                                    if (result.ToString().ToLower().Contains("successfully"))
                                    {
                                        await App.Current.MainPage.DisplayAlert("Success", result.ToString().ToUpper(), "Return");
                                        // On success, the scanned lines are cleared and the server
                                        // message is spoken aloud. The button is re-enabled before
                                        // the order list is pushed.
                                        POScanData.Clear();
                                        await TextToSpeech.SpeakAsync(result);
                                        RunSpinner = false;
                                        IsPostButtonEnableDisable = true;
                                        await Application.Current.MainPage.Navigation.PushModalAsync(new POListPage(new ViewModels.POList.POListViewModel()));
                                        // Printing runs after navigation. It passes the
                                        // transaction type "GRN", the location code and the
                                        // server's success message.
                                        await LordaliaTransactionPrints.PrintTransaction("GRN", varrTenantInfo.LocCode, result.ToString());
                                    }
                                    else
                                    {
                                        // A failure message is shown upper-cased, with "OOPS" removed.
                                        await App.Current.MainPage.DisplayAlert("Info", result.ToString().ToUpper().Replace("OOPS", ""), "Return");
                                        IsPostButtonEnableDisable = true;
                                        RunSpinner = false;
                                    }
                                }
                                else
                                    pv.PopupAlertMethod("Alert", "Something went Wrong " + response.ReasonPhrase, "Return");
                            }
                            else
                            {
                                pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                                IsPostButtonEnableDisable = true;
                                RunSpinner = false;
                                return;
                            }
                        }
                        else
                        {
                            pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                            ProcessText = String.Empty;
                            IsPostButtonEnableDisable = true;
                            RunSpinner = false;
                            return;
                        }
                    }
                    else
                    {
                        IsPostButtonEnableDisable = false;
                        pv.PopupAlertMethod("Info", "Invoice Number Required", "Return");
                        IsPostButtonEnableDisable = true;
                        RunSpinner = false;
                        return;
                    }




                }
                catch (Exception ex)
                {
                    // Any exception in the post, including an invoice-number lookup failure or a
                    // network error, is shown with its message. The finally block below still
                    // resets the button and spinner.
                    pv.PopupAlertMethod("Alert", "Something went Wrong " + ex.Message, "Return");
                }
                finally
                {
                    // Runs on every exit path, including an exception and a non-success HTTP
                    // status.
                    IsPostButtonEnableDisable = true;
                    RunSpinner = false;
                }
            });
            // Opens the price-details popup for the current scanned lines. Failures to open it are
            // caught and ignored.
            DetailsCommand = new Command(async () =>
            {
                try
                {
                    await PopupNavigation.Instance.PushAsync(new POButtonDetailsPopPage(new POButtonPriceViewModel(POScanData.ToObservableCollection())));

                }
                catch (Exception ex)
                {

                }
            });
            // Any handler left by an earlier scan page on this channel is removed first.
            MessagingCenter.Unsubscribe<string, PODetailModel>("FENMEDORAppNew", "SendListCMY");
            // Receives a line edited on the receiving page. Batch-tracked items are keyed by SKU
            // and batch number, so each batch becomes its own line. Other items are keyed by SKU
            // alone. Matches ignore case.
            MessagingCenter.Subscribe<string, PODetailModel>("FENMEDORAppNew", "SendListCMY", (sender, arg) =>
            {
                try
                {
                    // Finds the scanned line with the same SKU and batch number, ignoring case.
                    // Stored lines with no batch number give null on the left side and never
                    // match.
                    var varskucodeandexcodeexist = POScanData.Where(a => a.BatchNo?.ToLower() == arg.BatchNo.ToLower() && a.skucode.ToLower() == arg.skucode.ToLower());

                    var varskucodeexist = POScanData.Where(a => a.skucode.ToLower() == arg.skucode.ToLower());
                    if (arg.BatchFlag == true)
                    {
                        // An existing SKU and batch line is replaced. The old line gets the edited
                        // quantity and is put back at its index, and then a fresh line built
                        // entirely from the message is placed at the top, so prices, dates and
                        // discounts all come from the edit.
                        if (varskucodeandexcodeexist.Count() > 0)
                        {
                            var varDataexist = POScanData.Where(a => a.skucode.ToLower() == arg.skucode.ToLower() && a.Expirydate.ToLower() == arg.Expirydate.ToLower());
                            var indexs = POScanData.IndexOf(varskucodeandexcodeexist.FirstOrDefault());
                            varskucodeandexcodeexist.FirstOrDefault().RecQty = arg.RecQty;
                            POScanData[indexs] = varskucodeandexcodeexist.FirstOrDefault();
                            PODetailModel podetailModel = new PODetailModel()
                            {
                                skucode = arg.skucode,
                                skuLongName = arg.skuLongName,
                                EanCode = arg.EanCode,
                                ACP = arg.ACP,
                                BatchFlag = arg.BatchFlag,
                                HSNCode = arg.HSNCode,
                                printQty = arg.printQty,
                                MBQ = arg.MBQ,
                                HGCode = arg.HGCode,
                                Expirydate = arg.Expirydate,
                                BatchType = arg.BatchType,
                                MfgDate = arg.MfgDate,
                                NoOfDays = arg.NoOfDays,
                                BatchNo = arg.BatchNo,
                                CostPrice = arg.CostPrice,
                                SalePrice = arg.SalePrice,
                                CGSTPer = arg.CGSTPer,
                                SGSTPer = arg.SGSTPer,
                                IGSTPer = arg.IGSTPer,
                                Tax = arg.Tax,
                                MRP = arg.MRP,
                                cessperc = arg.cessperc,
                                MinExpDays = arg.MinExpDays,
                                CQOH = arg.CQOH,
                                AllowDecimal = arg.AllowDecimal,
                                RecQty = arg.RecQty,
                                FreeQTY = arg.FreeQTY,
                                DiscPerc = arg.DiscPerc,
                                DiscAmountPerPi = arg.DiscAmountPerPi
                            };
                            // The old line is removed and the new one inserted at index 0. The
                            // line count does not change, so ItemCount is not recalculated in this
                            // branch.
                            POScanData.RemoveAt(indexs);
                            POScanData.Insert(0, podetailModel);
                            // Totals are recalculated over the whole list after each change. For
                            // example, batch lines of 4 and 6 at cost 25 give "T.QTY- 10.00" and
                            // "Total- 250.00".
                            var ttlQty = POScanData.Sum(a => a.RecQty);
                            TotalQTY = "T.QTY- " + ttlQty.ToString("0.00");
                            var ttlIncl = POScanData.Sum(a => a.CostPrice * a.RecQty);
                            TotalIncl = "Total- " + ttlIncl.ToString("0.00");

                            {
                                // Plays the embedded "avand.mp3" sound as feedback once the line
                                // has been applied.
                                var stream = GetStreamFromFile("avand.mp3");
                                var player = CrossSimpleAudioPlayer.Current;
                                player.Load(stream);
                                player.Play();
                            }
                        }
                        else
                        {
                            // A new batch number for a batch item is added as a separate line at
                            // the top of the list, leaving the other batch lines of the same SKU
                            // unchanged.
                            PODetailModel podetailModel = new PODetailModel()
                            {
                                skucode = arg.skucode,
                                skuLongName = arg.skuLongName,
                                EanCode = arg.EanCode,
                                ACP = arg.ACP,
                                BatchFlag = arg.BatchFlag,
                                HSNCode = arg.HSNCode,
                                printQty = arg.printQty,
                                MBQ = arg.MBQ,
                                HGCode = arg.HGCode,
                                Expirydate = arg.Expirydate,
                                BatchType = arg.BatchType,
                                MfgDate = arg.MfgDate,
                                NoOfDays = arg.NoOfDays,
                                BatchNo = arg.BatchNo,
                                CostPrice = arg.CostPrice,
                                SalePrice = arg.SalePrice,
                                CGSTPer = arg.CGSTPer,
                                SGSTPer = arg.SGSTPer,
                                IGSTPer = arg.IGSTPer,
                                Tax = arg.Tax,
                                MRP = arg.MRP,
                                cessperc = arg.cessperc,
                                MinExpDays = arg.MinExpDays,
                                CQOH = arg.CQOH,
                                AllowDecimal = arg.AllowDecimal,
                                RecQty = arg.RecQty,
                                FreeQTY = arg.FreeQTY,
                                DiscPerc = arg.DiscPerc,
                                DiscAmountPerPi = arg.DiscAmountPerPi
                            };
                            // A new batch adds a line, so ItemCount grows by one, and the totals
                            // now include this batch's quantity and cost.
                            POScanData.Insert(0, podetailModel);
                            var ttlQty = POScanData.Sum(a => a.RecQty);
                            TotalQTY = "T.QTY- " + ttlQty.ToString("0.00");
                            var ttlIncl = POScanData.Sum(a => a.CostPrice * a.RecQty);
                            TotalIncl = "Total- " + ttlIncl.ToString("0.00");
                            ItemCount = POScanData.Count();
                            {
                                var stream = GetStreamFromFile("avand.mp3");
                                var player = CrossSimpleAudioPlayer.Current;
                                player.Load(stream);
                                player.Play();
                            }
                        }
                    }
                    else
                    {
                        // For items without batch tracking, the single scanned line for the SKU is
                        // looked up, ignoring case.
                        var varskucodeexist1 = POScanData.Where(a => a.skucode.ToLower() == arg.skucode.ToLower().ToString());
                        if (varskucodeexist1 != null)
                        {
                            // The stored line takes the edited RecQty. The replacement below is
                            // then built from that stored line, not from the message, so only the
                            // quantity comes from the edit. The expiry date is reset to today,
                            // MfgDate becomes today when it is missing, and EanCode becomes ""
                            // when it is missing.
                            var indexss = POScanData.IndexOf(varskucodeexist1.FirstOrDefault());
                            varskucodeexist1.FirstOrDefault().RecQty = arg.RecQty;
                            POScanData[indexss] = varskucodeexist1.FirstOrDefault();
                            PODetailModel podetailModel = new PODetailModel()
                            {
                                skucode = varskucodeexist1.FirstOrDefault().skucode,
                                skuLongName = varskucodeexist1.FirstOrDefault().skuLongName,
                                RecQty = varskucodeexist1.FirstOrDefault().RecQty,
                                printQty = varskucodeexist1.FirstOrDefault().printQty,
                                MRP = varskucodeexist1.FirstOrDefault().MRP,
                                SalePrice = varskucodeexist1.FirstOrDefault().SalePrice,
                                MBQ = varskucodeexist1.FirstOrDefault().MBQ,
                                HSNCode = varskucodeexist1.FirstOrDefault().HSNCode,
                                ACP = varskucodeexist1.FirstOrDefault().ACP,
                                HGCode = varskucodeexist1.FirstOrDefault().HGCode,
                                CGSTPer = varskucodeexist1.FirstOrDefault().CGSTPer,
                                SGSTPer = varskucodeexist1.FirstOrDefault().SGSTPer,
                                IGSTPer = varskucodeexist1.FirstOrDefault().IGSTPer,
                                Tax = varskucodeexist1.FirstOrDefault().Tax,
                                cessperc = varskucodeexist1.FirstOrDefault().cessperc,
                                CostPrice = varskucodeexist1.FirstOrDefault().CostPrice,
                                Expirydate = DateTime.Now.ToString("dd/MMM/yyy"),
                                BatchFlag = varskucodeexist1.FirstOrDefault().BatchFlag,
                                BatchType = varskucodeexist1.FirstOrDefault().BatchType,
                                MfgDate = varskucodeexist1.FirstOrDefault().MfgDate == null ? DateTime.Now.ToString("dd/MMM/yyy") : varskucodeexist1.FirstOrDefault().MfgDate,
                                EanCode = varskucodeexist1.FirstOrDefault().EanCode == null ? "" : varskucodeexist1.FirstOrDefault().EanCode,
                                NoOfDays = varskucodeexist1.FirstOrDefault().NoOfDays,
                                MinExpDays = varskucodeexist1.FirstOrDefault().MinExpDays,
                                AllowDecimal = varskucodeexist1.FirstOrDefault().AllowDecimal,
                                FreeQTY= varskucodeexist1.FirstOrDefault().FreeQTY,
                                DiscPerc = varskucodeexist1.FirstOrDefault().DiscPerc,
                                DiscAmountPerPi = varskucodeexist1.FirstOrDefault().DiscAmountPerPi
                            };
                            // The rebuilt line replaces the old one and moves to the top. The
                            // count is unchanged, but ItemCount is set again from the list.
                            POScanData.RemoveAt(indexss);
                            POScanData.Insert(0, podetailModel);
                            var ttlQty = POScanData.Sum(a => a.RecQty);
                            TotalQTY = "T.QTY- " + ttlQty.ToString("0.00");
                            var ttlIncl = POScanData.Sum(a => a.CostPrice * a.RecQty);
                            TotalIncl = "Total- " + ttlIncl.ToString("0.00");
                            ItemCount = POScanData.Count();

                            {
                                var stream = GetStreamFromFile("avand.mp3");
                                var player = CrossSimpleAudioPlayer.Current;
                                player.Load(stream);
                                player.Play();
                            }
                        }

                    }
                }
                catch (Exception ex)
                {


                }
                finally
                {
                    // Whatever the outcome, the handler stops the spinner and sends false on
                    // "LordaliaGRNScan" with "TalriTra" as the sender. AssignScannedItemToList
                    // sends the same message after every scan.
                    RunSpinner = false;
                    MessagingCenter.Send<string, bool>("TalriTra", "LordaliaGRNScan", false);
                }
            });
        }
        /// <summary>
        /// Loads a sound embedded in the app assembly under the TalriTra.Helpers namespace.
        /// GetManifestResourceStream returns null when no resource has that name.
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            // The resource name is the namespace prefix plus the file name. For example,
            // "avand.mp3" becomes "TalriTra.Helpers.avand.mp3".
            var stream = assembly.GetManifestResourceStream($"TalriTra.Helpers." + filename);
            return stream;
        }
        /// <summary>
        /// Creates a new empty POScanData and looks for the given SKU in it. This constructor does
        /// not load the order or the invoices, does not create the commands, and does not subscribe
        /// to messages.
        /// </summary>
        public POScanViewModel(PODetailModel podetailModel)
        {
            POScanData = new ObservableCollection<PODetailModel>();
            var varskucodeexist = POScanData.Where(a => a.skucode.ToLower() == podetailModel.skucode.ToLower());
            if (varskucodeexist.Count() > 0)
            {
                var index = POScanData.IndexOf(varskucodeexist.FirstOrDefault());
                varskucodeexist.FirstOrDefault().RecQty = podetailModel.RecQty;
                POScanData[index] = varskucodeexist.FirstOrDefault();
            }
        }
        /// <summary>
        /// Loads the order lines for PONO into POScanDataSearch. It is async void and catches every
        /// exception without a message, so callers cannot await it or see its failures.
        /// </summary>
        public async void POScanLoad()
        {
            try
            {
                RunSpinner = true;
                ProcessText = "Checking Internet Available Or not";
                if (CrossConnectivity.Current.IsConnected)
                {
                    ProcessText = "Checking Mobile Data";
                    var conn = await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000);
                    if (conn)
                    {
                        RunSpinner = true;
                        HttpClient httpClient = new HttpClient();
                        httpClient.Timeout = TimeSpan.FromMinutes(20);
                        string varurl = string.Empty;
                        TenantAPIURLInfo varrTenantInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        // The order-lines URL carries the location code, POType=po and the order
                        // number taken from PONO.
                        varurl = varrTenantInfo.TenantAPIUrl + "/api/POAPI/Read_PODate?zumo-api-version=2.0.0&LocCode=" + varrTenantInfo.LocCode + "&POType=po&PONo=" + PONO;

                        HttpResponseMessage response = await httpClient.GetAsync(new Uri(varurl));
                        RunSpinner = true;
                        if (response.IsSuccessStatusCode)
                        {
                            // The body is decoded twice: once to a string, and then, unless that
                            // string is "[]", to the list of order lines. For example, a body of
                            // "\"[]\"" decodes to "[]" and shows "Invalid Data" instead of loading
                            // lines.
                            string data = response.Content.ReadAsStringAsync().Result;
                            if (data.Length > 0)
                            {
                                RunSpinner = true;
                                var pOResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(data);
                                if (pOResponse != "[]")
                                {
                                    ObservableCollection<PODetailModel> pODetailModel = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<PODetailModel>>(pOResponse);
                                    POScanDataSearch = pODetailModel;
                                    RunSpinner = false;
                                }
                                else
                                {
                                    await App.Current.MainPage.DisplayAlert("Info", "Invalid Data", "Return");
                                    RunSpinner = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // When the reachability check fails, an alert is shown and
                        // POScanDataSearch is left unassigned, so later scans cannot find any
                        // item.
                        await App.Current.MainPage.DisplayAlert("Network Error", "Bad internet connectivity", "OK");
                    }
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Network Error", "You don't have internet connection", "OK");
                    ProcessText = String.Empty;
                }

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Handles one scanned code. It finds the order line by SKU or EAN code, ignoring case,
        /// then takes one of three paths: a first scan adds a line, a repeat scan of a non-batch
        /// SKU adds one to its quantity, and a repeat scan of a batch SKU opens the receiving page
        /// for the remaining quantity. Quantities never pass the line's printQty through this
        /// method.
        /// </summary>
        public async void AssignScannedItemToList(string strScannedItem)
        {
            try
            {
                RunSpinner = true;
                // An order line with a null EanCode makes ToLower throw when its SKU does not
                // match first. The catch block then ends the scan without a message.
                var Skuexist = POScanDataSearch.Where(a => a.skucode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower());
                // A code that matches no order line is rejected with an alert and nothing is
                // added.
                if (!Skuexist.Any())
                {
                    RunSpinner = false;
                    await App.Current.MainPage.DisplayAlert("Info", "This item not available in this PO", "OK");

                }
                else
                {
                    List<PODetailModel> list = new List<PODetailModel>();
                    var varOrderedList = POScanData.ToList();
                    var varSkucodeexist = POScanDataSearch.Where(a => a.skucode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower());
                    // Finds the scanned lines for this SKU, comparing the SKU exactly. There can
                    // be several when the SKU is batch-tracked.
                    var varskucodeexistbatch = POScanData.Where(a => a.skucode == varSkucodeexist.FirstOrDefault().skucode);
                    if (varskucodeexistbatch.Count() > 0)
                    {
                        // A repeat scan prepares a line for the quantity still to receive: the
                        // ordered printQty minus the quantities already scanned for the SKU. For
                        // example, an order of 10 with batch lines of 4 and 3 gives RecQty =
                        // printQty = 3.
                        PODetailModel podetailModel = new PODetailModel()
                        {
                            skucode = Skuexist.FirstOrDefault().skucode,
                            skuLongName = Skuexist.FirstOrDefault().skuLongName,
                            RecQty = Skuexist.FirstOrDefault().printQty - varskucodeexistbatch.Sum(a => a.RecQty),
                            printQty = Skuexist.FirstOrDefault().printQty - varskucodeexistbatch.Sum(a => a.RecQty),
                            MRP = Skuexist.FirstOrDefault().MRP,
                            SalePrice = Skuexist.FirstOrDefault().SalePrice,
                            MBQ = Skuexist.FirstOrDefault().MBQ,
                            HSNCode = Skuexist.FirstOrDefault().HSNCode,
                            ACP = Skuexist.FirstOrDefault().ACP,
                            HGCode = Skuexist.FirstOrDefault().HGCode,
                            CGSTPer = Skuexist.FirstOrDefault().CGSTPer,
                            SGSTPer = Skuexist.FirstOrDefault().SGSTPer,
                            IGSTPer = Skuexist.FirstOrDefault().IGSTPer,
                            Tax = Skuexist.FirstOrDefault().Tax,
                            cessperc = Skuexist.FirstOrDefault().cessperc,
                            CostPrice = Skuexist.FirstOrDefault().CostPrice,
                            Expirydate = DateTime.Now.ToString("dd/MMM/yyy"),
                            BatchFlag = Skuexist.FirstOrDefault().BatchFlag,
                            BatchType = Skuexist.FirstOrDefault().BatchType,
                            MfgDate = Skuexist.FirstOrDefault().MfgDate == null ? DateTime.Now.ToString("dd/MMM/yyy") : Skuexist.FirstOrDefault().MfgDate,
                            EanCode = varSkucodeexist.FirstOrDefault().EanCode == null ? "" : varSkucodeexist.FirstOrDefault().EanCode,
                            NoOfDays = Skuexist.FirstOrDefault().NoOfDays,
                            MinExpDays = Skuexist.FirstOrDefault().MinExpDays,
                            AllowDecimal = Skuexist.FirstOrDefault().AllowDecimal,
                            DiscPerc= Skuexist.FirstOrDefault().DiscPerc,
                            DiscAmountPerPi = Skuexist.FirstOrDefault().DiscAmountPerPi
                        };
                        RunSpinner = false;
                        // The first scanned line's BatchFlag decides the path: batch-tracked or
                        // counted scan by scan.
                        if (varskucodeexistbatch.FirstOrDefault().BatchFlag == true)
                        {
                            // While the first batch line is still below its ordered quantity, the
                            // receiving page opens with the remaining-quantity line. The method
                            // returns before any sound plays, but the finally block still runs.
                            if (varskucodeexistbatch.FirstOrDefault().printQty > varskucodeexistbatch.FirstOrDefault().RecQty)
                            {

                                PODetailModel podetailModel1 = podetailModel;
                                await Application.Current.MainPage.Navigation.PushModalAsync(new TalriTra.Views.POReceiving.POReceivingPage(new ViewModels.POReceiving.POReceivingViewModel(podetailModel1)));
                                return;
                            }
                            else
                            {
                                var varSkudataexist = POScanDataSearch.Where(a => a.skucode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower());
                                var varDataexist = POScanData.Where(a => a.skucode == varSkudataexist.FirstOrDefault().skucode);
                                if (varDataexist.FirstOrDefault().printQty > varDataexist.FirstOrDefault().RecQty)
                                {

                                    if (varDataexist != null)
                                    {
                                        var index = POScanData.IndexOf(varDataexist.FirstOrDefault());
                                        varDataexist.FirstOrDefault().RecQty = varDataexist.FirstOrDefault().RecQty + 1;
                                        POScanData[index] = varDataexist.FirstOrDefault();
                                        RunSpinner = false;
                                        PODetailModel podetailModel2 = new PODetailModel()
                                        {
                                            skucode = varDataexist.FirstOrDefault().skucode,
                                            skuLongName = varDataexist.FirstOrDefault().skuLongName,
                                            RecQty = varDataexist.FirstOrDefault().RecQty,
                                            printQty = varDataexist.FirstOrDefault().printQty,
                                            MRP = varDataexist.FirstOrDefault().MRP,
                                            SalePrice = varDataexist.FirstOrDefault().SalePrice,
                                            MBQ = varDataexist.FirstOrDefault().MBQ,
                                            ACP = varDataexist.FirstOrDefault().ACP,
                                            HGCode = varDataexist.FirstOrDefault().HGCode,
                                            HSNCode = varDataexist.FirstOrDefault().HSNCode,
                                            CGSTPer = Skuexist.FirstOrDefault().CGSTPer,
                                            SGSTPer = Skuexist.FirstOrDefault().SGSTPer,
                                            IGSTPer = Skuexist.FirstOrDefault().IGSTPer,
                                            Tax = Skuexist.FirstOrDefault().Tax,
                                            cessperc = varDataexist.FirstOrDefault().cessperc,
                                            CostPrice = varDataexist.FirstOrDefault().CostPrice,
                                            Expirydate = DateTime.Now.ToString("dd/MMM/yyy"),
                                            MfgDate = DateTime.Now.ToString("dd/MMM/yyy"),
                                            BatchFlag = varDataexist.FirstOrDefault().BatchFlag,
                                            BatchType = varDataexist.FirstOrDefault().BatchType,
                                            EanCode = varSkudataexist.FirstOrDefault().EanCode == null ? "" : varSkudataexist.FirstOrDefault().EanCode,
                                            NoOfDays = varDataexist.FirstOrDefault().NoOfDays,
                                            MinExpDays = varDataexist.FirstOrDefault().MinExpDays,
                                            AllowDecimal = varDataexist.FirstOrDefault().AllowDecimal,
                                            FreeQTY = varDataexist.FirstOrDefault().FreeQTY,
                                            BatchNo = varDataexist.FirstOrDefault().BatchNo,
                                            DiscPerc = varDataexist.FirstOrDefault().DiscPerc,
                                            DiscAmountPerPi = varDataexist.FirstOrDefault().DiscAmountPerPi
                                        };
                                        POScanData.RemoveAt(index);
                                        POScanData.Insert(0, podetailModel2);
                                        var ttlQty = POScanData.Sum(a => a.RecQty);
                                        TotalQTY = "T.QTY- " + ttlQty.ToString("0.00");
                                        var ttlIncl = POScanData.Sum(a => a.CostPrice * a.RecQty);
                                        TotalIncl = "Total- " + ttlIncl.ToString("0.00");
                                        ItemCount = POScanData.Count();
                                    }
                                    var stream = GetStreamFromFile("avand.mp3");
                                    var player = CrossSimpleAudioPlayer.Current;
                                    player.Load(stream);
                                    player.Play();
                                }
                                else
                                {
                                    // Reached when the first scanned line for the SKU already has
                                    // RecQty equal to or above its printQty, so nothing is added.
                                    await App.Current.MainPage.DisplayAlert("Alert", "Quantity More than Actual Quantity", "OK");
                                }
                            }

                        }
                        else
                        {

                            // The non-batch path counts one unit per scan on the existing line for
                            // the SKU.
                            var varskuDataCodeexist = POScanDataSearch.Where(a => a.skucode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower());
                            var varDataexist = POScanData.Where(a => a.skucode == varskuDataCodeexist.FirstOrDefault().skucode);
                            // The quantity is raised only while it is below the ordered printQty.
                            // For example, with printQty 5 and RecQty 3 the line becomes 4 and
                            // moves to the top. At 5, the next scan shows the over-quantity alert.
                            if (varDataexist.FirstOrDefault().printQty > varDataexist.FirstOrDefault().RecQty)
                            {
                                if (varDataexist != null)
                                {
                                    var index = POScanData.IndexOf(varDataexist.FirstOrDefault());
                                    varDataexist.FirstOrDefault().RecQty = varDataexist.FirstOrDefault().RecQty + 1;
                                    POScanData[index] = varDataexist.FirstOrDefault();
                                    RunSpinner = false;
                                    // The replacement line keeps the stored line's values and
                                    // batch number, takes the tax rates from the order line, and
                                    // resets the expiry and manufacture dates to today.
                                    PODetailModel podetailModel2 = new PODetailModel()
                                    {
                                        skucode = varDataexist.FirstOrDefault().skucode,
                                        skuLongName = varDataexist.FirstOrDefault().skuLongName,
                                        RecQty = varDataexist.FirstOrDefault().RecQty,
                                        printQty = varDataexist.FirstOrDefault().printQty,
                                        MRP = varDataexist.FirstOrDefault().MRP,
                                        SalePrice = varDataexist.FirstOrDefault().SalePrice,
                                        MBQ = varDataexist.FirstOrDefault().MBQ,
                                        ACP = varDataexist.FirstOrDefault().ACP,
                                        HGCode = varDataexist.FirstOrDefault().HGCode,
                                        HSNCode = varDataexist.FirstOrDefault().HSNCode,
                                        CGSTPer = Skuexist.FirstOrDefault().CGSTPer,
                                        SGSTPer = Skuexist.FirstOrDefault().SGSTPer,
                                        IGSTPer = Skuexist.FirstOrDefault().IGSTPer,
                                        Tax = Skuexist.FirstOrDefault().Tax,
                                        cessperc = varDataexist.FirstOrDefault().cessperc,
                                        CostPrice = varDataexist.FirstOrDefault().CostPrice,
                                        Expirydate = DateTime.Now.ToString("dd/MMM/yyy"),
                                        MfgDate = DateTime.Now.ToString("dd/MMM/yyy"),
                                        BatchFlag = varDataexist.FirstOrDefault().BatchFlag,
                                        BatchType = varDataexist.FirstOrDefault().BatchType,
                                        EanCode = varskuDataCodeexist.FirstOrDefault().EanCode == null ? "" : varskuDataCodeexist.FirstOrDefault().EanCode,
                                        NoOfDays = varDataexist.FirstOrDefault().NoOfDays,
                                        MinExpDays = varDataexist.FirstOrDefault().MinExpDays,
                                        AllowDecimal = varDataexist.FirstOrDefault().AllowDecimal,
                                        FreeQTY = varDataexist.FirstOrDefault().FreeQTY,
                                        BatchNo = varDataexist.FirstOrDefault().BatchNo,
                                        DiscPerc= varDataexist.FirstOrDefault().DiscPerc,
                                        DiscAmountPerPi=varDataexist.FirstOrDefault().DiscAmountPerPi
                                    };
                                    POScanData.RemoveAt(index);
                                    POScanData.Insert(0, podetailModel2);
                                    var ttlQty = POScanData.Sum(a => a.RecQty);
                                    TotalQTY = "T.QTY- " + ttlQty.ToString("0.00");
                                    var ttlIncl = POScanData.Sum(a => a.CostPrice * a.RecQty);
                                    TotalIncl = "Total- " + ttlIncl.ToString("0.00");
                                    ItemCount = POScanData.Count();
                                }
                                // The confirmation sound plays after a successful increment. The
                                // over-quantity path below shows an alert instead.
                                var stream = GetStreamFromFile("avand.mp3");
                                var player = CrossSimpleAudioPlayer.Current;
                                player.Load(stream);
                                player.Play();
                            }
                            else
                            {
                                await App.Current.MainPage.DisplayAlert("Alert", "Quantity More than Actual Quantity", "OK");
                            }
                        }
                   
                    }
                    else
                    {

                        // The first scan of a SKU starts at quantity 1, taking prices, tax
                        // rates and discounts from the order line and using today's date for the expiry and
                        // manufacture dates.
                        PODetailModel podetailModel = new PODetailModel()
                        {
                            skucode = Skuexist.FirstOrDefault().skucode,
                            skuLongName = Skuexist.FirstOrDefault().skuLongName,
                            RecQty = 1,
                            printQty = Skuexist.FirstOrDefault().printQty,
                            MRP = Skuexist.FirstOrDefault().MRP,
                            SalePrice = Skuexist.FirstOrDefault().SalePrice,
                            MBQ = Skuexist.FirstOrDefault().MBQ,
                            ACP = Skuexist.FirstOrDefault().ACP,
                            HGCode = Skuexist.FirstOrDefault().HGCode,
                            HSNCode = Skuexist.FirstOrDefault().HSNCode,
                            CGSTPer = Skuexist.FirstOrDefault().CGSTPer,
                            SGSTPer = Skuexist.FirstOrDefault().SGSTPer,
                            IGSTPer = Skuexist.FirstOrDefault().IGSTPer,
                            Tax = Skuexist.FirstOrDefault().Tax,
                            cessperc = Skuexist.FirstOrDefault().cessperc,
                            CostPrice = Skuexist.FirstOrDefault().CostPrice,
                            Expirydate = DateTime.Now.ToString("dd/MMM/yyy"),
                            MfgDate = DateTime.Now.ToString("dd/MMM/yyy"),
                            BatchFlag = Skuexist.FirstOrDefault().BatchFlag,
                            BatchType = Skuexist.FirstOrDefault().BatchType,
                            EanCode = Skuexist.FirstOrDefault().EanCode == null ? "" : Skuexist.FirstOrDefault().EanCode,
                            NoOfDays = Skuexist.FirstOrDefault().NoOfDays,
                            MinExpDays = Skuexist.FirstOrDefault().MinExpDays,
                            AllowDecimal = Skuexist.FirstOrDefault().AllowDecimal,
                            DiscPerc = Skuexist.FirstOrDefault().DiscPerc,
                            DiscAmountPerPi = Skuexist.FirstOrDefault().DiscAmountPerPi
                        };

                        // A line whose cost is above its sale price is refused and not added. For
                        // example, a cost of 120 against a sale price of 100 is refused, while
                        // equal prices pass.
                        if (podetailModel.CostPrice > podetailModel.SalePrice)
                        {
                            await App.Current.MainPage.DisplayAlert("Alert", "SalesPrice Should Not Less Than Inclusive CP", "OK");
                            return;
                        }
                        POScanData.Insert(0, podetailModel);
                        var ttlQty = POScanData.Sum(a => a.RecQty);
                        TotalQTY = "T.QTY- " + ttlQty.ToString("0.00");
                        var ttlIncl = POScanData.Sum(a => a.CostPrice * a.RecQty);
                        TotalIncl = "Total- " + ttlIncl.ToString("0.00");
                        ItemCount = POScanData.Count();
                        RunSpinner = false;
                        var stream = GetStreamFromFile("avand.mp3");
                        var player = CrossSimpleAudioPlayer.Current;
                        player.Load(stream);
                        player.Play();

                        // For a batch-tracked item, the receiving page opens after the line is
                        // added and the sound plays, so the user can enter batch details for that
                        // new line.
                        if (POScanData.Where(a => a.skucode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower()).FirstOrDefault().BatchFlag)
                        {
                            await Application.Current.MainPage.Navigation.PushModalAsync(new TalriTra.Views.POReceiving.POReceivingPage(new ViewModels.POReceiving.POReceivingViewModel(podetailModel)));
                        }
                     
                    }

                }

            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Runs after every scan, including rejected codes and swallowed exceptions. It
                // stops the spinner and sends false on "LordaliaGRNScan".
                RunSpinner = false;
                MessagingCenter.Send<string, bool>("TalriTra", "LordaliaGRNScan", false);
            }
        }
        /// <summary>
        /// Loads the vendor's recorded invoices into InvoiceDataCheck for PostCommand's duplicate
        /// check. Unlike POScanLoad, it does not touch RunSpinner or ProcessText, and it catches
        /// every exception without a message.
        /// </summary>
        public async void Invoice(string VendorCode)
        {
            try
            {

                if (CrossConnectivity.Current.IsConnected)
                {
                    var conn = await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000);
                    if (conn)
                    {
                        HttpClient httpClient = new HttpClient();
                        httpClient.Timeout = TimeSpan.FromMinutes(20);
                        string varurl = string.Empty;
                        TenantAPIURLInfo varrTenantInfo = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        // Asks the LPO invoice endpoint for ReadType=checkinvoice for this
                        // location and vendor. The other query values are passed as literal
                        // placeholders.
                        varurl = varrTenantInfo.TenantAPIUrl +"/api/LPO/InvoiceDataGet?zumo-api-version=2.0.0&LocCode="+ varrTenantInfo .LocCode+ "&ReadType=checkinvoice&Parameter=null&VendorCode=" + VendorCode + "&strempty=NULL&InvoiceEmpty=null";

                        HttpResponseMessage response = await httpClient.GetAsync(new Uri(varurl));
                        if (response.IsSuccessStatusCode)
                        {
                            string data = response.Content.ReadAsStringAsync().Result;
                            if (data.Length > 0)
                            {
                                // The body is decoded twice, like in POScanLoad. A "[]" result
                                // leaves InvoiceDataCheck as the empty collection the constructor
                                // set.
                                var lPOResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(data);
                                if (lPOResponse != "[]")
                                {
                                    ObservableCollection<InvoiceCheckModel> lPODataCheckModel = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<InvoiceCheckModel>>(lPOResponse);
                                    InvoiceDataCheck = lPODataCheckModel;


                                }
                            }
                        }
                    }
                    else
                    {
                        // When the reachability check fails, PopupAlertMethod is called and the
                        // method returns, leaving InvoiceDataCheck empty so no invoice number will
                        // be refused.
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        
                            return;
                    }
                }
                else
                {
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                }

                
            }
            catch (Exception eEX)
            { }
        }

    }
}
