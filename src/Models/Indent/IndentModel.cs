using System.Collections.ObjectModel;
using TalriTra.ViewModels;

namespace TalriTra.Models.Indent
{
    /// <summary>
    /// One line of an indent: the item asked for and its quantity. A pack row keeps the code of
    /// its other pack in ParentSkuCode, so a scan of either code finds the row.
    /// </summary>
    public class IndentModel : ViewModelBase
    {
        private decimal quantity;
        public string SkuCode { get; set; } = "";
        public string SkuLongName { get; set; } = "";
        public string EanCode { get; set; } = "";
        public decimal Quantity { get { return this.quantity; } set { if (this.quantity != value) { this.quantity = value; OnPropertyChanged("Quantity"); } } }
        public bool AllowDecimal { get; set; }
        public string ParentSkuCode { get; set; } = "";
        public bool PackItem { get; set; }
        public string PackType { get; set; } = "";
    }

    /// <summary>
    /// The server's answer for a scanned code: the item and, for a pack, its parent or child pack.
    /// </summary>
    public class SkuList
    {
        public string SkuCode { get; set; }
        public string SkuLongName { get; set; }
        public string EanCode { get; set; }
        public bool AllowDecimal { get; set; }
        public bool PackItem { get; set; }
        public string PackType { get; set; }
        public string ParentSku { get; set; }
        public string ParentSkuLongName { get; set; }
        public string ParentEanCode { get; set; }
        public string ChildPackSkuCode { get; set; }
    }

    /// <summary>
    /// Request body of an indent post; JsonData carries the lines.
    /// </summary>
    public class IndentNewModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public ObservableCollection<IndentModel> JsonData { get; set; }
    }
}
