/*
 * Tracks shelf-label progress for one item, location and user with three independent flags for
 * scanned, printed and stuck, each false until set.
 */
namespace TalriTra.SqliteModel
{
    public class ShelfLabelSqlModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string SkuCode { get; set; }
        public string EanCode { get; set; }
        public string SkuLongName { get; set; }
        public bool Scannedstatus { get; set; }
        public bool Printstatus { get; set; }
        public  bool Stickstatus { get;set; }
    }
}
