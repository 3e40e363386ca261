/*
 * Carries one item line of price, tax percentages, quantities, discounts and batch data as plain
 * settable properties with no logic. Nothing here checks that the values agree: CGSTPerc,
 * SGSTPerc, CessPerc, IGSTPerc and TaxPerc are stored independently, so any sum of them, or choice
 * among them, is made by the code that fills or reads the object.
 */
namespace TalriTra.SqliteModel
{
    public class LPOSqlModelLocal
    {
        public decimal CGSTPerc { get; set; }
        public decimal SGSTPerc { get; set; }
        public decimal CessPerc { get; set; }
        public decimal IGSTPerc { get; set; }
        public string SkuLongName { get; set; }
        public string LocCode { get; set; }
        public string SkuCode { get; set; }
        /// <summary>
        /// Nothing here enforces this flag, so a fractional QTY, FreeQTY or BatchQTY is stored
        /// either way.
        /// </summary>
        public bool AllowDecimal { get; set; }
        public decimal ACP { get; set; }
        public decimal CostPrice { get; set; }
        public decimal MRP { get; set; }
        public decimal SalePrice { get; set; }
        public string TaxCode { get; set; }
        public string EanCode { get; set; }
        public string HSNCode { get; set; }
        public decimal TaxPerc { get; set; }
        public bool BatchFlag { get; set; }
        public string Type { get; set; }
        public int MinimumExpiryDays { get; set; }
        public int NoOfDays { get; set; }
        public decimal Threshold { get; set; }
        public decimal QTY { get; set; }
        public decimal FreeQTY { get; set; }
        public decimal DiscPerc { get; set; }
        public decimal DiscPerPC { get; set; }
        public string BatchNo { get; set; }
        /// <summary>
        /// Expirydate and ManfactureDate are strings, not DateTime, so their format is whatever the
        /// writer supplies and each reader must parse them.
        /// </summary>
        public string Expirydate { get; set; }
        public decimal BatchQTY { get; set; }
        public string ManfactureDate { get; set; }
    }
}
