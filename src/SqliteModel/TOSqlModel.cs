/*
 * Pairs a per-item line class with TOLocalModel. TOLocalModel wraps many lines under a source
 * location, user, destination ToLoc and Remarks in an ObservableCollection, which is null until
 * assigned.
 */
namespace TalriTra.SqliteModel
{
    /// <summary>
    /// Transfer-out line kept on the phone while it is offline.
    /// </summary>
    public class TOSqlModel
    {
        public string Id { get; set; }
        public string LocCode { get; set; }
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
        /// <summary>
        /// Qoh, Qty and BatchQty are independent decimals, and this class does not check Qty
        /// against either of them.
        /// </summary>
        public decimal Qoh{ get; set; }
        /// <summary>
        /// AllowDecimal is only a stored flag, so fractional quantities are kept whether it is true
        /// or false.
        /// </summary>
        public bool AllowDecimal { get; set; }
        public decimal BatchQty { get; set; }
    }

    public class TOLocalModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string ToLoc { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// Each line also carries its own LocCode and UserId, which are not synced with these
        /// header values.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TOSqlModel> JsonData { get; set; }
    }
}
