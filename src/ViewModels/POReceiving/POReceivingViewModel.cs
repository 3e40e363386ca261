/*
 * Backs a modal that edits one purchase-order receiving line: the constructor copies a
 * PODetailModel into bindable properties, enables the batch and date inputs from the line's batch
 * settings, and starts a background download of the location's existing batch numbers into
 * BatchNoData. DoneCommand runs a fixed chain of checks on the edited values. When they pass, it
 * writes the values into the same poDetail object, broadcasts it through MessagingCenter and
 * closes the modal. When a check refuses, it calls PopupAlertMethod and the modal stays open.
 * BackCommand restores a reflection snapshot of poDetail taken at construction and closes the
 * modal.
 */
using TalriTra.DB;
using TalriTra.SqliteModel;
using TalriTra.ViewModels.POScan;
using TalriTra.Views.POScan;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.ComboBox;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace TalriTra.ViewModels.POReceiving
{
    /// <summary>
    /// Each bound property stores its value and raises OnPropertyChanged, with no checks in the
    /// setter. Every limit on quantities, discounts, batch numbers and dates is applied only when
    /// DoneCommand runs.
    /// </summary>
    public class POReceivingViewModel : ViewModelBase
    {
        private Popup_ViewModel pv;
        private bool _BatchEnable;

        /// <summary>
        /// Set to true only when the line's BatchFlag is set. Otherwise it keeps its default of
        /// false, and Done takes the non-batch path that checks only the quantity.
        /// </summary>
        public bool BatchEnable
        {
            get { return _BatchEnable; }
            set { _BatchEnable = value; this.OnPropertyChanged("BatchEnable"); }
        }

        private bool _textEnabled;

        /// <summary>
        /// Set to true only for BatchType "S", whose Done check is driven by MfgDate.
        /// ExpiryTextEnabled is set to true only for "E", whose check is driven by Expirydate, so
        /// each batch type enables one of the two date inputs.
        /// </summary>
        public bool TextEnabled
        {
            get { return _textEnabled; }
            set { _textEnabled = value; this.OnPropertyChanged("TextEnabled"); }
        }

        private bool expiryTextEnabled;

        public bool ExpiryTextEnabled
        {
            get { return expiryTextEnabled; }
            set { expiryTextEnabled = value; this.OnPropertyChanged("ExpiryTextEnabled"); }
        }

        private string skuName;

        public string SkuName
        {
            get { return skuName; }
            set { skuName = value; this.OnPropertyChanged("SkuName"); }
        }

        private string sku_EanCode;

        public string Sku_EanCode
        {
            get { return sku_EanCode; }
            set { sku_EanCode = value; this.OnPropertyChanged("Sku_EanCode"); }
        }

        private decimal pOQty;

        /// <summary>
        /// Loaded from poDetail.printQty and written back to it. It is the upper limit for both
        /// RecQty and FreeQTY, and one factor of the per-piece discount cap.
        /// </summary>
        public decimal POQty
        {
            get { return pOQty; }
            set { pOQty = value; this.OnPropertyChanged("POQty"); }
        }

        private decimal mRP;

        public decimal MRP
        {
            get { return mRP; }
            set { mRP = value; this.OnPropertyChanged("MRP"); }
        }
        private decimal costPrice;
        public decimal CostPrice
        {
            get { return costPrice; }
            set { costPrice = value; this.OnPropertyChanged("CostPrice"); }
        }
        private decimal cGSTPer;
        public decimal CGSTPer
        {
            get { return cGSTPer; }
            set { cGSTPer = value; this.OnPropertyChanged("CGSTPer"); }
        }
        private decimal salePrice;
        public decimal SalePrice
        {
            get { return salePrice; }
            set { salePrice = value; this.OnPropertyChanged("SalePrice"); }
        }
        private decimal cessperc;
        public decimal Cessperc
        {
            get { return cessperc; }
            set { cessperc = value; this.OnPropertyChanged("Cessperc"); }
        }

        private DateTime mfgdate ;
        /// <summary>
        /// For BatchType "S", Done counts whole days elapsed since this date and computes the
        /// stored expiry as this date plus poDetail.NoOfDays.
        /// </summary>
        public DateTime MfgDate
        {
            get { return mfgdate; }
            set { mfgdate = value; this.OnPropertyChanged("MfgDate"); }
        }
        private DateTime mfgDefaultdate;
        public DateTime MfgDefaultdate
        {
            get { return mfgDefaultdate; }
            set
            {
                mfgDefaultdate = value;
                this.OnPropertyChanged("mfgDefaultdate");
            }
        }

        private DateTime _MaximumDate;

        /// <summary>
        /// Set to the construction time and not changed anywhere else in this class.
        /// </summary>
        public DateTime MaximumDate
        {
            get { return _MaximumDate; }
            set { _MaximumDate = value; this.OnPropertyChanged("MaximumDate"); }
        }

        private DateTime expirydate;
        /// <summary>
        /// For BatchType "E", Done checks this entered date against MinExpDays. For "S", the value
        /// written to poDetail is replaced by a computed expiry, while this property keeps what the
        /// user entered.
        /// </summary>
        public DateTime Expirydate
        {
            get { return expirydate; }
            set { expirydate = value; this.OnPropertyChanged("Expirydate"); }
        }
        private string hGCode;
        public string HGCode
        {
            get { return hGCode; }
            set { hGCode = value; this.OnPropertyChanged("HGCode"); }
        }
        private string _HSNCode;

        public string HSNCode
        {
            get { return _HSNCode; }
            set { _HSNCode = value; this.OnPropertyChanged("HSNCode"); }
        }
        private int mBQ;
        public int MBQ
        {
            get { return mBQ; }
            set { mBQ = value; this.OnPropertyChanged("MBQ"); }
        }
        private decimal recQty;

        /// <summary>
        /// Done checks this first against POQty on the view model. The later checks read the copy
        /// in poDetail.RecQty, which Done fills from this property before it reaches them.
        /// </summary>
        public decimal RecQty
        {
            get { return recQty; }
            set { recQty = value; this.OnPropertyChanged("RecQty"); }
        }
        private string batchNo;

        public string BatchNo
        {
            get { return batchNo; }
            set { batchNo = value; this.OnPropertyChanged("BatchNo"); }
        }

        private int _NoOfDays;

        /// <summary>
        /// Loaded from the line but never copied back. The "S" date check reads poDetail.NoOfDays
        /// directly, so an edit to this property does not change that check.
        /// </summary>
        public int NoOfDays
        {
            get { return _NoOfDays; }
            set { _NoOfDays = value; OnPropertyChanged("NoOfDays"); }
        }

        private decimal _FreeQTY;

        public decimal FreeQTY
        {
            get { return _FreeQTY; }
            set
            {
                _FreeQTY = value;
                OnPropertyChanged("FreeQTY");
            }
        }

        private decimal _DiscPerc;

        public decimal DiscPerc
        {
            get { return _DiscPerc; }
            set
            {
                _DiscPerc = value;
                OnPropertyChanged("DiscPerc");
            }
        }

        private decimal _DiscAmountPerPi = 0;

        /// <summary>
        /// Capped in Done at ACP times POQty. For example, with ACP 10 and POQty 5 the cap is 50,
        /// so 50 passes and 60 is refused. It may not be positive while DiscPerc is also positive.
        /// </summary>
        public decimal DiscAmountPerPi
        {
            get { return _DiscAmountPerPi; }
            set
            {
                _DiscAmountPerPi = value;
                OnPropertyChanged("DiscAmountPerPi");
            }
        }

        private decimal _ACP;

        /// <summary>
        /// Read only for the discount cap in Done. Done never writes it into poDetail.
        /// </summary>
        public decimal ACP
        {
            get { return _ACP; }
            set
            {
                _ACP = value;
                OnPropertyChanged("ACP");
            }
        }

        private ObservableCollection<Batchnodata> _BatchNoData;

        /// <summary>
        /// Starts as an empty collection and is replaced as a whole when BatchNoLoad receives data.
        /// Done refuses a batch number that matches any entry here.
        /// </summary>
        public ObservableCollection<Batchnodata> BatchNoData
        {
            get { return _BatchNoData; }
            set { _BatchNoData = value; this.OnPropertyChanged("BatchNoData"); }
        }

        private bool _NonIndiaMRPEnable;

        /// <summary>
        /// Set to true only when the tenant record's Country equals the string "101", and to false
        /// otherwise.
        /// </summary>
        public bool NonIndiaMRPEnable
        {
            get { return _NonIndiaMRPEnable; }
            set { _NonIndiaMRPEnable = value; this.OnPropertyChanged("NonIndiaMRPEnable"); }
        }


        public Command BackCommand { get; set; }
        public Command DoneCommand { get; set; }

        public bool IsDecimalNumber(string input)
        {
            // Accepts digits with an optional point or comma and up to three decimals: "12", "12." and
            // "12.500" pass, while "12.5000", ".5" and "-1" fail. The input comes from
            // decimal.ToString(), which uses the current culture's separator.
            return Regex.IsMatch(input, @"^\d+(?:[.,]\d{0,3})?$");
        }

        public bool IsOnlyNumber(string input)
        {
            // Matches digits only. "5" passes, while "5.0", "-5" and "" fail. A decimal keeps its
            // scale when printed, so a whole value stored as 5.0 prints as "5.0" and is refused.
            return Regex.IsMatch(input, @"^[0-9]+$");
        }

        public POReceivingViewModel(PODetailModel poDetail)
        {
            pv = new Popup_ViewModel();
            try
            {
                BatchNoData = new ObservableCollection<Batchnodata>();
                // These are the fallback dates if the parse below fails.
                MfgDate = DateTime.Now;
                MfgDefaultdate = new DateTime(1900, 1, 1);
                MaximumDate = DateTime.Now;
                Expirydate = DateTime.Now;

                // POQty takes its value from printQty. Done writes POQty back into printQty, and
                // the later quantity checks compare RecQty against printQty.
                Sku_EanCode = poDetail.skucode;
                SkuName = poDetail.skuLongName;
                POQty = poDetail.printQty;
                MRP = poDetail.MRP;
                HSNCode = poDetail.HSNCode;
                HGCode = poDetail.HGCode;
                MBQ = poDetail.MBQ;
                BatchNo = poDetail.BatchNo;
                SalePrice = poDetail.SalePrice;
                CostPrice = poDetail.CostPrice;
                CGSTPer = poDetail.CGSTPer;
                Cessperc = poDetail.cessperc;
                NoOfDays = poDetail.NoOfDays;
                RecQty = poDetail.RecQty;
                FreeQTY = poDetail.FreeQTY;
                DiscPerc = poDetail.DiscPerc;
                DiscAmountPerPi = poDetail.DiscAmountPerPi;
                ACP = poDetail.ACP;
                // An empty or unparsable date string keeps the fallback date set above.
                if (DateTime.TryParse(poDetail.MfgDate, out DateTime parsedMfgDate))
                    MfgDate = parsedMfgDate;
                if (DateTime.TryParse(poDetail.Expirydate, out DateTime parsedExpirydate))
                    Expirydate = parsedExpirydate;

                // The tenant record is read from the local database. Its Country value is compared
                // as a string.
                var atpUrl = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();

                if (atpUrl.Country == "101")
                {
                    NonIndiaMRPEnable = true;
                }
                else
                {
                    NonIndiaMRPEnable = false;
                }

                // When BatchFlag is set with a BatchType other than "S" or "E", BatchEnable
                // becomes true but both date inputs stay disabled.
                if (poDetail.BatchFlag)
                {
                    BatchEnable = true;
                    if (poDetail.BatchType == "S")
                    {
                        ExpiryTextEnabled = false;
                        TextEnabled = true;
                    }
                    else if (poDetail.BatchType == "E")
                    {
                        TextEnabled = false;
                        ExpiryTextEnabled = true;
                    }
                }
                // BatchNoLoad is async void and is not awaited, so the constructor returns before
                // the download ends. Until then, BatchNoData is the empty collection created
                // above, and the duplicate check in Done finds no match.
                BatchNoLoad();
            }
            catch (Exception ex)
            {
            }


            // This closes the modal without sending anything. Done writes the edits into poDetail
            // before its checks, so a refused Done is taken back here from the line as it came.
            var originalLine = poDetail.GetType().GetProperties().Where(p => p.CanWrite).ToDictionary(p => p, p => p.GetValue(poDetail));
            // The snapshot is taken after the try block, so it holds the values as they stood at
            // construction. Reference-type properties are restored as the same object references.
            BackCommand = new Command(async () =>
            {
                foreach (var field in originalLine) field.Key.SetValue(poDetail, field.Value);
                await App.Current.MainPage.Navigation.PopModalAsync();
            });

            // The checks run in this order: received and free quantity against POQty, discount
            // limits, copy into poDetail, then either the batch path (quantity format, duplicate
            // batch, quantity present, batch number present, date rule) or the non-batch path
            // (quantity present, quantity format). Only a fully passing line is sent and closes
            // the modal.
            DoneCommand = new Command(async () =>
            {

                try
                {
                    // These first checks read the view model's properties and run before anything
                    // is copied. A refusal here leaves poDetail exactly as it was.
                    if (RecQty > POQty)
                    {
                        pv.PopupAlertMethod("Alert", "Quantity More than Actual Quantity.Check Once.", "Ok");

                    }
                    else if (FreeQTY > POQty)
                    {
                        pv.PopupAlertMethod("Alert", "Free Qty should not be Greater than Actual Qty.", "Ok");
                    }
                    else if (DiscPerc > Convert.ToDecimal(100.00))
                    {
                        pv.PopupAlertMethod("Alert", "Discount Percentage should not be Greater 100", "Ok");
                    }
                    else if (DiscAmountPerPi > (ACP * POQty))
                    {
                        pv.PopupAlertMethod("Alert", "Discount PerPc Should not more than EXCP * Qty", "Ok");
                    }
                    else
                    {
                        decimal PODisc = 0;
                        decimal PODiscAmt = 0;
                        // Both locals are zero, so this refuses only when both discounts are
                        // positive. Either one alone, or both at zero, passes.
                        if (DiscPerc > PODisc && DiscAmountPerPi > PODiscAmt)
                        {
                            pv.PopupAlertMethod("Alert", "Discount % and Discount Per PC will not give at a time, Please Check Once", "Ok");
                        }
                        else
                        {
                            // Every edited value is copied into the caller's poDetail before the
                            // quantity, batch and date checks below. If one of those checks
                            // alerts, Back puts the line's own values back.
                            poDetail.skucode = Sku_EanCode;
                            poDetail.skuLongName = SkuName;
                            poDetail.printQty = POQty;
                            poDetail.MRP = MRP;
                            poDetail.Expirydate = Expirydate.ToString("dd/MMM/yyy");
                            poDetail.HGCode = HGCode;
                            poDetail.HSNCode = HSNCode;
                            poDetail.MBQ = MBQ;
                            poDetail.SalePrice = SalePrice;
                            poDetail.CostPrice = CostPrice;
                            poDetail.CGSTPer = CGSTPer;
                            poDetail.cessperc = Cessperc;
                            poDetail.RecQty = RecQty;
                            poDetail.BatchNo = BatchNo;
                            poDetail.MfgDate = MfgDate.ToString("dd/MMM/yyy");
                            poDetail.FreeQTY = FreeQTY;
                            poDetail.DiscPerc = DiscPerc;
                            poDetail.DiscAmountPerPi = DiscAmountPerPi;

                            // BatchFlag and BatchType come from the line as loaded and are never
                            // edited here. They choose between the batch path and the
                            // quantity-only path below.
                            if (poDetail.BatchFlag)
                            {
                                if (poDetail.AllowDecimal)
                                {
                                    // decimal.ToString uses the current culture and keeps the
                                    // value's scale. For example, 2.5 gives "2.5" and passes,
                                    // while a value with four decimals fails the three-decimal
                                    // pattern.
                                    var strDecCheck = RecQty.ToString();
                                    var result = IsDecimalNumber(strDecCheck);
                                    if (result)
                                    {
                                        // Batch numbers are compared without case, so "ab12"
                                        // matches a server batch "AB12". A blank BatchNo passes
                                        // here and is refused by the blank check further down.
                                        if (BatchNoData.Where(a => a.BatchNo.ToLower() == (BatchNo ?? "").ToLower()).Count() == 0)
                                        {
                                            // Zero or a negative quantity is refused here. A
                                            // negative quantity never gets this far, because its
                                            // minus sign already fails the pattern check above.
                                            if (poDetail.RecQty > 0)
                                            {
                                                if (poDetail.printQty >= poDetail.RecQty)
                                                {
                                                    if (!string.IsNullOrEmpty(poDetail.BatchNo))
                                                    {
                                                        if (poDetail.BatchType == "S")
                                                        {
                                                            var currentdate = DateTime.Now;
                                                            var mfgDate = MfgDate;
                                                            // Days truncates toward zero. If MfgDate is 30 days
                                                            // ago, MinExpDays is 60 and NoOfDays is 365, the
                                                            // total of 90 passes and the expiry becomes MfgDate
                                                            // plus 365 days. With NoOfDays 80, the total of 90
                                                            // is refused.
                                                            TimeSpan TotalDaysFrommfub = currentdate - mfgDate;
                                                            int noofdays = TotalDaysFrommfub.Days;
                                                            int minexp = poDetail.MinExpDays;
                                                            int days = poDetail.NoOfDays;
                                                            int totaldays = noofdays + minexp;
                                                            var exprydate = mfgDate.AddDays(days);

                                                            // A future MfgDate makes the elapsed days negative,
                                                            // which lowers the total and makes this check easier
                                                            // to pass.
                                                            if (totaldays > days)
                                                            {
                                                                pv.PopupAlertMethod("Alert", "No Of days should be more than Minimum No Of Days. Currently minimum no of days for this product is" + minexp.ToString() + ". and caluclated minimum no of days is " + noofdays.ToString(), "ok");
                                                            }
                                                            else
                                                            {
                                                                // This computed expiry replaces the entered
                                                                // Expirydate that was copied into poDetail just
                                                                // above. The line is then sent with the computed
                                                                // value.
                                                                poDetail.Expirydate = exprydate.ToString("dd/MMM/yyy");
                                                                // This publishes the edited line under sender text
                                                                // "FENMEDORAppNew" and message "SendListCMY".
                                                                // Subscribers must use exactly these strings and the
                                                                // <string, PODetailModel> types to receive it.
                                                                MessagingCenter.Send<string, PODetailModel>("FENMEDORAppNew", "SendListCMY", poDetail);
                                                                // Subscribers are called during Send, before the
                                                                // modal closes. The object they receive is the
                                                                // caller's own poDetail instance.
                                                                await App.Current.MainPage.Navigation.PopModalAsync();
                                                            }
                                                        }
                                                        if (poDetail.BatchType == "E")
                                                        {
                                                            var Enteredexp = Expirydate;
                                                            var valueExist = poDetail.MinExpDays;

                                                            var currentDate = DateTime.Now;
                                                            // Days truncates a partial day. An expiry at
                                                            // midnight 30 days ahead, checked at noon today, is
                                                            // 29.5 days away and counts as 29, so MinExpDays 30
                                                            // is refused.
                                                            TimeSpan Datediff = Enteredexp - currentDate;
                                                            int totalDays = Datediff.Days;

                                                            // A MinExpDays equal to the counted days passes.
                                                            // Only a strictly larger minimum refuses the date.
                                                            if (valueExist > totalDays)
                                                            {
                                                                pv.PopupAlertMethod("Alert", "Expiry date should be more than Minimum Expiry Days (" + valueExist.ToString() + ") from current date", "ok");
                                                            }
                                                            else
                                                            {
                                                                // Writes the entered date again in the same
                                                                // "dd/MMM/yyy" form before sending. The month
                                                                // abbreviation follows the current culture, and
                                                                // "yyy" prints the year with at least three digits.
                                                                poDetail.Expirydate = Enteredexp.ToString("dd/MMM/yyy");
                                                                MessagingCenter.Send<string, PODetailModel>("FENMEDORAppNew", "SendListCMY", poDetail);
                                                                await App.Current.MainPage.Navigation.PopModalAsync();
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        pv.PopupAlertMethod("Alert", "Batch No should not blank ", "ok");
                                                    }
                                                }
                                                else
                                                {
                                                    pv.PopupAlertMethod("Alert", "Quantity More than Actual Quantity.Check Once.", "ok");
                                                }
                                            }
                                            else
                                            {
                                                pv.PopupAlertMethod("Alert", "Quantity Required", "ok");
                                            }
                                        }
                                        else
                                        {
                                            pv.PopupAlertMethod("Alert", "Batch No Already Existed", "ok");
                                        }
                                    }
                                    else
                                    {
                                        // Only the bound property is reset to zero.
                                        // poDetail.RecQty keeps the refused value until a later
                                        // Done overwrites it or Back restores the snapshot.
                                        RecQty = 0;
                                        pv.PopupAlertMethod("Alert", "Please Provide Proper Decimal Quantity", "ok");

                                    }
                                }
                                else
                                {
                                    // In this path the quantity limit is checked before the
                                    // format, and a refused format leaves RecQty as entered,
                                    // unlike the decimal path above.
                                    if (poDetail.printQty >= poDetail.RecQty)
                                    {
                                        var strNonDecCheck = RecQty.ToString();
                                        var NondecimalResult = IsOnlyNumber(strNonDecCheck);
                                        if (NondecimalResult)
                                        {
                                            // Uses the same case-insensitive match against the
                                            // downloaded batch list as the decimal path. A null
                                            // BatchNo is compared as an empty string.
                                            if (BatchNoData.Where(a => a.BatchNo.ToLower() == (BatchNo ?? "").ToLower()).Count() == 0)
                                            {
                                                if (poDetail.RecQty > 0)
                                                {
                                                    if (poDetail.printQty >= poDetail.RecQty)
                                                    {
                                                        var datamt = poDetail.BatchFlag;

                                                        if (!string.IsNullOrEmpty(poDetail.BatchNo))
                                                        {
                                                            // The "S" and "E" rules below repeat the decimal
                                                            // path's rules unchanged. Only the quantity format
                                                            // check differs between the two paths.
                                                            if (poDetail.BatchType == "S")
                                                            {
                                                                var currentdate = DateTime.Now;
                                                                var mfgDate = MfgDate;
                                                                TimeSpan TotalDaysFrommfub = currentdate - mfgDate;
                                                                int noofdays = TotalDaysFrommfub.Days;
                                                                int minexp = poDetail.MinExpDays;
                                                                int days = poDetail.NoOfDays;
                                                                int totaldays = noofdays + minexp;
                                                                var exprydate = mfgDate.AddDays(days);

                                                                if (totaldays > days)
                                                                {
                                                                    pv.PopupAlertMethod("Alert", "No Of days should be more than Minimum No Of Days. Currently minimum no of days for this product is" + minexp.ToString() + ". and caluclated minimum no of days is " + noofdays.ToString(), "ok");
                                                                }
                                                                else
                                                                {
                                                                    poDetail.Expirydate = exprydate.ToString("dd/MMM/yyy");
                                                                    MessagingCenter.Send<string, PODetailModel>("FENMEDORAppNew", "SendListCMY", poDetail);
                                                                    await App.Current.MainPage.Navigation.PopModalAsync();
                                                                }
                                                            }
                                                            if (poDetail.BatchType == "E")
                                                            {
                                                                var Enteredexp = Expirydate;
                                                                var valueExist = poDetail.MinExpDays;

                                                                var currentDate = DateTime.Now;
                                                                TimeSpan Datediff = Enteredexp - currentDate;
                                                                int totalDays = Datediff.Days;

                                                                if (valueExist > totalDays)
                                                                {
                                                                    pv.PopupAlertMethod("Alert", "Expiry date should be more than Minimum Expiry Days (" + valueExist.ToString() + ") from current date", "ok");
                                                                }
                                                                else
                                                                {
                                                                    poDetail.Expirydate = Enteredexp.ToString("dd/MMM/yyy");
                                                                    MessagingCenter.Send<string, PODetailModel>("FENMEDORAppNew", "SendListCMY", poDetail);
                                                                    await App.Current.MainPage.Navigation.PopModalAsync();
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            pv.PopupAlertMethod("Alert", "Batch No should not blank ", "ok");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        pv.PopupAlertMethod("Alert", "Quantity More than Actual Quantity.Check Once.", "ok");
                                                    }
                                                }
                                                else
                                                {
                                                    pv.PopupAlertMethod("Alert", "Quantity Required", "ok");
                                                }
                                            }
                                            else
                                            {
                                                pv.PopupAlertMethod("Alert", "Batch No Already Existed", "ok");
                                            }
                                        }
                                        else
                                        {
                                            pv.PopupAlertMethod("Alert", "Please Provide only numbers", "ok");
                                        }
                                    }
                                    else
                                    {
                                        pv.PopupAlertMethod("Alert", "Quantity More than Actual Quantity.Check Once.", "ok");
                                    }
                                }
                            }
                            else if (poDetail.RecQty > 0)
                            {
                                if (poDetail.AllowDecimal)
                                {
                                    var strDecCheck = RecQty.ToString();
                                    var result = IsDecimalNumber(strDecCheck);
                                    if (result)
                                    {
                                        if (poDetail.printQty >= poDetail.RecQty)
                                        {
                                            // The line is sent as copied above. Its Expirydate and
                                            // MfgDate still hold whatever the date inputs
                                            // contained, formatted as "dd/MMM/yyy".
                                            MessagingCenter.Send<string, PODetailModel>("FENMEDORAppNew", "SendListCMY", poDetail);
                                            await App.Current.MainPage.Navigation.PopModalAsync();
                                        }
                                        else
                                        {
                                            pv.PopupAlertMethod("Alert", "Quantity More than Actual Quantity.Check Once.", "ok");
                                        }
                                    }
                                    else
                                    {
                                        RecQty = 0;
                                        pv.PopupAlertMethod("Alert", "Please Provide Proper Decimal Quantity", "ok");

                                    }
                                }
                                else
                                {
                                    // The quantity limit is checked before the whole-number
                                    // pattern, matching the order in the batch path.
                                    if (poDetail.printQty >= poDetail.RecQty)
                                    {
                                        var strNonDecCheck = RecQty.ToString();
                                        var NondecimalResult = IsOnlyNumber(strNonDecCheck);
                                        if (NondecimalResult)
                                        {
                                            MessagingCenter.Send<string, PODetailModel>("FENMEDORAppNew", "SendListCMY", poDetail);
                                            await App.Current.MainPage.Navigation.PopModalAsync();
                                        }
                                        else
                                        {
                                            pv.PopupAlertMethod("Alert", "Please Provide only numbers", "ok");
                                        }
                                    }
                                    else
                                    {
                                        pv.PopupAlertMethod("Alert", "Quantity More than Actual Quantity.Check Once.", "ok");
                                    }
                                }
                            }
                            else
                            {
                                // Any RecQty of zero or below ends here. The edited values stay in
                                // poDetail until Back restores the snapshot.
                                pv.PopupAlertMethod("Alert", "Quantity Required", "ok");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception thrown during the checks is shown using its message, and the
                    // modal stays open.
                    pv.PopupAlertMethod("Alert", ex.Message, "ok");
                }

            });
        }
        /// <summary>
        /// Replaces BatchNoData with the location's batch numbers read from the tenant API.
        /// Failures show no change: a non-success status, an empty body or an exception keeps the
        /// current collection. Only the two connectivity failures call PopupAlertMethod.
        /// </summary>
        public async void BatchNoLoad()
        {
            try
            {
                // A device with no connection skips the request and shows the alert below.
                // BatchNoData then stays as the empty collection.
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    // Probes port 80 of a public host with a 5000 ms timeout. The result only
                    // decides whether the tenant request is attempted at all.
                    var isHostReachable = await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000);
                    if (isHostReachable)
                    {
                        HttpClient client = new HttpClient();
                        // With this timeout, a stalled request can wait up to twenty minutes
                        // before HttpClient gives up. BatchNoData stays empty for that whole time.
                        client.Timeout = TimeSpan.FromMinutes(20);
                        string url = string.Empty;
                        var apUrl = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        // Requests Readtype BatchNos for the tenant's LocCode. Parameter and
                        // strBatch are sent empty, so the query filters by location only.
                        url = apUrl.TenantAPIUrl + "/api/POAPI/GrnBatchdata?zumo-api-version=2.0.0&LocCode=" + apUrl.LocCode + "&Readtype=BatchNos&Parameter=" + string.Empty + "&strBatch=" + string.Empty + "";
                        HttpResponseMessage response = await client.GetAsync(new Uri(url));

                        if (response.IsSuccessStatusCode)
                        {
                            // Reads the body by blocking on the task. The body is expected to be
                            // JSON text that may be empty.
                            var content = response.Content.ReadAsStringAsync().Result;
                            if (content.Length > 0)
                            {

                                // The body is a JSON string literal whose content is itself JSON.
                                // It is decoded once to a string, then decoded again into the
                                // collection. An inner value of exactly "[]" keeps the current
                                // collection.
                                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(content);
                                if (result != "[]")
                                {
                                    ObservableCollection<Batchnodata> _data = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Batchnodata>>(result);
                                    // Assigning a new collection raises BatchNoData's change
                                    // notification. The duplicate check in Done reads this new
                                    // collection from then on.
                                    BatchNoData = _data;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Shown when the device reports a connection but the probe fails. No
                        // request is made in this case.
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    }
                }
                else
                {
                    // Shown when the device reports no connection at all. BatchNoData keeps its
                    // current contents.
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
