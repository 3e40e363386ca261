/*
 * Defines an item master row for the sqlite-net SQLite library. The PrimaryKey attribute makes Id
 * the table key, so inserting a second row with the same Id fails unless an insert-or-replace call
 * is used. Flags and measures are Nullable, so a value that was never set stays null instead of
 * becoming false or zero.
 */
using SQLite;
using System;

namespace TalriTra.SqliteModel
{
    public class SKUDetailsLocal
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string TenantId { get; set; }
        public string LocCode { get; set;}
        public string SkuCode { get; set; }
        public string SkuLongName { get; set; }
        public string SkuShortName { get; set; }
        public string GroupCode { get; set; }
        public string HG_Group { get; set; }
        public string BrandCode { get; set; }
        public string MfgCode { get; set; }
        public string VendorCode { get; set; }
        public string TaxCode { get; set; }
        public string UnitCode { get; set; }
        public Nullable<bool> OpenRate { get; set; }
        public Nullable<bool> Kit { get; set; }
        public Nullable<bool> Discountable { get; set; }
        public Nullable<bool> Combi { get; set; }
        public Nullable<bool> NonInv { get; set; }
        /// <summary>
        /// CaseQty, InnerCase, QOH and the cess fields are float rather than the decimal used by
        /// the line models, so copying between them needs an explicit conversion and can lose
        /// precision.
        /// </summary>
        public Nullable<float> CaseQty { get; set; }
        public Nullable<float> InnerCase { get; set; }
        public Nullable<float> QOH { get; set; }
        /// <summary>
        /// EanNumber is a nullable bool flag that is separate from the EanCode string, and nothing
        /// ties the two together.
        /// </summary>
        public Nullable<bool> EanNumber { get; set; }
        public string EanCode { get; set; }
        public Nullable<bool> AllowDecimal { get; set; }
        public string HSNCode { get; set; }
        public Nullable<float> CessPerPc { get; set; }
        public Nullable<float> CessPerc { get; set; }
        public string ItemDescLanguage { get; set; }
        public string ImagePath { get; set; }
        public string ChageBy { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// Both dates are nullable, so a row without them stays null instead of holding
        /// DateTime.MinValue.
        /// </summary>
        public Nullable<DateTime> CreatedDate { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
    }
}
