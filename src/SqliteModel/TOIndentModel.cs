/*
 * Holds two plain classes. TOIndentModel is one indent line with item, quantity and batch data,
 * and TOIndentNewModel wraps many lines under LocCode, UserId, ToLoc and an IndentNo.
 */
using System;

namespace TalriTra.SqliteModel
{
    public class TOIndentModel
    {
        public string Id { get; set; }
        public string LocCode{ get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// This property is spelled SKUCode, unlike SkuCode in the other models, which matters to
        /// any case-sensitive name mapping.
        /// </summary>
        public string SKUCode { get; set; }
        public decimal Qty { get; set; }
        public string EanCode { get; set; }
        public string HSNCode { get; set; }
        public bool BatchFlag { get; set; }
        public string BatchType { get; set; }
        public string BatchNo { get; set; }
        public string NoOfDays { get; set; }
        public string ExpiryDate { get; set; }        
        public string SkuLongName { get; set; }
        /// <summary>
        /// QOH and IndentQty are Nullable, so null means no value was set, which is distinct from
        /// zero.
        /// </summary>
        public Nullable<decimal> QOH { get; set; }
        public Nullable<decimal> IndentQty { get; set; }
        public string BatchId { get; set; }
        public string MultipriceId { get; set; }
        /// <summary>
        /// IndentNo appears on each line as well as on the header, and nothing here keeps the line
        /// copies equal to the header's.
        /// </summary>
        public string IndentNo { get; set; }
    }
    public class TOIndentNewModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string ToLoc { get; set; }
        public string IndentNo { get; set; }
        /// <summary>
        /// This list starts null and must be assigned before lines are added.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TOIndentModel> JsonData { get; set; }
    }
}
