/*
 * Runs a purchase scan screen: each scanned code arrives through ScanedText and goes to
 * AssignScannedItemToList. That method either raises the quantity of a row already in LPOScanData
 * or looks the code up on the tenant API, then inserts the row at the top. Edited lines from
 * detail pages ("LocalPurchase"/"LPODataTransfer") and picks from an advanced search
 * ("LPO"/"AdvanceSearchSKU") come in through MessagingCenter and change the same list. After each
 * change the totals are summed again into the TotalQTY and TotalIncl strings. PostCommand checks
 * the invoice number (against what Invoice loaded), the vendor and the list, then posts every row
 * as JSON; with no connection it offers LocalDBSave to store the rows in SQLite. A vendor must be
 * chosen before scanning, and Weight with FromBarcodeWight carries a weight split off a barcode
 * only for the length of one scan.
 */
using Plugin.Connectivity;
using Plugin.SimpleAudioPlayer;
using Syncfusion.DataSource.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using TalriTra.DB;
using TalriTra.Models.LPOModel;
using TalriTra.Pages;
using TalriTra.SqliteModel;
using TalriTra.Views.LPOModule;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TalriTra.ViewModels.LPOModule
{
    /// <summary>
    /// Holds the scanned purchase lines, their totals and the screen's commands. Every list change
    /// happens in the constructor's message handlers or in AssignScannedItemToList, and each of
    /// them moves the touched row to index 0.
    /// </summary>
    public class LPOScanViewModel : ViewModelBase
    {
        private string scanedText;
        /// <summary>
        /// A null value is ignored. Any other value starts a lookup before it is stored, even if it
        /// equals the current text, so the same code scanned twice counts twice.
        /// AssignScannedItemToList is async void, so the setter returns before the lookup finishes.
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
                    OnPropertyChanged(nameof(ScanedText));
                }
            }
        }

        private bool _kb;
        /// <summary>
        /// The only write shown is false, after a looked-up item has been inserted or updated.
        /// </summary>
        public bool KB
        {
            get { return _kb; }
            set
            {
                _kb = value;
                OnPropertyChanged(nameof(KB));
            }
        }

        private bool _runSpinner;

        /// <summary>
        /// Set true while the network lookup runs; the finally blocks of AssignScannedItemToList
        /// and PostCommand always set it back to false.
        /// </summary>
        public bool RunSpinner
        {
            get { return _runSpinner; }
            set
            {
                _runSpinner = value;
                OnPropertyChanged(nameof(RunSpinner));
            }
        }

        private string _weight;

        /// <summary>
        /// Holds the digits cut from the end of a weight barcode, as text. It is converted with
        /// Convert.ToDecimal, so text that is not a number throws and ends the scan through the
        /// catch. It is cleared when the scan ends.
        /// </summary>
        public string Weight
        {
            get { return _weight; }
            set
            {
                _weight = value;
                OnPropertyChanged(nameof(Weight));
            }

        }

        private bool _fromBarcodeWight;

        /// <summary>
        /// True only from the moment the barcode is split until the scan ends. The quantity comes
        /// from Weight only when this is true and Weight is not empty; otherwise a new row gets
        /// quantity 1.
        /// </summary>
        public bool FromBarcodeWight
        {
            get
            {
                return _fromBarcodeWight;
            }

            set
            {
                _fromBarcodeWight = value;
                OnPropertyChanged(nameof(FromBarcodeWight));
            }
        }

        private string _Vendor;

        /// <summary>
        /// AssignScannedItemToList refuses to scan while this is null, and PostCommand rejects null
        /// or empty. The value is sent as VendorCode in the lookup URL and as Vendor in the post
        /// body.
        /// </summary>
        public string Vendor
        {
            get { return _Vendor; }
            set
            {
                _Vendor = value;
                OnPropertyChanged(nameof(Vendor));
            }
        }

        private bool _VendorButtonEnable;

        /// <summary>
        /// Starts true and is set false once a lookup leaves the list non-empty, which keeps the
        /// vendor fixed for the scanned rows; no code shown sets it back to true.
        /// </summary>
        public bool VendorButtonEnable
        {
            get { return _VendorButtonEnable; }
            set
            {
                _VendorButtonEnable = value;
                OnPropertyChanged(nameof(VendorButtonEnable));
            }
        }

        private ObservableCollection<LPOSkucodelist> _LPOScanData;

        /// <summary>
        /// A null value is ignored, so after the constructor this reference is never null, and
        /// every handler can call Count or Where on it without a check.
        /// </summary>
        public ObservableCollection<LPOSkucodelist>  LPOScanData
        {
            get { return _LPOScanData; }
            set
            {
                if(value!=null)
                {
                    _LPOScanData = value;
                    OnPropertyChanged(nameof(LPOScanData));
                }
                
            }
        }

        private int _ItemCount;

        /// <summary>
        /// Raises a change only when the value differs. It is updated after a new row is inserted;
        /// moving or incrementing an existing row leaves the count as it was.
        /// </summary>
        public int ItemCount
        {
            get { return _ItemCount; }
            set
            {
                if (_ItemCount != value)
                {
                    _ItemCount = value;
                    OnPropertyChanged(nameof(ItemCount));
                }
            }
        }

        private bool isPostButtonEnableDisable;

        /// <summary>
        /// Cleared at the start of PostCommand and BackCommand, and set back to true in
        /// PostCommand's finally block, on every exit.
        /// </summary>
        public bool IsPostButtonEnableDisable
        {
            get { return isPostButtonEnableDisable; }
            set
            {
                isPostButtonEnableDisable = value;
                OnPropertyChanged(nameof(IsPostButtonEnableDisable));
            }
        }

        private ObservableCollection<LPOSqlModelLocal> _LPOLocalData;

        /// <summary>
        /// Used only by LocalDBSave, which clears it and fills it again from LPOScanData before
        /// each SQLite insert.
        /// </summary>
        public ObservableCollection<LPOSqlModelLocal> LPOLocalData
        {
            get { return _LPOLocalData; }
            set
            {
                if (value != null)
                {
                    _LPOLocalData = value;
                    OnPropertyChanged(nameof(LPOLocalData));
                }
            }
        }

        private string _InvoiceNo;

        /// <summary>
        /// Compared case-insensitively with each SalesInvNo in InvoiceDataCheck before posting, so
        /// "inv1" and "INV1" count as the same invoice.
        /// </summary>
        public string InvoiceNo
        {
            get { return _InvoiceNo; }
            set
            {
                _InvoiceNo = value;
                OnPropertyChanged(nameof(InvoiceNo));
            }
        }

		
		private string _TotalQTY;

        /// <summary>
        /// Holds "T.QTY- " plus the sum of QTY with two decimals; for example quantities 2 and 0.5
        /// give "T.QTY- 2.50".
        /// </summary>
        public string TotalQTY
        {
            get { return _TotalQTY; }
            set
            {
                _TotalQTY = value;
                OnPropertyChanged(nameof(TotalQTY));
            }
        }

        private string _TotalIncl;

        /// <summary>
        /// Holds "Total- " plus the sum of CostPrice times QTY; for example 2 × 10.00 plus 0.5 ×
        /// 40.00 gives "Total- 40.00". Free quantity and discounts are not part of this sum.
        /// </summary>
        public string TotalIncl
        {
            get { return _TotalIncl; }
            set
            {
                _TotalIncl = value;
                OnPropertyChanged(nameof(TotalIncl));
            }
        }

        /// <summary>
        /// All four commands are created in the constructor; until then they are null.
        /// </summary>
        public Command BackCommand { get; set; }

        public Command PostCommand { get; set; }

        public Command VendorLoadCommand { get; set; }

        public Command DetailsCommand { get; set; }

        /// <summary>
        /// Invoices already recorded for a vendor, loaded by Invoice. It starts empty, so the
        /// duplicate check in PostCommand finds nothing until Invoice has filled it.
        /// </summary>
        private ObservableCollection<InvoiceCheckModel> _InvoiceDataCheck;

        /// <summary>
        /// One shared helper for every alert, and the source of the confirm models passed to
        /// Popup_View in BackCommand and LocalDBSave.
        /// </summary>
        private Popup_ViewModel pv = new Popup_ViewModel();

        /// <summary>
        /// Replaced as a whole by Invoice when the server returns a non-empty list.
        /// </summary>
        public ObservableCollection<InvoiceCheckModel> InvoiceDataCheck
        {
            get { return _InvoiceDataCheck; }
            set
            {
                _InvoiceDataCheck = value;
                OnPropertyChanged("LPODataCheck");
            }
        }

        /// <summary>
        /// Sets the starting state, builds the commands and subscribes to both MessagingCenter
        /// messages. The subscriptions are made once per instance.
        /// </summary>
        public LPOScanViewModel()
        {
            IsPostButtonEnableDisable = true;
            VendorButtonEnable = true;
            LPOScanData = new ObservableCollection<LPOSkucodelist>();
            LPOLocalData = new ObservableCollection<LPOSqlModelLocal>();
            InvoiceDataCheck = new ObservableCollection<InvoiceCheckModel>();
            // The starting texts follow the same format as the totals computed later, so the
            // labels show zero before the first scan.
            TotalQTY = "T.QTY- 0.00";
            ItemCount = 0;
            TotalIncl = "Total-0.00";
            // If the list has rows, the user must confirm before the modal page closes and the
            // rows are discarded. The post button is off while the popup is open and is turned on
            // again whatever the answer.
            BackCommand = new Command(async () =>
            {
                IsPostButtonEnableDisable = false;
                if (LPOScanData.Count() > 0)
                {
                    Popup_View popupView = new Popup_View(pv.ClearMethod("Info", "This will clear your Local Purchase Items,Are you sure?", "Ok", "Return"));
                    // Show is awaited for a bool: true means the first button ("Ok") and closes
                    // the page; false keeps the page and the rows.
                    var result = await popupView.Show();
                    IsPostButtonEnableDisable = true;
                    if (result)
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

            // Takes a full line sent back under "LPODataTransfer" and writes it into the list, so
            // the line's quantity and other values come from the message. Every exception is
            // swallowed, and the finally block always sends "LPOSCanText" false.
            MessagingCenter.Subscribe<string, LPOSkucodelist>("LocalPurchase", "LPODataTransfer", (sender, arg) =>
            {
                try
                {
                    // Where is deferred, so every later Count or FirstOrDefault on batchLines
                    // searches the current list again. The match needs both SkuCode and Expirydate
                    // to be equal ignoring case, so the same SKU with another expiry date is a
                    // separate row.
                    var batchLines = LPOScanData.Where(a => a.SkuCode.ToLower() == arg.SkuCode.ToLower() && a.Expirydate.ToLower() == arg.Expirydate.ToLower());
                    // Batch items keep one row for each SKU and expiry date; items without a batch
                    // use the SKU alone.
                    if (arg.BatchFlag)
                    {
                        if (batchLines.Count() > 0)
                        {
                            // The message's QTY replaces the old quantity; nothing is added. For
                            // example a row with 5 and a message with 3 leaves 3.
                            var existingindex = LPOScanData.IndexOf(batchLines.FirstOrDefault());
                            batchLines.FirstOrDefault().QTY = arg.QTY;
                            LPOScanData[existingindex] = batchLines.FirstOrDefault();
                            // The new row is built only from the message, so prices, tax and
                            // discount all come from the detail page, not from the old row.
                            LPOSkucodelist lPOSkucodelist1 = new LPOSkucodelist();

                            lPOSkucodelist1.SkuCode = arg.SkuCode;
                            lPOSkucodelist1.LocCode = arg.LocCode;
                            lPOSkucodelist1.AllowDecimal = arg.AllowDecimal;
                            lPOSkucodelist1.SkuLongName = arg.SkuLongName;
                            lPOSkucodelist1.CGSTPerc = arg.CGSTPerc;
                            lPOSkucodelist1.SGSTPerc = arg.SGSTPerc;
                            lPOSkucodelist1.CessPerc = arg.CessPerc;
                            lPOSkucodelist1.IGSTPerc = arg.IGSTPerc;
                            lPOSkucodelist1.ACP = arg.ACP;
                            lPOSkucodelist1.CostPrice = arg.CostPrice;
                            lPOSkucodelist1.MRP = arg.MRP;
                            lPOSkucodelist1.SalePrice = arg.SalePrice;
                            lPOSkucodelist1.TaxCode = arg.TaxCode;
                            lPOSkucodelist1.EanCode = arg.EanCode;
                            lPOSkucodelist1.HSNCode = arg.HSNCode;
                            lPOSkucodelist1.TaxPerc = arg.TaxPerc;
                            lPOSkucodelist1.BatchFlag = arg.BatchFlag;
                            lPOSkucodelist1.QTY = arg.QTY;
                            lPOSkucodelist1.FreeQTY = arg.FreeQTY;
                            lPOSkucodelist1.DiscPerc = arg.DiscPerc;
                            lPOSkucodelist1.DiscPerPC = arg.DiscPerPC;
                            lPOSkucodelist1.BatchNo = arg.BatchNo;
                            lPOSkucodelist1.Expirydate = arg.Expirydate;
                            lPOSkucodelist1.Type = arg.Type;
                            lPOSkucodelist1.NoOfDays = arg.NoOfDays;
                            lPOSkucodelist1.Threshold = arg.Threshold;
                            lPOSkucodelist1.ManfactureDate = arg.ManfactureDate;
                            lPOSkucodelist1.MinimumExpiryDays = arg.MinimumExpiryDays;

                            // Removing at the old index and inserting at 0 moves the edited row to
                            // the top; the row count stays the same, so ItemCount is not updated
                            // here.
                            LPOScanData.RemoveAt(existingindex);
                            LPOScanData.Insert(0, lPOSkucodelist1);
                            // Both totals are summed again over all rows after each change, so
                            // they always match the list.
                            var totalQty = LPOScanData.Sum(a => a.QTY);
                            TotalQTY = "T.QTY- " + totalQty.ToString("0.00");
                            var totalCost = LPOScanData.Sum(a => a.CostPrice * a.QTY);
                            TotalIncl = "Total- " + totalCost.ToString("0.00");

                            // Loads and plays the embedded sound on the shared player to confirm
                            // the update.
                            var stream = GetStreamFromFile("avand.mp3");
                            var player = CrossSimpleAudioPlayer.Current;
                            player.Load(stream);
                            player.Play();
                            MessagingCenter.Send<string, bool>("TalriTra", "LPOSCanText", false);
                        }
                        else
                        {
                            // No row has this SKU and expiry date yet, so a new row is built from
                            // the message and inserted at the top, and ItemCount goes up by one.
                            LPOSkucodelist lPOSkucodelist = new LPOSkucodelist();

                            lPOSkucodelist.SkuCode = arg.SkuCode;
                            lPOSkucodelist.LocCode = arg.LocCode;
                            lPOSkucodelist.AllowDecimal = arg.AllowDecimal;
                            lPOSkucodelist.SkuLongName = arg.SkuLongName;
                            lPOSkucodelist.CGSTPerc = arg.CGSTPerc;
                            lPOSkucodelist.SGSTPerc = arg.SGSTPerc;
                            lPOSkucodelist.CessPerc = arg.CessPerc;
                            lPOSkucodelist.IGSTPerc = arg.IGSTPerc;
                            lPOSkucodelist.ACP = arg.ACP;
                            lPOSkucodelist.CostPrice = arg.CostPrice;
                            lPOSkucodelist.MRP = arg.MRP;
                            lPOSkucodelist.SalePrice = arg.SalePrice;
                            lPOSkucodelist.TaxCode = arg.TaxCode;
                            lPOSkucodelist.EanCode = arg.EanCode;
                            lPOSkucodelist.HSNCode = arg.HSNCode;
                            lPOSkucodelist.TaxPerc = arg.TaxPerc;
                            lPOSkucodelist.BatchFlag = arg.BatchFlag;
                            lPOSkucodelist.QTY = arg.QTY;
                            lPOSkucodelist.FreeQTY = arg.FreeQTY;
                            lPOSkucodelist.DiscPerc = arg.DiscPerc;
                            lPOSkucodelist.DiscPerPC = arg.DiscPerPC;
                            lPOSkucodelist.BatchNo = arg.BatchNo;
                            lPOSkucodelist.Expirydate = arg.Expirydate;
                            lPOSkucodelist.Type = arg.Type;
                            lPOSkucodelist.NoOfDays = arg.NoOfDays;
                            lPOSkucodelist.Threshold = arg.Threshold;
                            lPOSkucodelist.ManfactureDate = arg.ManfactureDate;
                            lPOSkucodelist.MinimumExpiryDays = arg.MinimumExpiryDays;

                            LPOScanData.Insert(0, lPOSkucodelist);
                            var totalQty = LPOScanData.Sum(a => a.QTY);
                            TotalQTY = "T.QTY- " + totalQty.ToString("0.00");
                            var totalCost = LPOScanData.Sum(a => a.CostPrice * a.QTY);
                            TotalIncl = "Total- " + totalCost.ToString("0.00");

                            var stream = GetStreamFromFile("avand.mp3");
                            var player = CrossSimpleAudioPlayer.Current;
                            player.Load(stream);
                            player.Play();
                            ItemCount = LPOScanData.Count;
                            MessagingCenter.Send<string, bool>("TalriTra", "LPOSCanText", false);
                        }
                    }
                    else
                    {
                        // Items without a batch are matched by SkuCode alone. Where never returns
                        // null, so the branch below always runs. When no row matches, the access
                        // on the empty result throws, the catch ignores it, and the list stays
                        // unchanged.
                        var skuLines = LPOScanData.Where(a => a.SkuCode.ToLower() == arg.SkuCode.ToLower().ToString());
                        if (skuLines != null)
                        {
                            // Same steps as the batch case: the quantity is replaced, then a fresh
                            // copy built from the message takes the top position.
                            var existingindex = LPOScanData.IndexOf(skuLines.FirstOrDefault());
                            skuLines.FirstOrDefault().QTY = arg.QTY;
                            LPOScanData[existingindex] = skuLines.FirstOrDefault();

                            LPOSkucodelist lPOSkucodelist1 = new LPOSkucodelist();

                            lPOSkucodelist1.SkuCode = arg.SkuCode;
                            lPOSkucodelist1.LocCode = arg.LocCode;
                            lPOSkucodelist1.AllowDecimal = arg.AllowDecimal;
                            lPOSkucodelist1.SkuLongName = arg.SkuLongName;
                            lPOSkucodelist1.CGSTPerc = arg.CGSTPerc;
                            lPOSkucodelist1.SGSTPerc = arg.SGSTPerc;
                            lPOSkucodelist1.CessPerc = arg.CessPerc;
                            lPOSkucodelist1.IGSTPerc = arg.IGSTPerc;
                            lPOSkucodelist1.ACP = arg.ACP;
                            lPOSkucodelist1.CostPrice = arg.CostPrice;
                            lPOSkucodelist1.MRP = arg.MRP;
                            lPOSkucodelist1.SalePrice = arg.SalePrice;
                            lPOSkucodelist1.TaxCode = arg.TaxCode;
                            lPOSkucodelist1.EanCode = arg.EanCode;
                            lPOSkucodelist1.HSNCode = arg.HSNCode;
                            lPOSkucodelist1.TaxPerc = arg.TaxPerc;
                            lPOSkucodelist1.BatchFlag = arg.BatchFlag;
                            lPOSkucodelist1.QTY = arg.QTY;
                            lPOSkucodelist1.FreeQTY = arg.FreeQTY;
                            lPOSkucodelist1.DiscPerc = arg.DiscPerc;
                            lPOSkucodelist1.DiscPerPC = arg.DiscPerPC;
                            lPOSkucodelist1.BatchNo = arg.BatchNo;
                            lPOSkucodelist1.Expirydate = arg.Expirydate;
                            lPOSkucodelist1.Type = arg.Type;
                            lPOSkucodelist1.NoOfDays = arg.NoOfDays;
                            lPOSkucodelist1.Threshold = arg.Threshold;
                            lPOSkucodelist1.ManfactureDate = arg.ManfactureDate;
                            lPOSkucodelist1.MinimumExpiryDays = arg.MinimumExpiryDays;

                            LPOScanData.RemoveAt(existingindex);
                            LPOScanData.Insert(0, lPOSkucodelist1);
                            var totalQty = LPOScanData.Sum(a => a.QTY);
                            TotalQTY = "T.QTY- " + totalQty.ToString("0.00");
                            var totalCost = LPOScanData.Sum(a => a.CostPrice * a.QTY);
                            TotalIncl = "Total- " + totalCost.ToString("0.00");

                            var stream = GetStreamFromFile("avand.mp3");
                            var player = CrossSimpleAudioPlayer.Current;
                            player.Load(stream);
                            player.Play();
                            MessagingCenter.Send<string, bool>("TalriTra", "LPOSCanText", false);
                        }
                    }

                }
                catch (Exception ex)
                {
                }
                finally
                {
                    // Runs on every exit, so the "LPOSCanText" false message is sent even after an
                    // exception or an unchanged list.
                    MessagingCenter.Send<string, bool>("TalriTra", "LPOSCanText", false);
                }
            });

            // From an advanced search pick only SkuCode is used; it runs through
            // AssignScannedItemToList like a typed code, including the vendor check and the
            // lookup.
            MessagingCenter.Subscribe<string, LPOSkucodelist>("LPO", "AdvanceSearchSKU", (sender, arg) =>
            {
                try
                {
                    var vd = arg.SkuCode;
                    AssignScannedItemToList(vd);
                }
                catch (Exception ex)
                {
                }
            });

            // Opens the vendor popup with a new view model each time; this class has no code that
            // reads a vendor back from it.
            VendorLoadCommand=new Command(async() =>
            {
                await PopupNavigation.Instance.PushAsync(new Views.LPOModule.LPOVendorPopPage(new LPOVendorViewModel()), true);
            });

            // Opens the price details popup with the current rows, converted with
            // ToObservableCollection; an error while opening it is ignored.
            DetailsCommand=new Command(async()=>
            {
                try
                {
                    await PopupNavigation.Instance.PushAsync(new LPOButtonDetailsPopPage(new LPOButtonPriceViewModel(LPOScanData.ToObservableCollection())), true);
                }
                catch (Exception ex)
                {
                }
            });

            // Checks run in order: invoice number, duplicate invoice, at least one row, vendor. A
            // failed check shows an alert and returns, and the finally block turns the button back
            // on and hides the spinner.
            PostCommand = new Command(async () =>
            {
                try
                {
                    IsPostButtonEnableDisable = false;
                    RunSpinner = true;
                    if (string.IsNullOrEmpty(InvoiceNo))
                    {
                        pv.PopupAlertMethod("Info", "Invoice Number Required", "Return");
                        return;
                    }
                    // Each SalesInvNo is lowercased, and the invoice number was checked for null
                    // just above. The check only works as well as the last Invoice call for this
                    // vendor.
                    if (InvoiceDataCheck.Where(a => a.SalesInvNo.ToLower() == InvoiceNo.ToLower()).Count() > 0)
                    {
                        pv.PopupAlertMethod("Info", "Invoice Number Already Exist in Vendor", "Return");
                        return;
                    }
                    if (LPOScanData.Count == 0)
                    {
                        pv.PopupAlertMethod("Info", "Data not available,Please scan atleast one item", "OK");
                        IsPostButtonEnableDisable = true;
                        RunSpinner = false;
                        return;
                    }
                    if (string.IsNullOrEmpty(Vendor))
                    {
                        pv.PopupAlertMethod("Info", "Please select Vendor Name", "Return");
                        RunSpinner = false;
                        IsPostButtonEnableDisable = true;
                        return;
                    }

                    if (LPOScanData.Count > 0)
                    {
                        IsPostButtonEnableDisable = false;
                        // With no connection the rows can be saved locally instead. When connected
                        // but the reachability probe fails, no branch runs and only the finally
                        // block resets the button and spinner.
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            IsPostButtonEnableDisable = false;
                            // Tries a public host on port 80 with a 5000 ms timeout before it
                            // sends anything.
                            if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                            {
                                IsPostButtonEnableDisable = false;
                                var uri = "";
                                HttpContent contentPost = null;
                                try
                                {
                                    IsPostButtonEnableDisable = false;
                                    // Tenant settings supply the location code, the API base URL
                                    // and the tenant URL. UserId is read from a static on the same
                                    // database class.
                                    TenantAPIURLInfo tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                                    // The body carries the location, user, vendor and invoice
                                    // number, and the whole scan list as JsonData, so every row
                                    // goes to the server in one request.
                                    LPOModelPost loan = new LPOModelPost()
                                    {
                                        LocCode = tenant.LocCode,
                                        UserId = LordaliaLocalDB.UserId,
                                        Vendor=Vendor,
                                        InvoiceNo=InvoiceNo,
                                        JsonData = LPOScanData
                                    };
                                    contentPost = new StringContent(JsonConvert.SerializeObject(loan), System.Text.Encoding.UTF8, "application/json");
                                    // TenantURL is added to the query string unencoded, as it is
                                    // stored.
                                    uri = LordaliaLocalDB.Instance.GetTenantAPIURLInfo().TenantAPIUrl + "/api/LPO/LPOPostData?zumo-api-version=2.0.0" + "&TenantUrl=" + tenant.TenantURL;

                                    // A new client with a 20-minute timeout is made for each post.
                                    // A status that is not a success shows nothing; the finally
                                    // block only resets the UI.
                                    var httpClient = new HttpClient() { Timeout = TimeSpan.FromMinutes(20) };
                                        var response = await httpClient.PostAsync(new Uri(uri.ToString()), contentPost);
                                    if (response.IsSuccessStatusCode)
                                    {
                                        IsPostButtonEnableDisable = false;
                                        // The body is a JSON string literal, which is deserialized
                                        // to a .NET string. The post counts as a success only if
                                        // that text contains "successfully" in any letter case.
                                        string res = response.Content.ReadAsStringAsync().Result;
                                        var result = JsonConvert.DeserializeObject<string>(res);
                                        if (result.ToString().ToLower().Contains("successfully"))
                                        {
                                            IsPostButtonEnableDisable = false;
                                            // Order matters: the alert is awaited first, then the
                                            // rows are cleared and the message is spoken, then the
                                            // print runs with the server text and location, and
                                            // then the page closes. On failure the rows stay so
                                            // the post can be sent again.
                                            await Application.Current.MainPage.DisplayAlert("Success", result.ToString().ToUpper(), "Return");
                                            RunSpinner = false;
                                            LPOScanData.Clear();

                                            await TextToSpeech.SpeakAsync(result, new CancellationToken());

                                            IsPostButtonEnableDisable = true;
                                            LordaliaTransactionPrints.PrintTransaction("LPO", tenant.LocCode, result.ToString());
                                            await Application.Current.MainPage.Navigation.PopModalAsync(true);
                                        }
                                        else
                                        {
                                            // The server text is shown in capitals; the list and
                                            // the invoice number are kept.
                                            await Application.Current.MainPage.DisplayAlert("Fail", result.ToString().ToUpper(), "Return");
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    return;
                                }
                            }

                        }
                        else
                        {
                            // LocalDBSave is async void, so this command's finally block runs at
                            // once, while its confirm popup is still open.
                            LocalDBSave();
                        }
                    }
                    else
                    {
                        RunSpinner = false;
                        IsPostButtonEnableDisable = true;
                        await Application.Current.MainPage.DisplayAlert("Info", "Data is not found", "Return");
                    }

                }
                catch (Exception ex)
                {
                    return;
                }
                finally
                {
                    IsPostButtonEnableDisable = true;
                    RunSpinner = false;
                }
            });
        }

        /// <summary>
        /// Reads an embedded resource under the "TalriTra.Helpers." prefix from the App assembly.
        /// It returns null if no resource has that name.
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            // The resource name is the prefix plus the file name; for example "avand.mp3" becomes
            // "TalriTra.Helpers.avand.mp3".
            var stream = assembly.GetManifestResourceStream("TalriTra.Helpers." + filename);
            return stream;
        }
        /// <summary>
        /// Handles one scanned code. A row already in the list is incremented, or sent to the
        /// details page if it has a batch flag. An unknown code is looked up online, with a second
        /// pass when a weight barcode has to be split. Being async void, callers don't wait for it,
        /// and its catch swallows every exception. The finally block always clears the spinner and
        /// the weight state and sends "LPOSCanText" false.
        /// </summary>
        public async void AssignScannedItemToList(string strScannedItem)
        {
            try
            {
                // Only null is refused; an empty vendor string passes this check and is sent in
                // the lookup URL.
                if(Vendor==null)
                {
                    await Application.Current.MainPage.DisplayAlert("Info", "Please Select Vendor Name", "Return");
                    return;
                 }
                // A scan matches a row when it equals either SkuCode or EanCode, ignoring case.
                // The query is deferred, so every FirstOrDefault below searches the current list
                // again.
                var existingLines = LPOScanData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower()|| a.EanCode.ToLower()== strScannedItem.ToLower());
                if (existingLines.Count() > 0)
                {
                    // Prepares a copy of the first match with today's date as both expiry and
                    // manufacture date; it is used only when the item has a batch flag.
                    LPOSkucodelist lPOSkucodelist = new LPOSkucodelist();
                    lPOSkucodelist.CGSTPerc = existingLines.FirstOrDefault().CGSTPerc;
                    lPOSkucodelist.SGSTPerc = existingLines.FirstOrDefault().SGSTPerc;
                    lPOSkucodelist.CessPerc = existingLines.FirstOrDefault().CessPerc;
                    lPOSkucodelist.IGSTPerc = existingLines.FirstOrDefault().IGSTPerc;
                    lPOSkucodelist.SkuLongName = existingLines.FirstOrDefault().SkuLongName;
                    lPOSkucodelist.LocCode = existingLines.FirstOrDefault().LocCode;
                    lPOSkucodelist.SkuCode = existingLines.FirstOrDefault().SkuCode;
                    lPOSkucodelist.AllowDecimal = existingLines.FirstOrDefault().AllowDecimal;
                    lPOSkucodelist.ACP = existingLines.FirstOrDefault().ACP;
                    lPOSkucodelist.CostPrice = existingLines.FirstOrDefault().CostPrice;
                    lPOSkucodelist.MRP = existingLines.FirstOrDefault().MRP;
                    lPOSkucodelist.SalePrice = existingLines.FirstOrDefault().SalePrice;
                    lPOSkucodelist.TaxCode = existingLines.FirstOrDefault().TaxCode;
                    lPOSkucodelist.EanCode = existingLines.FirstOrDefault().EanCode;
                    lPOSkucodelist.HSNCode = existingLines.FirstOrDefault().HSNCode;
                    lPOSkucodelist.TaxPerc = existingLines.FirstOrDefault().TaxPerc;
                    lPOSkucodelist.BatchFlag = existingLines.FirstOrDefault().BatchFlag;
                    lPOSkucodelist.MinimumExpiryDays = existingLines.FirstOrDefault().MinimumExpiryDays;
                    lPOSkucodelist.Type = existingLines.FirstOrDefault().Type;
                    lPOSkucodelist.NoOfDays = existingLines.FirstOrDefault().NoOfDays;
                    lPOSkucodelist.Threshold = existingLines.FirstOrDefault().Threshold;
                    lPOSkucodelist.Expirydate = DateTime.Now.ToString("dd/MMM/yyy");
                    lPOSkucodelist.ManfactureDate = DateTime.Now.ToString("dd/MMM/yyy");

                    // The quantity of a batch item is not changed here; the details page gets the
                    // prepared copy, and any edited line comes back through the "LPODataTransfer"
                    // subscription.
                    if (existingLines.FirstOrDefault().BatchFlag)
                    {
                        await Application.Current.MainPage.Navigation.PushModalAsync(new LPODetailsPage(new LPODetailsViewModel(lPOSkucodelist)));
                        return;
                    }
                    if (existingLines.Any())
                    {
                       
                        // Adds one to the existing row in place, for example 3 becomes 4. Writing
                        // the same object back at its index raises a replace notification for the
                        // list.
                        var existingindex = LPOScanData.IndexOf(existingLines.FirstOrDefault());
                        existingLines.FirstOrDefault().QTY = existingLines.FirstOrDefault().QTY + 1;
                        LPOScanData[existingindex] = existingLines.FirstOrDefault();

                        // Copies every field, including the increased QTY and the row's own dates
                        // and discounts, so the row that moves to the top keeps what the user
                        // entered before.
                        LPOSkucodelist lPOSkucodelist1 = new LPOSkucodelist();

                        lPOSkucodelist1.CGSTPerc = existingLines.FirstOrDefault().CGSTPerc;
                        lPOSkucodelist1.SGSTPerc = existingLines.FirstOrDefault().SGSTPerc;
                        lPOSkucodelist1.CessPerc = existingLines.FirstOrDefault().CessPerc;
                        lPOSkucodelist1.IGSTPerc = existingLines.FirstOrDefault().IGSTPerc;
                        lPOSkucodelist1.SkuLongName = existingLines.FirstOrDefault().SkuLongName;
                        lPOSkucodelist1.LocCode = existingLines.FirstOrDefault().LocCode;
                        lPOSkucodelist1.SkuCode = existingLines.FirstOrDefault().SkuCode;
                        lPOSkucodelist1.AllowDecimal = existingLines.FirstOrDefault().AllowDecimal;
                        lPOSkucodelist1.ACP = existingLines.FirstOrDefault().ACP;
                        lPOSkucodelist1.CostPrice = existingLines.FirstOrDefault().CostPrice;
                        lPOSkucodelist1.MRP = existingLines.FirstOrDefault().MRP;
                        lPOSkucodelist1.SalePrice = existingLines.FirstOrDefault().SalePrice;
                        lPOSkucodelist1.TaxCode = existingLines.FirstOrDefault().TaxCode;
                        lPOSkucodelist1.EanCode = existingLines.FirstOrDefault().EanCode;
                        lPOSkucodelist1.HSNCode = existingLines.FirstOrDefault().HSNCode;
                        lPOSkucodelist1.TaxPerc = existingLines.FirstOrDefault().TaxPerc;
                        lPOSkucodelist1.BatchFlag = existingLines.FirstOrDefault().BatchFlag;
                        lPOSkucodelist1.Type = existingLines.FirstOrDefault().Type;
                        lPOSkucodelist1.MinimumExpiryDays = existingLines.FirstOrDefault().MinimumExpiryDays;
                        lPOSkucodelist1.NoOfDays = existingLines.FirstOrDefault().NoOfDays;
                        lPOSkucodelist1.Threshold = existingLines.FirstOrDefault().Threshold;
                        lPOSkucodelist1.Expirydate = existingLines.FirstOrDefault().Expirydate;
                        lPOSkucodelist1.ManfactureDate = existingLines.FirstOrDefault().ManfactureDate;
                        lPOSkucodelist1.QTY = existingLines.FirstOrDefault().QTY;
                        lPOSkucodelist1.FreeQTY = existingLines.FirstOrDefault().FreeQTY;
                        lPOSkucodelist1.DiscPerc = existingLines.FirstOrDefault().DiscPerc;
                        lPOSkucodelist1.DiscPerPC = existingLines.FirstOrDefault().DiscPerPC;
                        lPOSkucodelist1.BatchNo = existingLines.FirstOrDefault().BatchNo;



                        // The old row is removed and its copy inserted at index 0, then both
                        // totals are summed again. The count is the same, so ItemCount is left
                        // alone.
                        LPOScanData.RemoveAt(existingindex);
                        LPOScanData.Insert(0, lPOSkucodelist1);
                        var totalQty = LPOScanData.Sum(a => a.QTY);
                        TotalQTY = "T.QTY- " + totalQty.ToString("0.00");
                        var totalCost = LPOScanData.Sum(a => a.CostPrice * a.QTY);
                        TotalIncl = "Total- " + totalCost.ToString("0.00");

                        var stream = GetStreamFromFile("avand.mp3");
                        var player = CrossSimpleAudioPlayer.Current;
                        player.Load(stream);
                        player.Play();


                        // Returns without a server call, because a code found in the list needs no
                        // lookup.
                        RunSpinner = false;
                        MessagingCenter.Send<string, bool>("TalriTra", "LPOSCanText", false);
                        return;
                    }
                }
                else
                {
                    // Only codes that are not in the list need the server; without a connection or
                    // a reachable host an alert is shown and nothing is added.
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                        {

                            // Runs the SKU lookup again only when weight-barcode splitting below
                            // trims the scanned code and hits continue; every other path leaves
                            // through break or return. The code is split only once: a second "[]"
                            // ends the scan.
                            while (true)
                            {
                                RunSpinner = true;
                                // A new client with a 20-minute timeout is made on each pass; the
                                // spinner stays on until the finally block.
                                var httpClient = new HttpClient();
                                httpClient.Timeout = TimeSpan.FromMinutes(20);
                                string URL = string.Empty;
                                TenantAPIURLInfo tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                                // The scanned code and the vendor go into the query string
                                // unencoded; ReadType and Strempty are sent as the literal text
                                // "null".
                                URL = tenant.TenantAPIUrl + "/api/LPO/LPOSkudetailsGet?zumo-api-version=2.0.0" + "&LocCode=" + tenant.LocCode + "&ReadType=null" + "&Parameter=" + strScannedItem +
                                    "&VendorCode=" +Vendor+ "&Strempty=null";
                                var response = await httpClient.GetAsync(new Uri(URL.ToString()));
                                RunSpinner = true;
                                if (response.IsSuccessStatusCode)
                                {
                                    // The body is a JSON string holding a JSON array; "[]" means
                                    // no item matches. On the weight barcode path that is the cue
                                    // to split the code.
                                    string res = response.Content.ReadAsStringAsync().Result;
                                    if (res.Length > 0)
                                    {
                                        var result = JsonConvert.DeserializeObject<string>(res);
                                        if (result != "[]")
                                        {
                                            // Only the first item returned is used; the prices,
                                            // tax and flags come from it and both dates are set to
                                            // today.
                                            var lookupItems = JsonConvert.DeserializeObject<ObservableCollection<LPOSkucodelist>>(result);
                                            LPOSkucodelist lPOSkucodelist = new LPOSkucodelist();
                                            lPOSkucodelist.CGSTPerc = lookupItems.FirstOrDefault().CGSTPerc;
                                            lPOSkucodelist.SGSTPerc = lookupItems.FirstOrDefault().SGSTPerc;
                                            lPOSkucodelist.CessPerc = lookupItems.FirstOrDefault().CessPerc;
                                            lPOSkucodelist.IGSTPerc = lookupItems.FirstOrDefault().IGSTPerc;
                                            lPOSkucodelist.SkuLongName = lookupItems.FirstOrDefault().SkuLongName;
                                            lPOSkucodelist.LocCode = lookupItems.FirstOrDefault().LocCode;
                                            lPOSkucodelist.SkuCode = lookupItems.FirstOrDefault().SkuCode;
                                            lPOSkucodelist.AllowDecimal = lookupItems.FirstOrDefault().AllowDecimal;
                                            lPOSkucodelist.ACP = lookupItems.FirstOrDefault().ACP;
                                            lPOSkucodelist.CostPrice = lookupItems.FirstOrDefault().CostPrice;
                                            lPOSkucodelist.MRP = lookupItems.FirstOrDefault().MRP;
                                            lPOSkucodelist.SalePrice = lookupItems.FirstOrDefault().SalePrice;
                                            lPOSkucodelist.TaxCode = lookupItems.FirstOrDefault().TaxCode;
                                            lPOSkucodelist.EanCode = lookupItems.FirstOrDefault().EanCode;
                                            lPOSkucodelist.HSNCode = lookupItems.FirstOrDefault().HSNCode;
                                            lPOSkucodelist.TaxPerc = lookupItems.FirstOrDefault().TaxPerc;
                                            lPOSkucodelist.BatchFlag = lookupItems.FirstOrDefault().BatchFlag;
                                            lPOSkucodelist.Type = lookupItems.FirstOrDefault().Type;
                                            lPOSkucodelist.MinimumExpiryDays = lookupItems.FirstOrDefault().MinimumExpiryDays;
                                            lPOSkucodelist.NoOfDays = lookupItems.FirstOrDefault().NoOfDays;
                                            lPOSkucodelist.Threshold = lookupItems.FirstOrDefault().Threshold;
                                            lPOSkucodelist.Expirydate = DateTime.Now.ToString("dd/MMM/yyy");
                                            lPOSkucodelist.ManfactureDate = DateTime.Now.ToString("dd/MMM/yyy");

                                            // A cost price above the sale price rejects the item
                                            // with an alert, and nothing is added; equal prices
                                            // are accepted. For example cost 12 and sale 10 is
                                            // rejected.
                                            if (lPOSkucodelist.CostPrice >lPOSkucodelist.SalePrice)
                                            {
                                                pv.PopupAlertMethod("Alert", "SalesPrice Should Not Less Than Inclusive CP", "Ok");
                                                return;
                                            }

                                            // Picks the new row's quantity. With decimals allowed,
                                            // the weight is divided by 1000, so Weight "01234"
                                            // gives 1.234. Without decimals, the weight is used as
                                            // it is, so "00003" gives 3. With no weight the
                                            // quantity is 1.
                                            if (lookupItems.FirstOrDefault().AllowDecimal)
                                            {
                                                if (!string.IsNullOrEmpty(Weight) && FromBarcodeWight)
                                                {
                                                    decimal qty = 0;
                                                    if (lookupItems.FirstOrDefault().AllowDecimal)
                                                    {
                                                        qty = (Convert.ToDecimal(Weight)) / 1000;
                                                    }
                                                    lPOSkucodelist.QTY = qty;
                                                }
                                                else
                                                    lPOSkucodelist.QTY = 1;
                                            }
                                            else if (FromBarcodeWight && !string.IsNullOrEmpty(Weight))
                                            {
                                                lPOSkucodelist.QTY = Convert.ToDecimal(Weight);
                                            }
                                            else
                                                lPOSkucodelist.QTY = 1;

                                            // If the item is already in the list, the new quantity
                                            // is added to the old one and the row, with its own
                                            // cost and discount, moves to the top. The scanned
                                            // weight (or 1) is added, not substituted.
                                            if (LPOScanData.Count() > 0)
                                            {
                                                // Searches the list again by the scanned text, which
                                                // on the weight path is already the shortened code,
                                                // to find the row to merge into.
                                                var matchingLines = LPOScanData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower()|| a.EanCode.ToLower()== strScannedItem.ToLower());
                                                if (matchingLines.Count() > 0)
                                                {
                                                    // Adds the new quantity to the row's old one, for
                                                    // example 1.25 plus a weight of 0.5 gives 1.75.
                                                    // Without a weight, one is added.
                                                    if (FromBarcodeWight && !string.IsNullOrEmpty(Weight))
                                                    {
                                                        lPOSkucodelist.QTY = matchingLines.FirstOrDefault().QTY + lPOSkucodelist.QTY;
                                                        Weight = string.Empty;
                                                        FromBarcodeWight = false;
                                                    }
                                                    else
                                                        lPOSkucodelist.QTY = matchingLines.FirstOrDefault().QTY + 1;

                                                    // From here on lPOSkucodelist points to the old row
                                                    // object itself, so the prices just fetched are
                                                    // dropped and the row keeps its own.
                                                    matchingLines.FirstOrDefault().QTY = lPOSkucodelist.QTY;
                                                    lPOSkucodelist = matchingLines.FirstOrDefault();
                                                    LPOScanData.Remove(matchingLines.FirstOrDefault());
                                                    LPOScanData.Insert(0, lPOSkucodelist);

                                                    // Plays the sound for the merged row; the sound
                                                    // below is played as well for every inserted or
                                                    // updated row.
                                                    var stream = GetStreamFromFile("avand.mp3");
                                                    var player = CrossSimpleAudioPlayer.Current;
                                                    player.Load(stream);
                                                    player.Play();


                                                }
                                                else
                                                {
                                                    // No row matches the code, so the looked-up row is
                                                    // inserted at the top with the quantity chosen
                                                    // above.
                                                    LPOScanData.Insert(0, lPOSkucodelist);
                                                }
                                            }
                                            else
                                            {
                                                LPOScanData.Insert(0, lPOSkucodelist);
                                            }
                                            // The weight is cleared here and again in the finally
                                            // block, so it can never carry over to the next scan.
                                            Weight = string.Empty;
                                            FromBarcodeWight = false;
                                            var totalQty = LPOScanData.Sum(a => a.QTY);
                                            TotalQTY = "T.QTY- " + totalQty.ToString("0.00");
                                            var totalCost = LPOScanData.Sum(a => a.CostPrice * a.QTY);
                                            TotalIncl = "Total- " + totalCost.ToString("0.00");
                                            RunSpinner = false;
                                            // Once the list has any row, the vendor button turns
                                            // off, so every row stays with the vendor used for its
                                            // lookup.
                                            if (LPOScanData.Count() > 0)
                                            {
                                                VendorButtonEnable = false;
                                            }

                                            var stream1 = GetStreamFromFile("avand.mp3");
                                            var player1 = CrossSimpleAudioPlayer.Current;
                                            player1.Load(stream1);
                                            player1.Play();


                                            KB = false;
                                            // Counts rows after the insert or merge, so a merged
                                            // scan leaves the count unchanged.
                                            ItemCount = LPOScanData.Count;
                                            // A batch item then opens the details page with the
                                            // row just inserted or merged. The row is searched
                                            // again by the scanned text, so that text must still
                                            // equal the row's SkuCode or EanCode.
                                            if (LPOScanData.Where(a => a.SkuCode.ToLower() == strScannedItem.ToLower() || a.EanCode.ToLower() == strScannedItem.ToLower()).FirstOrDefault().BatchFlag)
                                            {
                                                await Application.Current.MainPage.Navigation.PushModalAsync(new LPODetailsPage(new LPODetailsViewModel(lPOSkucodelist)));
                                                return;
                                            }
                                        }
                                        else if (LordaliaLocalDB.WeightBarcodeEnable && LordaliaLocalDB.BarcodeLength > 0 && !FromBarcodeWight)
                                        {
                                            if (LordaliaLocalDB.CheckIsDigitLength > 0)
                                            {
                                                strScannedItem = strScannedItem.Remove(strScannedItem.Length - LordaliaLocalDB.CheckIsDigitLength);
                                            }
                                            var barcode1 = strScannedItem.Remove(strScannedItem.Length - LordaliaLocalDB.BarcodeLength);
                                            var weighted = strScannedItem.Substring(strScannedItem.Length - LordaliaLocalDB.BarcodeLength);
                                            strScannedItem = barcode1;
                                            Weight = weighted;
                                            // Setting Weight and FromBarcodeWight here is what
                                            // makes the next pass use the weight as the quantity
                                            // instead of 1. Both are cleared again when the scan
                                            // ends.
                                            FromBarcodeWight = true;
                                            // Starts the next pass with the shortened code;
                                            // because FromBarcodeWight is now true, a second "[]"
                                            // does not reach this branch and the loop ends.
                                            continue;
                                        }
                                    }

                                }
                                // Reached after an insert or merge, a failed status, an empty
                                // body, or a "[]" that cannot be split, so each of these ends the
                                // scan.
                                break;
                            }
                        }
                        else
                        {
                            // Connected but the probe failed: the alert is shown and nothing is
                            // added.
                            pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                        }


                    }
                    else
                    {
                        pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                // Runs on every exit, including the early returns, so the spinner, Weight and
                // FromBarcodeWight never outlive one scan.
                RunSpinner = false;
                Weight = string.Empty;
                FromBarcodeWight = false;
                MessagingCenter.Send<string, bool>("TalriTra", "LPOSCanText", false);
            }

        }
        /// <summary>
        /// Asks whether to keep the rows locally. The spinner is hidden and the post button turned
        /// on before the popup, because the caller does not await this method. "Return" leaves the
        /// rows and the page as they are.
        /// </summary>
        public async void LocalDBSave()
        {
            Popup_View popupView = new Popup_View(pv.ClearMethod("Alert", "Internet is not available, Do you want to save in Local", "Ok", "Return"));
            RunSpinner = false;
            IsPostButtonEnableDisable = true;
            var result = await popupView.Show();
            if (result)
            {
                try
                {
                    IsPostButtonEnableDisable = true;
                    var tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                    #region Prepare Offline Data
                    // Copies each scanned row into the SQLite model with the tenant's location
                    // code.
                    LPOLocalData.Clear();
                    foreach (var item in LPOScanData)
                    {
                        LPOSqlModelLocal lPOSqlModelLocal = new LPOSqlModelLocal();
                        // Each stored row takes the tenant's location code, not the LocCode on the
                        // scanned row.
                        lPOSqlModelLocal.LocCode = tenant.LocCode;
                        lPOSqlModelLocal.CGSTPerc = item.CGSTPerc;
                        lPOSqlModelLocal.SGSTPerc = item.SGSTPerc;
                        lPOSqlModelLocal.CessPerc = item.CessPerc;
                        lPOSqlModelLocal.IGSTPerc = item.IGSTPerc;
                        lPOSqlModelLocal.SkuLongName = item.SkuLongName;
                        lPOSqlModelLocal.SkuCode = item.SkuCode;
                        lPOSqlModelLocal.AllowDecimal = item.AllowDecimal;
                        lPOSqlModelLocal.ACP = item.ACP;
                        lPOSqlModelLocal.CostPrice = item.CostPrice;
                        lPOSqlModelLocal.MRP = item.MRP;
                        lPOSqlModelLocal.SalePrice = item.SalePrice;
                        lPOSqlModelLocal.TaxCode = item.TaxCode;
                        lPOSqlModelLocal.EanCode = item.EanCode;
                        lPOSqlModelLocal.HSNCode = item.HSNCode;
                        lPOSqlModelLocal.TaxPerc = item.TaxPerc;
                        lPOSqlModelLocal.BatchFlag = item.BatchFlag;
                        lPOSqlModelLocal.Type = item.Type;
                        lPOSqlModelLocal.MinimumExpiryDays = item.MinimumExpiryDays;
                        lPOSqlModelLocal.NoOfDays = item.NoOfDays;
                        lPOSqlModelLocal.Threshold = item.Threshold;
                        lPOSqlModelLocal.QTY = item.QTY;
                        lPOSqlModelLocal.FreeQTY = item.FreeQTY;
                        lPOSqlModelLocal.DiscPerc = item.DiscPerc;
                        lPOSqlModelLocal.DiscPerPC = item.DiscPerPC;
                        lPOSqlModelLocal.BatchNo = item.BatchNo;
                        lPOSqlModelLocal.Expirydate = item.Expirydate;
                        lPOSqlModelLocal.ManfactureDate = item.ManfactureDate;
                        lPOSqlModelLocal.Threshold = item.Threshold;
                        LPOLocalData.Add(lPOSqlModelLocal);
                    }
                    #endregion

                    // The whole batch is written in one call; if it throws, the catch only hides
                    // the spinner and the rows stay for another try.
                    LordaliaLocalDB.Instance.InsertLPOData(LPOLocalData);

                    // The rows are cleared only after the insert returns, then the page is closed.
                    LPOScanData.Clear();
                    RunSpinner = false;
                    IsPostButtonEnableDisable = true;
                    await Application.Current.MainPage.Navigation.PopModalAsync(true);
                }
                catch (Exception)
                {
                    RunSpinner = false;
                }
            }
        }

        /// <summary>
        /// Loads the invoices recorded for a vendor so PostCommand can refuse an invoice number
        /// that already exists. This class holds no call to it, and a failure is swallowed without
        /// a message.
        /// </summary>
        public async void Invoice(string VendorCode)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000))
                    {
                        var httpClient = new HttpClient();
                        httpClient.Timeout = TimeSpan.FromMinutes(20);
                        string URL = string.Empty;
                        TenantAPIURLInfo tenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        // ReadType "checkinvoice" asks for invoice data; Parameter and the empty
                        // markers are sent as literal text, and VendorCode is sent unencoded.
                        URL = tenant.TenantAPIUrl + "/api/LPO/InvoiceDataGet?zumo-api-version=2.0.0" + "&LocCode=" + tenant.LocCode + "&ReadType=checkinvoice" + "&Parameter=null" +
                            "&VendorCode="+VendorCode+"&strempty=NULL&InvoiceEmpty=null";
                        var response = await httpClient.GetAsync(new Uri(URL.ToString()));
                        if (response.IsSuccessStatusCode)
                        {
                            string res = response.Content.ReadAsStringAsync().Result;
                            if (res.Length > 0)
                            {
                                var result = JsonConvert.DeserializeObject<string>(res);
                                // An empty result ("[]") leaves InvoiceDataCheck as it was, so
                                // rows loaded earlier stay in place.
                                if (result != "[]")
                                {
                                    // The JSON array inside the string is deserialized and
                                    // replaces the whole collection.
                                    var checkinvoice = JsonConvert.DeserializeObject<ObservableCollection<InvoiceCheckModel>>(result);
                                    InvoiceDataCheck = checkinvoice;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Connected but the probe failed: the alert is shown and InvoiceDataCheck
                        // is not changed.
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
               
            }
        }

    }
}
