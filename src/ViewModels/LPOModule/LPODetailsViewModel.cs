/*
 * Backs an editing form for one local purchase order line. The constructor copies an
 * LPOSkucodelist into bindable properties and sets which inputs are visible or enabled from the
 * batch flag, the Type code and the tenant Country. It then starts BatchNoLoad, which fetches
 * existing batch numbers from the tenant API. ChangePriceCommand unlocks the price fields after a
 * confirmation dialog, and BackCommand pops the modal without sending anything. DoneCommand runs a
 * fixed sequence of price, discount, quantity and batch checks, stopping at the first failure with
 * an alert; only when all pass is the model sent on the "LPODataTransfer" message and the modal
 * page popped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using TalriTra.DB;
using TalriTra.Models.LPOModel;
using TalriTra.Models.PRNModel;
using TalriTra.SqliteModel;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace TalriTra.ViewModels.LPOModule
{
    public class LPODetailsViewModel : ViewModelBase
    {
        #region properties
        /// <summary>
        /// CGSTPerc, SGSTPerc and IGSTPerc are copied from the model in the constructor and written
        /// back unchanged by DoneCommand; no check in this class reads them.
        /// </summary>
        private decimal _CGSTPerc;
        /// <summary>
        /// CGSTPerc sets and gets the value of CGSTPerc
        /// </summary>
        public decimal CGSTPerc
        {
            get { return _CGSTPerc; }
            set { _CGSTPerc = value; OnPropertyChanged("CGSTPerc"); }
        }

        private decimal _SGSTPerc;
        /// <summary>
        /// SGSTPerc sets and gets the value of SGSTPerc
        /// </summary>
        public decimal SGSTPerc
        {
            get { return _SGSTPerc; }
            set { _SGSTPerc = value; OnPropertyChanged("SGSTPerc"); }
        }

        private decimal _IGSTPerc;
        /// <summary>
        /// IGSTPerc sets and gets the value of IGSTPerc
        /// </summary>
        public decimal IGSTPerc
        {
            get { return _IGSTPerc; }
            set { _IGSTPerc = value; OnPropertyChanged("IGSTPerc"); }
        }

        private string _SkuLongName;
        /// <summary>
        /// SkuLongName sets and gets the value of SkuLongName
        /// </summary>
        public string SkuLongName
        {
            get { return _SkuLongName; }
            set { _SkuLongName = value; OnPropertyChanged("SkuLongName"); }
        }


        private string _SkuCode;
        /// <summary>
        /// SkuCode sets and gets the value of _SkuCode
        /// </summary>
        public string SkuCode
        {
            get { return _SkuCode; }
            set { _SkuCode = value; OnPropertyChanged("SkuCode"); }
        }

        private bool _AllowDecimal;
        /// <summary>
        /// AllowDecimal sets and gets the value of AllowDecimal
        /// </summary>
        public bool AllowDecimal
        {
            get { return _AllowDecimal; }
            set { _AllowDecimal = value; OnPropertyChanged("AllowDecimal"); }
        }
        /// <summary>
        /// ACP is the value the DoneCommand alerts call Exclusive CP. It must be nonzero and no
        /// greater than CostPrice, MRP or SalePrice, and it is the base for both the Threshold
        /// margin and the DiscPerPC limit.
        /// </summary>
        private decimal _ACP;
        /// <summary>
        /// ACP sets and gets the value of ACP
        /// </summary>
        public decimal ACP
        {
            get { return _ACP; }
            set { _ACP = value; OnPropertyChanged("ACP"); }
        }


        /// <summary>
        /// CostPrice is the value the alerts call Inclusive CP; DoneCommand rejects it when it is
        /// zero or when it is above MRP or SalePrice.
        /// </summary>
        private decimal _CostPrice;
        /// <summary>
        /// CostPrice sets and gets the value of CostPrice
        /// </summary>
        public decimal CostPrice
        {
            get { return _CostPrice; }
            set { _CostPrice = value; OnPropertyChanged("CostPrice"); }
        }

        /// <summary>
        /// DoneCommand resets MRP to 0 when it fails a comparison with SalePrice, CostPrice or ACP,
        /// or the Threshold margin, so the user has to enter it again.
        /// </summary>
        private decimal _MRP;
        /// <summary>
        /// MRP sets and gets the value of MRP
        /// </summary>
        public decimal MRP
        {
            get { return _MRP; }
            set { _MRP = value; OnPropertyChanged("MRP"); }
        }
        /// <summary>
        /// SalePrice is reset to 0 when it is below ACP or CostPrice or fails the Threshold margin.
        /// It may equal MRP but not exceed it.
        /// </summary>
        private decimal _SalePrice;
        /// <summary>
        /// SalePrice sets and gets the value of SalePrice
        /// </summary>
        public decimal SalePrice
        {
            get { return _SalePrice; }
            set { _SalePrice = value; OnPropertyChanged("SalePrice"); }
        }
        private string _taxcode;
        /// <summary>
        /// Taxcode sets and gets the value of Taxcode
        /// </summary>
        public string TaxCode
        {
            get { return _taxcode; }
            set { _taxcode = value; OnPropertyChanged("TaxCode"); }
        }
        private string _EanCode;
        /// <summary>
        /// EanCode sets and gets the value of EanCode
        /// </summary>
        public string EanCode
        {
            get { return _EanCode; }
            set { _EanCode = value; OnPropertyChanged("EanCode"); }
        }
        private string _HSNCode;
        /// <summary>
        /// HSNCode sets and gets the value of HSNCode
        /// </summary>
        public string HSNCode
        {
            get { return _HSNCode; }
            set { _HSNCode = value; OnPropertyChanged("HSNCode"); }
        }
        /// <summary>
        /// TaxPerc and CessPerc are only carried from the model to the form and back; no check
        /// reads them.
        /// </summary>
        private decimal _TaxPerc;
        /// <summary>
        /// TaxPerc sets and gets the value of TaxPerc
        /// </summary>
        public decimal TaxPerc
        {
            get { return _TaxPerc; }
            set { _TaxPerc = value; OnPropertyChanged("TaxPerc"); }
        }

        /// <summary>
        /// BatchFlag selects the batch path in DoneCommand: a batch number is required, it must not
        /// already be in BatchNoData, and the expiry rule is chosen by Type.
        /// </summary>
        private bool _BatchFlag;
        /// <summary>
        /// BatchFlag sets and gets the value of BatchFlag
        /// </summary>
        public bool BatchFlag
        {
            get { return _BatchFlag; }
            set { _BatchFlag = value; OnPropertyChanged("BatchFlag"); }
        }

        /// <summary>
        /// QTY must be above zero and at least FreeQTY. Depending on the model's AllowDecimal it
        /// must also be a whole number or have at most three decimal places, judged from its text
        /// form.
        /// </summary>
        private decimal _QTY;
        /// <summary>
        /// QTY sets and gets the value of QTY
        /// </summary>
        public decimal QTY
        {
            get { return _QTY; }
            set { _QTY = value; OnPropertyChanged("QTY"); }
        }

        private decimal _FreeQTY;
        /// <summary>
        /// FreeQTY sets and gets the value of FreeQTY
        /// </summary>
        public decimal FreeQTY
        {
            get { return _FreeQTY; }
            set { _FreeQTY = value; OnPropertyChanged("FreeQTY"); }
        }

        private decimal _CessPerc;
        /// <summary>
        /// CessPerc sets and gets the value of CessPerc
        /// </summary>
        public decimal CessPerc
        {
            get { return _CessPerc; }
            set { _CessPerc = value; OnPropertyChanged("CessPerc"); }
        }

        /// <summary>
        /// DiscPerc and DiscPerPC are exclusive: when both are above zero, DoneCommand resets both
        /// to 0 and does not save. DiscPerc may not exceed 100, and DiscPerPC may not exceed ACP
        /// times QTY.
        /// </summary>
        private decimal _DiscPerc;
        /// <summary>
        /// DiscPerc sets and gets the value of DiscPerc
        /// </summary>
        public decimal DiscPerc
        {
            get { return _DiscPerc; }
            set { _DiscPerc = value; OnPropertyChanged("DiscPerc"); }
        }

        private decimal _DiscPerPC;
        /// <summary>
        /// DiscPerPC sets and gets the value of DiscPerPC
        /// </summary>
        public decimal DiscPerPC
        {
            get { return _DiscPerPC; }
            set { _DiscPerPC = value; OnPropertyChanged("DiscPerPC"); }
        }
        private bool _runSpinner;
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

        private string _BatchNo;
        /// <summary>
        /// BatchNo sets and gets the value of BatchNo
        /// </summary>
        public string BatchNo
        {
            get { return _BatchNo; }
            set { _BatchNo = value; OnPropertyChanged("BatchNo"); }
        }
        /// <summary>
        /// Type selects the expiry handling for batch items. "S" derives the expiry date from
        /// ManfactureDate plus NoOfDays, and "E" takes the entered Expirydate. Any other value
        /// leaves both date inputs disabled, and on the batch path DoneCommand then neither saves
        /// nor alerts.
        /// </summary>
        private string _Type;
        /// <summary>
        /// Type sets and gets the value of Type
        /// </summary>
        public string Type
        {
            get { return _Type; }
            set { _Type = value; OnPropertyChanged("Type"); }
        }

        /// <summary>
        /// For Type "S", NoOfDays is the span added to ManfactureDate to get the expiry date.
        /// DoneCommand reads the model's copy, which it has just overwritten with this value.
        /// </summary>
        private int _NoOfDays;
        /// <summary>
        /// NoOfDays sets and gets the value of NoOfDays
        /// </summary>
        public int NoOfDays
        {
            get { return _NoOfDays; }
            set { _NoOfDays = value; OnPropertyChanged("NoOfDays"); }
        }

        private DateTime _Expirydate;
        /// <summary>
        /// Expirydate sets and gets the value of Expirydate
        /// </summary>
        public DateTime Expirydate
        {
            get { return _Expirydate; }
            set { _Expirydate = value; OnPropertyChanged("Expirydate"); }
        }
        /// <summary>
        /// Threshold is a percentage margin over ACP that both MRP and SalePrice must exceed. A
        /// value of 0 switches both margin checks off.
        /// </summary>
        private decimal _Threshold;
        public decimal Threshold
        {
            get { return _Threshold; }
            set { _Threshold = value; OnPropertyChanged("Threshold"); }
        }
        /// <summary>
        /// The setter ignores null, so LPOBatch keeps its previous collection, which starts as the
        /// empty one created in the constructor.
        /// </summary>
        private ObservableCollection<LPOBatchNo> _LPOBatch;
        /// <summary>
        /// LPOBatch sets and gets the value of LPOBatch
        /// </summary>
        public ObservableCollection<LPOBatchNo> LPOBatch
        {
            get { return _LPOBatch; }
            set
            {
                if (value != null)
                {
                    _LPOBatch = value;
                    OnPropertyChanged("LPOBatch");
                }
            }
        }

        /// <summary>
        /// Set once in the constructor to match the model's BatchFlag.
        /// </summary>
        private bool _BatchNoVisible;
        public bool BatchNoVisible
        {
            get { return _BatchNoVisible; }
            set { _BatchNoVisible = value; OnPropertyChanged("BatchNoVisible"); }
        }

        /// <summary>
        /// Starts at the current time and is then replaced by the parsed model date. For Type "S"
        /// it is the base of both the expiry calculation and the count of days since manufacture.
        /// </summary>
        private DateTime _ManfactureDate;
        /// <summary>
        /// ManfactureDate sets and gets the value of ManfactureDate
        /// </summary>
        public DateTime ManfactureDate
        {
            get { return _ManfactureDate; }
            set { _ManfactureDate = value; OnPropertyChanged("ManfactureDate"); }
        }

        /// <summary>
        /// Set to 1 January 1900 by the constructor and not changed anywhere else in this class.
        /// </summary>
        private DateTime mfgDefaultdate;
        /// <summary>
        /// mfgDefaultdate sets and gets the value of mfgDefaultdate
        /// </summary>
        public DateTime MfgDefaultdate
        {
            get { return mfgDefaultdate; }
            set { mfgDefaultdate = value; OnPropertyChanged("mfgDefaultdate"); }
        }


        /// <summary>
        /// Set to the time of construction and not updated afterwards.
        /// </summary>
        private DateTime _MaximumDate;
        public DateTime MaximumDate
        {
            get { return _MaximumDate; }
            set { _MaximumDate = value; OnPropertyChanged("MaximumDate"); }
        }
        /// <summary>
        /// Set to true only for batch items; nothing here sets it to false, so non-batch items keep
        /// the default.
        /// </summary>
        private bool _BatchEnable;
        public bool BatchEnable
        {
            get { return _BatchEnable; }
            set { _BatchEnable = value; OnPropertyChanged("BatchEnable"); }
        }

        /// <summary>
        /// ExpiryTextEnabled and TextEnabled are set only for batch items, from Type: "E" enables
        /// the expiry input and "S" enables the other one.
        /// </summary>
        private bool expiryTextEnabled;
        public bool ExpiryTextEnabled
        {
            get { return expiryTextEnabled; }
            set { expiryTextEnabled = value; OnPropertyChanged("ExpiryTextEnabled"); }
        }
        private bool _textEnabled;
        public bool TextEnabled
        {
            get { return _textEnabled; }
            set { _textEnabled = value; OnPropertyChanged("TextEnabled"); }
        }
        /// <summary>
        /// Holds the batch numbers fetched by BatchNoLoad. It starts empty and is replaced as a
        /// whole when a non-empty list arrives, so until then the duplicate check in DoneCommand
        /// finds no entries.
        /// </summary>
        private ObservableCollection<Batchnodata> _BatchNoData;
        public ObservableCollection<Batchnodata> BatchNoData
        {
            get { return _BatchNoData; }
            set { _BatchNoData = value; OnPropertyChanged("BatchNoData"); }
        }


        /// <summary>
        /// Starts false and becomes true only when the user confirms in ChangePriceCommand; nothing
        /// in this class sets it back.
        /// </summary>
        private bool _ChangePriceEnableFields;
        /// <summary>
        /// ChangePriceEnableFields sets and gets the value of ChangePriceEnableFields
        /// </summary>
        public bool ChangePriceEnableFields
        {
            get { return _ChangePriceEnableFields; }
            set { _ChangePriceEnableFields = value; OnPropertyChanged("ChangePriceEnableFields"); }
        }

        /// <summary>
        /// True only when the tenant Country code equals "101"; it is decided once, in the
        /// constructor.
        /// </summary>
        private bool _NonIndiaMRPEnable;
        /// <summary>
        /// NonIndiaMRPEnable sets and gets the value of NonIndiaMRPEnable
        /// </summary>
        public bool NonIndiaMRPEnable
        {
            get { return _NonIndiaMRPEnable; }
            set { _NonIndiaMRPEnable = value; OnPropertyChanged("NonIndiaMRPEnable"); }
        }


        /// <summary>
        /// Uses the same Country rule as NonIndiaMRPEnable, but is set only when the user confirms
        /// a price change.
        /// </summary>
        private bool _SalePriceEnable;
        /// <summary>
        /// SalePriceEnable sets and gets the value of SalePriceEnable
        /// </summary>
        public bool SalePriceEnable
        {
            get { return _SalePriceEnable; }
            set { _SalePriceEnable = value; OnPropertyChanged("SalePriceEnable"); }
        }

        #endregion

        #region decimalbinding
        /// <summary>
        /// Method For Checking if decimal
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool IsDecimalNumber(string input) => Regex.IsMatch(input, @"^\d+(?:[.,]\d{0,3})?$");

        /// <summary>
        /// Method For Checking if only number
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool IsOnlyNumber(string input) => Regex.IsMatch(input, @"^[0-9]+$");
        #endregion

        #region Command

        /// <summary>
        /// These commands are assigned in the constructor after its setup try block, so they exist
        /// even when setup throws.
        /// </summary>
        public Command BackCommand { get; set; }
        public Command ChangePriceCommand { get; set; }
        public Command BatchCommand { get; set; }
        public Command DoneCommand { get; set; }

        #endregion

        /// <summary>
        /// Every alert in this class goes through pv. Each run of DoneCommand shows at most one,
        /// because every alert is followed by a return or by the end of the branch.
        /// </summary>
        private Popup_ViewModel pv = new Popup_ViewModel();
        /// <summary>
        /// DoneCommand captures lpoSkuModel and writes the edited values back into that same object
        /// before sending it. Country is read once here and captured by ChangePriceCommand.
        /// </summary>
        public LPODetailsViewModel(LPOSkucodelist lpoSkuModel)
        {
            ChangePriceEnableFields = false;

            // This call sits outside the try block, so an exception from reading the tenant info
            // leaves the constructor instead of being dropped.
            var Country = LordaliaLocalDB.Instance.GetTenantAPIURLInfo().Country;
            var MFD = lpoSkuModel.ManfactureDate;

            // These defaults stay in effect if a parse below throws, because the catch block
            // changes nothing.
            ManfactureDate = DateTime.Now;
            MfgDefaultdate = new DateTime(1900, 01, 01);//Default Manufacture date
            MaximumDate = DateTime.Now;//Passed fomratted Maximum date
            Expirydate = DateTime.Now;//Passed formatted Expiry date
            LPOBatch = new ObservableCollection<LPOBatchNo>();
            BatchNoData = new ObservableCollection<Batchnodata>(); //Batch No List

            try
            {
                // BatchNoVisible takes the model's BatchFlag; the two ifs cover true and false.
                if (lpoSkuModel.BatchFlag == true)
                {
                    BatchNoVisible = true;
                }
                if (lpoSkuModel.BatchFlag == false)
                {
                    BatchNoVisible = false;
                }

                // Only the exact string "101" enables NonIndiaMRPEnable; any other code, including
                // null, disables it.
                if (Country == "101")
                {
                    NonIndiaMRPEnable = true;
                }
                else
                {
                    NonIndiaMRPEnable = false;
                }


                SkuCode = lpoSkuModel.SkuCode;
                SkuLongName = lpoSkuModel.SkuLongName;
                HSNCode = lpoSkuModel.HSNCode;
                SalePrice = lpoSkuModel.SalePrice;
                MRP = lpoSkuModel.MRP;
                TaxPerc = lpoSkuModel.TaxPerc;
                CessPerc = lpoSkuModel.CessPerc;
                ACP = lpoSkuModel.ACP;
                CostPrice = lpoSkuModel.CostPrice;
                QTY = lpoSkuModel.QTY;
                FreeQTY = lpoSkuModel.FreeQTY;
                EanCode = lpoSkuModel.EanCode;
                TaxCode = lpoSkuModel.TaxCode;
                BatchFlag = lpoSkuModel.BatchFlag;
                DiscPerc = lpoSkuModel.DiscPerc;
                DiscPerPC = lpoSkuModel.DiscPerPC;
                BatchNo = lpoSkuModel.BatchNo;
                Type = lpoSkuModel.Type;
                NoOfDays = lpoSkuModel.NoOfDays;
                Threshold = lpoSkuModel.Threshold;
                CGSTPerc = lpoSkuModel.CGSTPerc;
                SGSTPerc = lpoSkuModel.SGSTPerc;
                IGSTPerc = lpoSkuModel.IGSTPerc;

                // DateTime.Parse uses the current culture and throws on null or unreadable text. A
                // throw skips the rest of the block, including the batch input flags and
                // BatchNoLoad, and the catch below drops it.
                ManfactureDate = DateTime.Parse(lpoSkuModel.ManfactureDate); //Passed fomratted Manufacture date

                Expirydate = DateTime.Parse(lpoSkuModel.Expirydate);//Passed formatted Expiry date

                // Only batch items get enabled date inputs, and only for Type "S" or "E".
                if (lpoSkuModel.BatchFlag == true)
                {
                    BatchEnable = true;
                    if (lpoSkuModel.Type == "S")
                    {
                        ExpiryTextEnabled = false;
                        TextEnabled = true;
                    }
                    else if (lpoSkuModel.Type == "E")
                    {
                        TextEnabled = false;
                        ExpiryTextEnabled = true;
                    }
                }
                // BatchNoLoad is async void, so the constructor does not wait for it; BatchNoData
                // stays the empty collection until the request completes.
                BatchNoLoad();//Passed  get and load List of PO Batch NO numbers
            }
            catch (Exception e)
            {
            }

            //GoBack to previous same page
            BackCommand = new Command(async () =>
            {
                try
                {
                    // Closes the page without sending the model, so the caller keeps whatever it
                    // had before the edits.
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                }
                catch (Exception e)
                {
                }
            });

            //Link to change price fucntionality if allowed
            ChangePriceCommand = new Command(async () =>
            {
                try
                {
                    // DisplayAlert returns true for the "OK" button and false for "Cancel".
                    var Result = await Application.Current.MainPage.DisplayAlert("Confirmation", "Do You Want to Change the Prices?", "OK", "Cancel");

                    if (Result == true)
                    {
                        ChangePriceEnableFields = true;



                        // Uses the Country captured when the page was built, so only code "101"
                        // unlocks SalePrice.
                        if (Country == "101")
                        {
                            SalePriceEnable = true; 
                        }
                        else
                        {
                            SalePriceEnable = false;
                        }

                    }
                    else
                    {
                        return;
                    }

                }
                catch (Exception e)
                {
                }
            });

            //To Verify entered data is saved in listview collection.
            DoneCommand = new Command(async () =>
            {
                try
                {
                    // The checks run in this fixed order, and the first failure alerts and
                    // returns. Some failures also reset the field they blame to 0.
                    if (QTY <= 0)
                    {
                        pv.PopupAlertMethod("Alert", "Quantity should not Less than 1", "Ok");
                        return;
                    }
                    if (FreeQTY > QTY)
                    {
                        pv.PopupAlertMethod("Alert", "Free Qty should not be Greater than Actual Qty.", "Ok");
                        return;
                    }
                    // An MRP of 0 skips this check, but the unconditional comparisons with MRP
                    // further down still apply.
                    if (MRP > 0)
                    {
                        if (ACP > MRP)
                        {
                            pv.PopupAlertMethod("Alert", "Exclusive CP Should not greater than MRP", "Ok");
                            ACP = 0;
                            return;
                        }
                    }
                    // A SalePrice of 0 skips this check, but later comparisons with SalePrice
                    // still apply.
                    if (SalePrice > 0)
                    {
                        if (ACP > SalePrice)
                        {
                            pv.PopupAlertMethod("Alert", "Exclusive CP Should not greater than Retail Sale Price", "Ok");
                            SalePrice = 0;
                            return;
                        }
                    }
                    if (ACP > CostPrice)
                    {
                        pv.PopupAlertMethod("Alert", "Inclusive CP Should not Less than Exclusive CP", "Ok");
                        return;
                    }
                    // A SalePrice equal to MRP passes. Once MRP has been reset to 0, any positive
                    // SalePrice fails here.
                    if (SalePrice > MRP)
                    {
                        pv.PopupAlertMethod("Alert", "MRP Should Not Less Than Retail Sale Price", "Ok");
                        MRP = 0;
                        return;
                    }
                    if (CostPrice > MRP)
                    {
                        pv.PopupAlertMethod("Alert", "SalesPrice Should Not Less Than Inclusive CP", "Ok");
                        MRP = 0;
                        return;
                    }
                    if (ACP > MRP)
                    {
                        pv.PopupAlertMethod("Alert", "SalesPrice Should Not Less Than Exclusive CP", "Ok");
                        MRP = 0;
                        return;
                    }
                    // For example, ACP 100 and Threshold 10 give a = 10, so MRP must be above 110;
                    // an MRP of exactly 110 fails because the test is >=. The guard tests
                    // SalePrice, not MRP, for zero.
                    if (ACP != 0 && SalePrice != 0 && Threshold != 0)
                    {
                        decimal a = ACP / 100 * Threshold;

                        if (ACP + a >= MRP)
                        {
                            pv.PopupAlertMethod("Alert", "Please enter valid MRP,MRP  should not be Less Than Threshold", "Ok");
                            MRP = 0;
                            return;
                        }

                    }
                    // The zero checks come after the comparisons above, so a zero ACP first has to
                    // get past those.
                    if (ACP == 0)
                    {
                        pv.PopupAlertMethod("Alert", "Exclusive CP Should not be Zero", "Ok");
                        return;
                    }
                    if (CostPrice == 0)
                    {
                        pv.PopupAlertMethod("Alert", "Inclusive CP Should not be Zero", "Ok");
                        return;
                    }
                    if (ACP > MRP)
                    {
                        pv.PopupAlertMethod("Alert", "SalesPrice Should Not Less Than Exclusive CP", "Ok");
                        ACP = 0;
                        return;
                    }
                    // Same condition as the SalePrice > MRP check above, so equal values pass here
                    // too.
                    if (MRP < SalePrice)//Allow salesprice to be either > or = to MRP
                    {
                        pv.PopupAlertMethod("Alert", "SalesPrice Should Not More Than MRP", "Ok");
                        MRP = 0;
                        return;
                    }
                    if (ACP > SalePrice)
                    {
                        pv.PopupAlertMethod("Alert", "SalesPrice Should Not Less Than Exclusive CP", "Ok");
                        SalePrice = 0;
                        return;
                    }
                    if (CostPrice > SalePrice)
                    {
                        pv.PopupAlertMethod("Alert", "SalesPrice Should Not Less Than Inclusive CP", "Ok");
                        SalePrice = 0;
                        return;
                    }
                    // The same margin is applied to SalePrice: with ACP 100 and Threshold 10, the
                    // SalePrice must be above 110.
                    if (ACP != 0 && SalePrice != 0 && Threshold != 0)
                    {
                        decimal a = ACP / 100 * Threshold;

                        if (ACP + a >= SalePrice)
                        {
                            pv.PopupAlertMethod("Alert", "Please enter valid Sales Price,Sales Price  should not be Less Than Threshold", "Ok");
                            SalePrice = 0;
                            return;
                        }
                    }
                    // A DiscPerc of exactly 100 passes.
                    if (DiscPerc > 100)
                    {
                        pv.PopupAlertMethod("Alert", "Discount Percentage should not be Greater 100", "Ok");
                        return;
                    }
                    // For example, ACP 40 and QTY 5 give a limit of 200, so DiscPerPC 200 passes
                    // and 201 fails.
                    if (DiscPerPC > ACP * QTY)
                    {
                        pv.PopupAlertMethod("Alert", "Discount PerPc Should not more than EXCP * Qty", "Ok");
                        return;
                    }

                    // r is only the zero baseline for the two discount comparisons below.
                    decimal r = 0;

                    // Both discounts are cleared on the form and on the model, and nothing is
                    // saved; the user has to enter one of them again.
                    if (DiscPerc > r && DiscPerPC > r)
                    {
                        pv.PopupAlertMethod("Alert", "Discount % and Discount Per PC will not give at a time, Please Check Once", "Ok");
                        DiscPerc = 0;
                        lpoSkuModel.DiscPerc = 0;
                        DiscPerPC = 0;
                        lpoSkuModel.DiscPerPC = 0;
                    }
                    else
                    {
                        //Pass all values entered by user to batch command event pop up model
                        lpoSkuModel.SkuCode = SkuCode;
                        lpoSkuModel.SkuLongName = SkuLongName;
                        lpoSkuModel.CGSTPerc = CGSTPerc;
                        lpoSkuModel.SGSTPerc = SGSTPerc;
                        lpoSkuModel.CessPerc = CessPerc;
                        lpoSkuModel.IGSTPerc = IGSTPerc;
                        lpoSkuModel.ACP = ACP;
                        lpoSkuModel.CostPrice = CostPrice;
                        lpoSkuModel.MRP = MRP;
                        lpoSkuModel.SalePrice = SalePrice;
                        lpoSkuModel.TaxCode = TaxCode;
                        lpoSkuModel.EanCode = EanCode;
                        lpoSkuModel.HSNCode = HSNCode;
                        lpoSkuModel.TaxPerc = TaxPerc;
                        lpoSkuModel.BatchFlag = BatchFlag;
                        lpoSkuModel.QTY = QTY;
                        lpoSkuModel.FreeQTY = FreeQTY;
                        lpoSkuModel.DiscPerc = DiscPerc;
                        lpoSkuModel.DiscPerPC = DiscPerPC;
                        lpoSkuModel.BatchNo = BatchNo;
                        lpoSkuModel.Threshold = Threshold;


                        // "dd/MMM/yyy" gives a two-digit day, an abbreviated month name and at
                        // least three year digits, with "/" replaced by the culture's date
                        // separator. In an English culture, 5 March 2024 becomes "05/Mar/2024".
                        // The constructor reads these fields with DateTime.Parse, so the text must
                        // stay readable in the same culture.
                        lpoSkuModel.Expirydate = Expirydate.ToString("dd/MMM/yyy");
                        lpoSkuModel.ManfactureDate = ManfactureDate.ToString("dd/MMM/yyy");
                        lpoSkuModel.Type = Type;
                        lpoSkuModel.NoOfDays = NoOfDays;

                        // A blank or whitespace-only batch number stops the save with an alert.
                        // The values written back above stay on the model.
                        if (BatchFlag == true && string.IsNullOrWhiteSpace(BatchNo))
                        {
                            pv.PopupAlertMethod("Alert", "Please Select BatchNo", "ok");
                        }

                        else
                        {
                            // Quantity is validated through decimal.ToString, and a decimal keeps
                            // its scale. With AllowDecimal, up to three decimal places pass and
                            // 1.2345 fails. Without it, a value stored as 5.0 prints "5.0" and
                            // fails IsOnlyNumber, even though it is whole. The decimal pattern takes
                            // the culture's separator, a point or a comma.
                            if (lpoSkuModel.AllowDecimal)
                            {

                                // For example, a QTY of 2.5 prints "2.5" and passes
                                // IsDecimalNumber.
                                string QTY1 = QTY.ToString();

                                if (IsDecimalNumber(QTY1))
                                {
                                    lpoSkuModel.QTY = QTY;
                                }
                                else
                                {
                                    QTY = 0;
                                    pv.PopupAlertMethod("Alert", "Please Provide Proper Decimal Quantity", "ok");
                                    return;
                                }
                            }
                            else
                            {
                                string QTY2 = QTY.ToString();
                                if (IsOnlyNumber(QTY2))
                                {
                                    lpoSkuModel.QTY = QTY;
                                }
                                else
                                {
                                    QTY = 0;
                                    pv.PopupAlertMethod("Alert", "Please Provide only numbers", "ok");
                                    return;
                                }
                            }

                            // Batch items are saved only through the Type "S" and "E" branches
                            // below, each of which sends the message and then pops the page.
                            if (this.BatchFlag)
                            {
                                // The comparison ignores case, so "ab1" matches an existing "AB1".
                                // With BatchNoData still empty, every batch number passes.
                                if (BatchNoData.Where(a => a.BatchNo.ToLower() == BatchNo.ToLower()).Count() == 0)
                                {
                                    // The manufacture date, the product's shelf life and the
                                    // minimum expiry days decide whether the batch can be
                                    // received.
                                    if (this.Type == "S") // sk No - Only to check min expiry
                                    {
                                        // Check for dates, as per min_expiry days
                                        int NoOfDaysReceiving = (DateTime.Now - this.ManfactureDate).Days;
                                        // For example, with manufacture 30 days ago,
                                        // MinimumExpiryDays 60 and NoOfDays 80, 30 + 60 = 90 > 80
                                        // and the batch is refused. With NoOfDays 100, 90 ≤ 100
                                        // passes. TimeSpan.Days counts only whole days.
                                        int MinimumNoOfDays = lpoSkuModel.MinimumExpiryDays;
                                        int NoOfDaysOfProduct = lpoSkuModel.NoOfDays;

                                        if ((NoOfDaysReceiving + MinimumNoOfDays) > NoOfDaysOfProduct)
                                        {
                                            pv.PopupAlertMethod("Alert", "No Of days should be more than Minimum No Of Days. Currently minimum no of days for this product is" + MinimumNoOfDays.ToString() + ". and caluclated minimum no of days is " + NoOfDaysReceiving.ToString(), "ok");
                                        }
                                        else
                                        {

                                            // The entered Expirydate is not used for Type "S";
                                            // this calculated date replaces the one written to the
                                            // model just above.
                                            var ExpiryDateCalculated = ManfactureDate.AddDays(NoOfDaysOfProduct);
                                            lpoSkuModel.Expirydate = ExpiryDateCalculated.ToString("dd/MMM/yyy");
                                            // Receivers must subscribe with sender type string and
                                            // message "LPODataTransfer" to get the model. The
                                            // message is sent before the page is popped.
                                            MessagingCenter.Send<string, LPOSkucodelist>("LocalPurchase", "LPODataTransfer", lpoSkuModel);
                                            await Application.Current.MainPage.Navigation.PopModalAsync();//Navigae to previous page
                                        }
                                    }

                                    else if (this.Type == "E") // exp date - checking no of days between expiry date and current date
                                    {
                                        // Here NoOfDaysOfProduct holds the model's
                                        // MinimumExpiryDays. For example, with MinimumExpiryDays
                                        // 30, an expiry 20 whole days away fails (30 > 20), and
                                        // one 30 whole days away passes.
                                        int NoOfDaysOfProduct = lpoSkuModel.MinimumExpiryDays;
                                        int NoOfDaysReceiving = (Expirydate - DateTime.Now).Days;
                                        if (NoOfDaysOfProduct > NoOfDaysReceiving)
                                        {
                                            pv.PopupAlertMethod("Alert", "Expiry date should be more than Minimum Expiry Days (" + NoOfDaysOfProduct.ToString() + ") from current date", "ok");
                                        }
                                        else
                                        {
                                            // Writes the same formatted date that was already
                                            // stored above, then sends and closes as in the "S"
                                            // branch.
                                            lpoSkuModel.Expirydate = Expirydate.ToString("dd/MMM/yyy");
                                            MessagingCenter.Send<string, LPOSkucodelist>("LocalPurchase", "LPODataTransfer", lpoSkuModel);
                                            await Application.Current.MainPage.Navigation.PopModalAsync();//Navigae to previous page
                                        }



                                    }



                                }
                                else
                                {
                                    // The page stays open so the user can enter a different batch
                                    // number.
                                    pv.PopupAlertMethod("Alert", "Batch No Already Existed", "ok");
                                }
                            }
                            else
                            {
                                // Without batch handling, the modal is popped before the message
                                // is sent, the reverse of the batch branches.
                                await Application.Current.MainPage.Navigation.PopModalAsync();//Navigae to previous page
                                MessagingCenter.Send<string, LPOSkucodelist>("LocalPurchase", "LPODataTransfer", lpoSkuModel);
                            }

                        }
                    }
                }
                catch (Exception e)
                {
                }
            });
        }
        #region Service Methods

        //Fetch batch no reocrds from server
        public async void BatchNoLoad()
        {
            // Any exception here is caught and dropped, and BatchNoData then stays as it was.
            try
            {
                // Two checks run before the request: the device must report a connection, and a
                // remote host must answer on port 80 within 5000 ms. Failing either shows a
                // network alert and skips the fetch.
                if (CrossConnectivity.Current.IsConnected)
                {
                    var isservicereachable = await CrossConnectivity.Current.IsRemoteReachable("https://google.com", 80, 5000);
                    if (isservicereachable == true)
                    {
                        // Each call creates its own HttpClient, with a 20-minute timeout.
                        HttpClient httpClient = new HttpClient();
                        httpClient.Timeout = TimeSpan.FromMinutes(20);
                        string APIURL = string.Empty;
                        // The tenant info supplies the base URL and LocCode. The query asks for
                        // Readtype BatchNos with empty Parameter and strBatch values.
                        TenantAPIURLInfo objTenant = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                        //To fetch data from TenantURL

                        APIURL = objTenant.TenantAPIUrl + "/api/POAPI/GrnBatchdata?zumo-api-version=2.0.0&LocCode=" + objTenant.LocCode + "&Readtype=BatchNos&Parameter=" + string.Empty + "&strBatch=" + string.Empty;

                        // A non-success status shows nothing and leaves BatchNoData unchanged.
                        var response = await httpClient.GetAsync(new Uri(APIURL));
                        if (response.IsSuccessStatusCode)
                        {
                            //Checking if the response and response length != 0
                            string responseinfo = response.Content.ReadAsStringAsync().Result;
                            // An empty body is ignored.
                            if (responseinfo.Length > 0)
                            {
                                // The body is a JSON string whose content is itself JSON text, so
                                // it is deserialized twice: first to a string, then that string to
                                // the collection. An empty array "[]" keeps the current list.
                                string result = JsonConvert.DeserializeObject<string>(responseinfo);
                                if (result != "[]")
                                {
                                    //Get list of items fetched from TenantURL information from service method
                                    ObservableCollection<Batchnodata> data = JsonConvert
                                                    .DeserializeObject<ObservableCollection<Batchnodata>>(result);

                                    // Replacing the collection raises the property change, and the
                                    // next DoneCommand duplicate check uses this list.
                                    BatchNoData = data;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The device reports a connection, but the reachability check failed.
                        pv.PopupAlertMethod("Network Error", "Bad internet connectivity", "OK");
                    }
                }
                else
                {
                    // The device reports no connection at all, so no request is made.
                    pv.PopupAlertMethod("Network Error", "You don't have internet connection", "OK");
                }
            }
            catch (Exception e)
            { }
        }
        #endregion
    }
}
