namespace TalriTra.SqliteModel
{
    /// <summary>
    /// Indent line kept on the phone while it is offline. Id is the label shared by every line of
    /// one save, so it is no key.
    /// </summary>
    public class IndentSqlModel
    {
        public string Id { get; set; }
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string SkuCode { get; set; }
        public string SkuLongName { get; set; }
        public string EanCode { get; set; }
        public decimal Quantity { get; set; }
        public bool AllowDecimal { get; set; }
        public string ParentSkuCode { get; set; }
        public bool PackItem { get; set; }
        public string PackType { get; set; }
    }
}
