/*
 * Holds two plain classes. StockTakeSqlModel holds one counted item line, and
 * StockTakeSqlModelLocalModel groups many such lines under a location and user.
 */
namespace TalriTra.SqliteModel
{
    public class StockTakeSqlModel
    {
        public string Id { get; set; }
        public string LocCode{ get; set; }
        public string UserId { get; set; }
        public string SkuCode { get; set; }
        public string EanCode { get; set; }
        public string SkuLongName { get; set; }
        public decimal Qty { get; set; }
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
    }

    /// <summary>
    /// The header's LocCode and UserId are separate from the copies on each line, and nothing here
    /// keeps them equal.
    /// </summary>
    public class StockTakeSqlModelLocalModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// This collection starts null, so code must assign one before adding lines. Because it is
        /// an ObservableCollection, it raises change events on add and remove, which lets bound
        /// lists refresh.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<StockTakeSqlModel> JsonData { get; set; }
    }
}
