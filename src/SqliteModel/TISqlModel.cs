/*
 * Holds one item line linked to a TOutNo, with quantities, Qoh, remarks and batch details, as
 * plain settable properties with no checks.
 */
namespace TalriTra.SqliteModel
{
    public class TISqlModel
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string SkuCode { get; set; }
        public string SkuLongName { get; set; }
        public string Remarks { get; set; }
        public decimal Qoh { get; set; }
        public string EanCode { get; set; }
        public string HSNCode { get; set; }
        public string TOutNo { get; set; }
        public string LocCode { get; set; }
        /// <summary>
        /// Quantity and Qty are two separate decimals, and this class neither copies one into the
        /// other nor checks that they match.
        /// </summary>
        public decimal Quantity { get; set; }
        public decimal Qty { get; set; }
        public bool BatchFlag { get; set; }
        public string BatchNo { get; set; }
        public string BatchType { get; set; }
        public decimal BatchQty { get; set; }
        public string ExpiryDate { get; set; }
        public string MultiPriceId { get; set; }
        public string BatchId { get; set; }
        /// <summary>
        /// NoOfDays and ExpiryDate are strings, so callers must parse them before doing date or day
        /// arithmetic.
        /// </summary>
        public string NoOfDays { get; set; }
        public bool AllowDecimal { get; set; }
    }
}
