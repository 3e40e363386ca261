/*
 * Transfer-out models: TOutModel is the notifying line item, and TONewModel collects those lines
 * with the destination location and remarks. The lookup rows carry SKUs, batches and reasons.
 * TOutModel raises PropertyChanged for Qty only when the value changes, and for WeighItemDisable
 * on every set. TOutModelBatch matches the line's shape but has an int Qty and no notification.
 */
using TalriTra.ViewModels;
using System;


namespace TalriTra.Models.TO
{
    public class TOutModel : ViewModelBase
    {
        private decimal qty;
        public string SkuCode { get; set; }
        public string EanCode { get; set; }
        public string SkuLongName { get; set; }
        /// <summary>
        /// Equal values are ignored, so setting the same quantity again raises no PropertyChanged.
        /// </summary>
        public decimal Qty { get { return this.qty; } set { if (this.qty != value) { this.qty = value; OnPropertyChanged("Qty"); } } }
        public string HSNCode { get; set; }
        public bool BatchFlag { get; set; }
        public string BatchType { get; set; }
        public string BatchNo { get; set; }
        public string NoOfDays { get; set; }

        public string ExpiryDate { get; set; }
        public string BatchId { get; set; }
        public string MultipriceId { get; set; }
        public decimal Qoh { get; set; }
        public bool AllowDecimal { get; set; }
        public decimal BatchQty { get; set; }

        private bool _WeighItemDisable;
        /// <summary>
        /// Defaults to false and has no equality check, so every assignment notifies bound views
        /// even when the value is unchanged.
        /// </summary>
        public bool WeighItemDisable
        {
            get
            {
                return this._WeighItemDisable;
            }set
            {
                this._WeighItemDisable = value;
                OnPropertyChanged("WeighItemDisable");
            }
        }



    }

    /// <summary>
    /// Holds Qty as an int; a decimal needs an explicit cast, which drops the fraction, so
    /// (int)1.5m gives 1.
    /// </summary>
    public class TOutModelBatch
    {
        int qty;
        public string SkuCode { get; set; }
        public string EanCode { get; set; }
        public string SkuLongName { get; set; }
        public int Qty { get { return this.qty; } set { this.qty = value; } }
        public string HSNCode { get; set; }
        public bool BatchFlag { get; set; }
        public string BatchType { get; set; }
        public string BatchNo { get; set; }
        public string NoOfDays { get; set; }

        public string ExpiryDate { get; set; }
        public string BatchId { get; set; }
        public string MultipriceId { get; set; }
        public decimal Qoh { get; set; }
        public decimal BatchQty { get; set; }

    }



    /// <summary>
    /// SKU lookup row; AllowDecimal tells whether fractional quantities apply to it.
    /// </summary>
    public class ToutSkuCodeListdata
    {
        public string SkuLongName { get; set; }
        public string LocCode { get; set; }
        public string SkuCode { get; set; }
        public bool AllowDecimal { get; set; }
        public decimal Qoh { get; set; }
        public string EanCode { get; set; }
        public string HSNCode { get; set; }
        public bool BatchFlag { get; set; }
        public string BatchType { get; set; }
        public string MultipriceId { get; set; }



    }

    public class ToutReason
    {
        public string ReasonDesc { get; set; }
        public string ReasonCode { get; set; }

    }


    /// <summary>
    /// Batch lookup row with a bool BatchFlag, while ToutBatchLocaldata holds the flag as a string.
    /// </summary>
    public class ToutBatchdata
    {
        public bool BatchFlag { get; set; }
        public string SKuCode { get; set; }
        public string BatchNo { get; set; }
        public string Type { get; set; }
        public string Expirydate { get; set; }
        public decimal Qoh { get; set; }
        public string NoOfDays { get; set; }
        public string Id { get; set; }
    }



    public class TONewModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string ToLoc { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// Holds the notifying TOutModel rows themselves, so bound lines can be submitted without
        /// copying.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TOutModel> JsonData { get; set; }
    }

    /// <summary>
    /// Local batch row with a string BatchFlag and no Id or Type.
    /// </summary>
    public class ToutBatchLocaldata
    {
        public string BatchFlag { get; set; }
        public string SKuCode { get; set; }
        public string BatchNo { get; set; }
        public string Expirydate { get; set; }
        public decimal Qoh { get; set; }
        public string NoOfDays { get; set; }
    }

}
