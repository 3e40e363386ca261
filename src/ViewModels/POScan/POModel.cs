/*
 * Plain data holders with no logic of their own. POModel carries header strings plus a JsonData
 * collection of PODetailModel lines. Batchnodata pairs a batch number with a location code. Dates
 * are held as strings and no parsing or validation happens here.
 */
using System.Collections.ObjectModel;

namespace TalriTra.ViewModels.POScan
{
    public class POModel
    {
        public string LocCode { get; set; }
        public string InvoiceNo { get; set; }
         public string PoNo { get; set; }
        public string UserId { get; set; }
        public string InvoiceDate { get; set; }

        /// <summary>
        /// ObservableCollection raises change events when lines are added, removed or replaced, but
        /// not when a line's own properties change. The property is null until it is assigned.
        /// </summary>
        public ObservableCollection<PODetailModel> JsonData { get; set; }

    }

    /// <summary>
    /// Every member is an auto-property, so an assignment runs no code inherited from
    /// ViewModelBase. Quantities and money values are decimal, and MBQ, MinExpDays and NoOfDays are
    /// whole numbers.
    /// </summary>
    public class PODetailModel : ViewModelBase
    {
        public string skucode { get; set; }
        public string skuLongName { get; set; }
        public string PONO { get; set; }
        public decimal printQty { get; set; }
        public decimal RecQty { get; set; }
        public int MBQ { get; set; }
        public string HGCode { get; set; }
        public string Expirydate { get; set; }
        public string MfgDate { get; set; }
        public string BatchNo { get; set; }
        public decimal CostPrice { get; set; }
        public decimal SalePrice { get; set; }
        public decimal CGSTPer { get; set; }
        public decimal SGSTPer { get; set; }
        public decimal IGSTPer { get; set; }
        public decimal Tax { get; set; }
        public decimal MRP { get; set; }
        public decimal cessperc { get; set; }
        public string LocCode { get; set; }
        public string LocName { get; set; }
        public string EanCode { get; set; }
        public bool BatchFlag { get; set; }
        public string BatchType { get; set; }
        public int MinExpDays { get; set; }
        public int NoOfDays { get; set; }
        public decimal CQOH { get; set; }
        public bool AllowDecimal { get; set; }
        public decimal ACP { get; set; }
        public string HSNCode { get; set; }
       
        public decimal FreeQTY { get; set; }
        public decimal FreeValue { get; set; }
        public decimal DiscPerc { get; set; }
        public decimal DiscAmountPerPi { get; set; }
        public decimal DiscValue { get; set; }
        public decimal NetValue { get; set; }
        public decimal TotalACP { get; set; }
        public decimal TaxValue { get; set; }
        public decimal GrandTotal { get; set; }
    }


    /// <summary>
    /// Nothing in these classes references this one.
    /// </summary>
    public class Batchnodata
    {
        public string BatchNo { get; set; }
        public string LocCode { get; set; }
    }
}
