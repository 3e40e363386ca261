/*
 * Plain property types for the LPO screens: a vendor entry, an SKU line and a batch row for one
 * SKU. None of them raises change notifications, so a view bound to one is not refreshed when code
 * edits it after binding.
 */
using TalriTra;
using System;
using Xamarin.Forms.Internals;
using TalriTra.ViewModels;
namespace TalriTra.Models.LPOModel
{
    /// <summary>
    /// Declares no members.
    /// </summary>
    public class LPOModules
    {
    }


    public class LPOVendor  
    {

        public string VendorCode { get; set; }
        public string VendorName { get; set; }
        public string VendorType { get; set; }

    }

   

    /// <summary>
    /// Holds catalogue data (tax percentages, cost, sale and MRP prices, codes) and entry data
    /// (QTY, FreeQTY, discounts, batch and dates) together, so one instance carries both the
    /// looked-up SKU and what was entered for it.
    /// </summary>
    public class LPOSkucodelist 
    {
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
        /// Both dates are strings and no format is enforced here, so whoever reads them must parse
        /// them.
        /// </summary>
        public string Expirydate { get; set; }
        public string ManfactureDate { get; set; }
    }

    
    /// <summary>
    /// One batch of an SKU, with its own quantity and Id next to the flag and type it shares with
    /// the SKU line.
    /// </summary>
    public class LPOBatchNo
    {
        public bool BatchFlag { get; set; }
        public string SKuCode { get; set; }
        public string BatchNo { get; set; }
        public string Expirydate { get; set; }
        public decimal BatchQTY { get; set; }
        public string Type { get; set; }
        public int NoOfDays { get; set; }
        public string Id { get; set; }
    }
}
