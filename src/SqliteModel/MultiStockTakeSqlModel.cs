/*
 * Holds one counted item line, with optional batch details, under a string Id as plain settable
 * properties. Nothing here validates or links the fields.
 */
namespace TalriTra.SqliteModel
{
    public class MultiStockTakeSqlModel
    {
        public string Id { get; set; }
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string SkuCode { get; set; }
        public string EanCode { get; set; }
        public string SkuLongName { get; set; }
        /// <summary>
        /// Qty and Qoh are separate decimals, and this class neither compares nor derives one from
        /// the other.
        /// </summary>
        public decimal Qty { get; set; }
        public string HSNCode { get; set; }
        public bool BatchFlag { get; set; }
        public string BatchType { get; set; }
        public string BatchNo { get; set; }
        /// <summary>
        /// NoOfDays is a string here, not an int, so callers must convert it before doing
        /// arithmetic.
        /// </summary>
        public string NoOfDays { get; set; }
        public string ExpiryDate { get; set; }
        public string BatchId { get; set; }
        public string MultipriceId { get; set; }
        public decimal Qoh { get; set; }
        public bool AllowDecimal { get; set; }
        public decimal BatchQty { get; set; }
    }
}
