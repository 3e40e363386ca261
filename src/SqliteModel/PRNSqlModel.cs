/*
 * Holds one item line with prices, tax percentages, quantity, discounts, batch details and a
 * reason code with its description, as plain settable properties with no logic.
 */
using System;

namespace TalriTra.SqliteModel
{
    public class PRNSqlModel
    {
        public decimal Qoh { get; set; }
        public decimal CGSTPerc { get; set; }
        public decimal SGSTPerc { get; set; }
        public decimal CessPerc { get; set; }
        public decimal IGSTPerc { get; set; }
        public string SkuLongName { get; set; }
        public string LocCode { get; set; }
        public string SkuCode { get; set; }
        public bool AllowDecimal { get; set; }
        public decimal ACP { get; set; }
        public decimal CostPrice { get; set; }
        public decimal MRP { get; set; }
        public decimal SalePrice { get; set; }
        /// <summary>
        /// This property is spelled taxcode in lower case, while the other models use TaxCode, so
        /// any case-sensitive name-based mapping must match this exact spelling.
        /// </summary>
        public string taxcode { get; set; }
        public string EanCode { get; set; }
        public string HSNCode { get; set; }
        public decimal TaxPerc { get; set; }
        public bool BatchFlag { get; set; }
        public decimal QTY { get; set; }
        public decimal DiscPerc { get; set; }
        public decimal DiscPerPC { get; set; }
        public string BatchNo { get; set; }
        public string Expirydate { get; set; }
        public decimal BatchQTY { get; set; }
        public string Type { get; set; }
        public int NoOfDays { get; set; }
        /// <summary>
        /// ReasonCode and ReasonDesc are stored side by side, and nothing here keeps the
        /// description in step with the code.
        /// </summary>
        public string ReasonCode { get; set; }
        public string ReasonDesc { get; set; }
    }
}
