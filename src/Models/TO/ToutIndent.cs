/*
 * Indent-based transfer-out models: ToutIndent is the notifying line, and TOIndentNewModel
 * collects those lines with the destination location and indent number. ToutIndentData is the
 * plain indent row. ToutIndentBatchData and ToutIndentNo are lookup rows.
 */
using System;
using TalriTra.ViewModels;

namespace TalriTra.Models.TO
{
    public class ToutIndent : ViewModelBase
    {
        private decimal qty;
        public string SKUCode { get; set; }
        /// <summary>
        /// Notifies only when the value changes.
        /// </summary>
        public decimal Qty { get { return this.qty; } set { if (this.qty != value) { this.qty = value; OnPropertyChanged("Qty"); } } }
        public string EanCode { get; set; }
        public string HSNCode { get; set; }
        public bool BatchFlag { get; set; }
        public string BatchType { get; set; }
        public string BatchNo { get; set; }
        public string NoOfDays { get; set; }

        public string ExpiryDate { get; set; }
        public string SkuLongName { get; set; }
        /// <summary>
        /// QOH, IndentQty and BatchQTY are nullable here, while ToutIndentData holds QOH as a
        /// decimal and IndentQty as an int; an int converts to decimal? implicitly, but going back
        /// needs a null check and a cast.
        /// </summary>
        public decimal? QOH { get; set; }
        public decimal? IndentQty { get; set; }
        public string BatchId { get; set; }
        public string MultipriceId { get; set; }
        public bool AllowDecimal { get; set; }
        public string FromLoc { get; set; }
        public decimal? BatchQTY { get; set; }
    }



    /// <summary>
    /// Batch lookup row without an SKU code.
    /// </summary>
    public class ToutIndentBatchData
    {
        public string BatchNo { get; set; }
        public string Type { get; set; }
        public string Expirydate { get; set; }
        public decimal Qoh { get; set; }
        public string NoOfDays { get; set; }
        public string Id { get; set; }

    }

    public class ToutIndentData
    {
        public string IndentNo { get; set; }
        public string SKUCode { get; set; }
        public string EanCode { get; set; }
        public string SkuLongName { get; set; }
        public decimal QOH { get; set; }
        /// <summary>
        /// Both quantities are ints, so they cannot hold fractions even where ToutIndent allows
        /// decimals.
        /// </summary>
        public int IndentQty { get; set; }
        public int IndentPickerQty { get; set; }
        public bool BatchFlag { get; set; }
        public string BatchNo { get; set; }
        public string BatchType { get; set; }
        public decimal BatchQty { get; set; }
        public string Expirydate { get; set; }
    }
    public class ToutIndentNo
    {
        /// <summary>
        /// Wraps a single indent number.
        /// </summary>
        public string IndentNo { get; set; }
    }

    public class TOIndentNewModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string ToLoc { get; set; }
        public string IndentNo { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<ToutIndent> JsonData { get; set; }
    }

}
