/*
 * Transfer-in models: TInModel and TransferInModel are notifying line items, each with a notifying
 * Qty beside a plain Quantity. TInModelNew submits TransferInModel lines together with the source
 * location, remarks and transfer-out number. The smaller types carry transfer numbers, batch rows
 * and reason codes.
 */
using System;
using TalriTra.ViewModels;

namespace TalriTra.Models.TI
{
    /// <summary>
    /// Has the same members as TransferInModel, but TInModelNew.JsonData accepts only
    /// TransferInModel, so TInModel rows must be copied across before they are submitted.
    /// </summary>
    public class TInModel : ViewModelBase
    {
        private decimal qty;
        public string SkuCode { get; set; }
        public string SkuLongName { get; set; }
        public string Remarks { get; set; }
        public decimal Qoh { get; set; }
        public string EanCode { get; set; }
        public string HSNCode { get; set; }
        public string TOutNo { get; set; }
        public string LocCode { get; set; }
        /// <summary>
        /// Quantity is plain while Qty notifies; they are separate values and nothing here keeps
        /// them equal.
        /// </summary>
        public decimal Quantity { get; set; }
        /// <summary>
        /// Compares before assigning, so only a real change raises PropertyChanged.
        /// </summary>
        public decimal Qty { get { return this.qty; } set { if (this.qty != value) { this.qty = value; OnPropertyChanged("Qty"); } } }
        public bool BatchFlag { get; set; } 
        public string BatchNo { get; set; }
        public string BatchType { get; set; }
        public decimal BatchQty { get; set; }
        public string ExpiryDate { get; set; }
        public string MultiPriceId { get; set; }
        public string BatchId { get; set; }
        public string NoOfDays { get; set; }
        public bool AllowDecimal { get; set; }
    }

    public class TInModelNew 
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string FromLoc { get; set; }
        public string Remarks { get; set; }
        public string ToutNo { get; set; }
        /// <summary>
        /// Holds notifying rows, but the wrapper itself raises nothing when its own fields change.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TransferInModel> JsonData { get; set; }
    }

    /// <summary>
    /// Wraps a single transfer-out number.
    /// </summary>
    public class TransferInNo
    {
        public string TOutNo { get; set; }
    }
    public class TransferInModel : ViewModelBase
    {
        private decimal qty;
        public string SkuCode { get; set; }
        public string SkuLongName { get; set; }
        public string Remarks { get; set; }
        public decimal Qoh { get; set; }
        public string EanCode { get; set; }
        public string HSNCode { get; set; }
        public string TOutNo { get; set; }
        public string LocCode { get; set; }
        public decimal Qty { get { return this.qty; } set { if (this.qty != value) { this.qty = value; OnPropertyChanged("Qty"); } } }
        public decimal Quantity { get; set; }
        public bool BatchFlag { get; set; } 
        public string BatchNo { get; set; }
        public string BatchType { get; set; }
        public decimal BatchQty { get; set; }
        public string ExpiryDate { get; set; }
        public string MultiPriceId { get; set; }
        public string BatchId { get; set; }
        public string NoOfDays { get; set; }
        public bool AllowDecimal { get; set; }
    }

    /// <summary>
    /// A batch row with both Qoh and BatchQty, kept apart from each other.
    /// </summary>
    public class TransferInBatch
    {
        public string SkuCode { get; set; }
        public bool BatchFlag { get; set; }
        public string BatchNo { get; set; }
        public string EanCode { get; set; }
        public decimal Qoh { get; set; }
        public string Type { get; set; }
        public decimal BatchQty { get; set; }
        public string ExpiryDate { get; set; }
        public string MultiPriceId { get; set; }
        public string Id { get; set; }
        public string NoOfDays { get; set; }
    }

    /// <summary>
    /// Reason code and description pair.
    /// </summary>
    public class TransferInReason
    {
        public string ReasonCode { get; set; }
        public string ReasonDesc { get; set; }
    }
}
