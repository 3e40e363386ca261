/*
 * Models for the PRN screens: PRNModel is the header (location, invoice, user, vendor, date) and
 * carries its line items as PRNSkucodelist entries in JsonData. The remaining types are plain
 * lookup rows for batch numbers, vendors, reasons and batches. None of them raises property change
 * notifications.
 */
using TalriTra;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;
using TalriTra.ViewModels;
namespace TalriTra.Models.PRNModel
{
    /// <summary>
    /// Declares no members.
    /// </summary>
    public class PRNModules
    {
    }



    public class PRNModel 
    {

        public string LocCode { get; set; }
        public string InvoiceNo { get; set; }
        public string UserId { get; set; }
        public string Vendor { get; set; }
        public string InvoiceDate { get; set; }

        /// <summary>
        /// ObservableCollection reports added and removed lines to a bound list, but edits to a
        /// line's properties are not reported because PRNSkucodelist does not notify.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PRNSkucodelist> JsonData { get; set; }
    }

    /// <summary>
    /// Has the same tax, price and batch fields as an LPO line, plus the quantity on hand, a reason
    /// pair and per-item discount values.
    /// </summary>
    public class PRNSkucodelist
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
        /// The same code and description pair as PRNRemarks, so a chosen remark can be copied onto
        /// the line.
        /// </summary>
        public string ReasonCode { get; set; }
        public string ReasonDesc { get; set; }
        public decimal DiscItemVal { get; set; }
        public decimal DiscAmtPerPc { get; set; }
    }


    /// <summary>
    /// Pairs a batch number with a location and has no SKU code.
    /// </summary>
    public class Batchnodata
    {
        public string BatchNo { get; set; }
        public string LocCode { get; set; }

    }

    public class PRNVendor
    {

        public string VendorCode { get; set; }
        public string VendorName { get; set; }
        public string VendorType { get; set; }

    }

    public class PRNRemarks
    {
        public string ReasonDesc { get; set; }
        public string ReasonCode { get; set; }

    }

    public class PRNBatchNo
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
