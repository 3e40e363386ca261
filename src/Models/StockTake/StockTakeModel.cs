/*
 * Stock-take models. StockTakeModel, StockModel and MultiStockTakeModule are notifying rows whose
 * quantity and variance setters raise PropertyChanged only when the new value differs from the old
 * one. StockNewModel, StockTakeMultiModel and StockApprovalModule are submission wrappers: each
 * carries a location and a user with its rows in JsonData, and the multi-user ones also carry an
 * int UniqueId and, for StockTakeMultiModel, a device id. The remaining types are plain lookup and
 * result rows for SKUs, batches and per-user counts.
 */
using System;
using SQLite;
using Xamarin.Forms.Internals;
using TalriTra.ViewModels;
using System.Collections.ObjectModel;

namespace TalriTra.Models.StockTake
{
    /// <summary>
    /// Preserve(AllMembers = true) stops the Xamarin linker from removing members that are reached
    /// only through reflection.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class StockTakeModel : ViewModelBase
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string SkuCode { get; set; }
        private decimal qoh;
        /// <summary>
        /// The setter compares first, so writing an equal value does nothing; decimal equality
        /// treats 5.0 and 5.00 as equal, so a change of scale alone is neither stored nor reported.
        /// </summary>
        public decimal Qoh { get { return this.qoh; } set { if (this.qoh != value) { this.qoh = value; OnPropertyChanged("Qoh"); } } }
        private decimal stockQty;
        /// <summary>
        /// Nullable and not notifying, and nothing here computes it from Qoh and StockQty, so it
        /// holds only what is assigned.
        /// </summary>
        public decimal? Variance { get; set; }
        public decimal StockQty { get { return this.stockQty; } set { if (this.stockQty != value) { this.stockQty = value; OnPropertyChanged("StockQty"); } } }
        public string SkuLongName { get; set; }
        public string EanCode { get; set; }

        
        
    }

    /// <summary>
    /// A non-notifying counterpart with nullable quantities, so null can mean no value, where
    /// StockTakeModel's plain decimals default to 0.
    /// </summary>
    public class StockTakeDataModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string SkuCode { get; set; }
        public decimal? Qoh { get; set; }
        public decimal? StockQty { get; set; }
        public decimal? Variance { get; set; }
    }

    public class StockModel : ViewModelBase
    {
        public string SkuCode { get; set; }
        public string EanCode { get; set; }
        public string SkuLongName { get; set; }
        private decimal qty;
        /// <summary>
        /// Notifies only when the value changes, with the same decimal-equality rule as
        /// StockTakeModel.Qoh.
        /// </summary>
        public decimal Qty { get { return this.qty; } set { if (this.qty != value) { this.qty = value; OnPropertyChanged("Qty"); } } }
        public string HSNCode { get; set; }
        public bool BatchFlag { get; set; } 
        public string BatchType { get; set; }
        public string BatchNo { get; set; }
        /// <summary>
        /// NoOfDays and ExpiryDate are strings, so no date or day arithmetic happens in this type.
        /// </summary>
        public string NoOfDays { get; set; }
        public string ExpiryDate { get; set; }
        public string BatchId { get; set; }
        public string MultipriceId { get; set; }
        public decimal Qoh { get; set; }
        public bool AllowDecimal { get; set; }
        private decimal _Variance;
        /// <summary>
        /// Variance notifies on change, but nothing here derives it from Qty and Qoh.
        /// </summary>
        public decimal Variance { get { return this._Variance; } set { if (this._Variance!=value) { this._Variance =value; OnPropertyChanged("Variance"); } } }
        public decimal BatchQty { get; set; }
    }

    /// <summary>
    /// Has the same shape as StockModel but an int Qty and no notification; putting a decimal
    /// quantity in needs an explicit cast, which truncates, so (int)2.7m gives 2.
    /// </summary>
    public class StockModelBatch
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
    /// SKU lookup row with a bool BatchFlag and batch type, and with AllowDecimal telling whether
    /// fractional quantities apply.
    /// </summary>
    public class StockSkuCodeListdata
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

    /// <summary>
    /// One batch with its own quantity on hand and Id; NoOfDays is a string.
    /// </summary>
    public class StockBatchdata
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

    public class StockNewModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Travels with the counted rows; nothing in this type acts on it.
        /// </summary>
        public bool NonSelectedSKUZero { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<StockModel> JsonData { get; set; }
    }

    /// <summary>
    /// Local batch row with BatchFlag as a string and no Id or Type, unlike StockBatchdata.
    /// </summary>
    public class StockBatchLocaldata
    {
        public string BatchFlag { get; set; }
        public string SKuCode { get; set; }
        public string BatchNo { get; set; }
        public string Expirydate { get; set; }
        public decimal Qoh { get; set; }
        public string NoOfDays { get; set; }
    }

    /// <summary>
    /// Adds DeviceId and UniqueId to location and user, with MultiStockTakeModule rows as the
    /// lines.
    /// </summary>
    public class StockTakeMultiModel
    {
        public string DeviceId { get; set; }
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public int UniqueId { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<MultiStockTakeModule> JsonData { get; set; }

    }

    /// <summary>
    /// Pairs a location with the int UniqueId used by the multi-user wrappers.
    /// </summary>
    public class UniqueIdModel
    {
        public string LocCode { get; set; }
        public int UniqueId { get; set; }
    }

    /// <summary>
    /// StockTakeQty, CurrentQty and Variance are all stored and none is computed here, so Variance
    /// stays whatever value was assigned.
    /// </summary>
    public class AllUsuerdataModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string DisplayName { get; set; }
        public string DeviceId { get; set; }
        public int UniqueId { get; set; }
        public string SkuCode { get; set; }
        public string EanCode { get; set; }
        public string SkuShortName { get; set; }
        public string SkuLongName { get; set; }
        public bool AllowDecimal { get; set; }
        public decimal StockTakeQty { get; set; }
        public decimal CurrentQty { get; set; }
        public string BatchNo { get; set; }
        public decimal Variance { get; set; }
    }

    /// <summary>
    /// The same fields as AllUsuerdataModel plus Qty and Qoh, all plain and not notifying.
    /// </summary>
    public class UserWiseDataModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string DisplayName { get; set; }
        public string DeviceId { get; set; }
        public int UniqueId { get; set; }
        public string SkuCode { get; set; }
        public string EanCode { get; set; }
        public string SkuShortName { get; set; }
        public string SkuLongName { get; set; }
        public bool AllowDecimal { get; set; }
        public decimal StockTakeQty { get; set; }
        public decimal CurrentQty { get; set; }
        public string BatchNo { get; set; }
        public decimal Variance { get; set; }
        public decimal Qty { get; set; }
        public decimal Qoh { get; set; }
    }

    /// <summary>
    /// Wraps a single user id.
    /// </summary>
    public class UserIds
    {
        public string UserId { get; set; }
    }
    /// <summary>
    /// Approval wrapper; JsonData holds AllUsuerdataModel rows, which do not notify.
    /// </summary>
    public class StockApprovalModule
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public int UniqueId { get; set; }
        public bool NonSelectedSKUZero { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<AllUsuerdataModel> JsonData { get; set; }
    }

    /// <summary>
    /// The same members as StockModel plus a string Id; Qty and Variance notify only when their
    /// value changes.
    /// </summary>
    public class MultiStockTakeModule : ViewModelBase
    {
        public string Id { get; set; }
        public string SkuCode { get; set; }
        public string EanCode { get; set; }
        public string SkuLongName { get; set; }
        private decimal qty;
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
        private decimal _Variance;
        public decimal Variance { get { return this._Variance; } set { if (this._Variance != value) { this._Variance = value; OnPropertyChanged("Variance"); } } }
        public decimal BatchQty { get; set; }
    }


    /// <summary>
    /// Carries only identifiers: location, device, user and UniqueId.
    /// </summary>
    public class UserScanStatusModel
    {
        public string LocCode { get; set; }
        public string DeviceId { get; set; }
        public string UserId { get; set; }
        public int UniqueId { get; set; }

    }

}
