using System.Collections.ObjectModel;

namespace TalriTra.Models.LPOModel
{
    /// <summary>
    /// A local purchase as posted: the location, the user, the vendor, its invoice number and the lines.
    /// </summary>
    public class LPOModelPost
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string Vendor { get; set; }
        public string InvoiceNo { get; set; }
        public ObservableCollection<LPOSkucodelist> JsonData { get; set; }
    }
}
