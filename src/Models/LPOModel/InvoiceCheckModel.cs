namespace TalriTra.Models.LPOModel
{
    /// <summary>
    /// An invoice number already received from the vendor, so that it is not received twice.
    /// </summary>
    public class InvoiceCheckModel
    {
        public string SalesInvNo { get; set; }
    }
}
