namespace TalriTra.Models.GRNList
{
    /// <summary>
    /// A GRN waiting to be stacked, as the GRN list shows it.
    /// </summary>
    public class GRNListModel
    {
        public string GrnNo { get; set; }
        public string InvoiceNo { get; set; }
        public string VendorName { get; set; }
    }

    /// <summary>
    /// One line of a GRN to stack: the item, its rack, the received quantity (Qty) and the
    /// quantity put on the rack so far (UserQty). Status is "A" while the GRN is open.
    /// </summary>
    public class GRNModel
    {
        public int Sno { get; set; }
        public string SkuCode { get; set; }
        public string RackMap { get; set; }
        public decimal Qty { get; set; }
        public decimal UserQty { get; set; }
        public string Status { get; set; }
    }
}
