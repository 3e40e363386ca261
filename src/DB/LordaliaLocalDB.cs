using System.Collections.Generic;
using System.Linq;
using SQLite;
using TalriTra.Interfaces;
using TalriTra.SqliteModel;
using Xamarin.Forms;
using TalriTra.Models.StockTake;
using System.Collections.ObjectModel;
using TalriTra.Helpers;

namespace TalriTra.DB
{
    /// <summary>
    /// The phone's local SQLite database: the registered tenant, the configuration and the lines
    /// the modules keep while the phone is offline. The connection comes from the platform's
    /// ISqLiteConnection.
    /// </summary>
    public class LordaliaLocalDB
    {
        /// <summary>
        /// Created on first use and shared by every caller; the class holds no state of its own
        /// besides the static session values.
        /// </summary>
        private static LordaliaLocalDB instance;
        public static LordaliaLocalDB Instance
        {
            get { return instance ?? (instance = new LordaliaLocalDB()); }
        }

        #region signed-in session
        /// <summary>
        /// The signed-in session values live only in memory. They are static, so every view model
        /// reads the same values, and nothing in this class writes them to the database.
        /// </summary>
        public static string UserId { get; set; }
        public static TenantAPIURLInfo Tenantdata { get; set; }
        public static bool WeightBarcodeEnable { get; set; }
        public static int BarcodeLength { get; set; }
        public static int CheckIsDigitLength { get; set; }
        #endregion

        /// <summary>
        /// Each access asks the platform's ISqLiteConnection for a connection. Methods that run a
        /// transaction take it once into a local, so the delete and the insert run on the same
        /// connection object.
        /// </summary>
        private SQLiteConnection Database
        {
            get { return DependencyService.Get<ISqLiteConnection>().GetConnection(); }
        }

        /// <summary>
        /// Creates the tables that do not exist yet.
        /// </summary>
        public void InitLocalDB()
        {
            // sqlite-net's CreateTable creates a missing table and adds columns for new
            // properties. It never drops a column, so calling this on every start keeps existing
            // rows.
            SQLiteConnection db = Database;
            db.CreateTable<TenantAPIURLInfo>();
            db.CreateTable<ConfigLocal>();
            db.CreateTable<ShelfLabelSqlModel>();
            db.CreateTable<IndentSqlModel>();
            db.CreateTable<StockTakeSqlModel>();
            // StockTakeModel holds the count sheet's lines and is a separate table from
            // StockTakeSqlModel, so clearing one module never touches the other.
            db.CreateTable<StockTakeModel>();
            db.CreateTable<TOSqlModel>();
            db.CreateTable<TISqlModel>();
            db.CreateTable<LPOSqlModelLocal>();
            db.CreateTable<PRNSqlModel>();
            db.CreateTable<TOIndentModel>();
            db.CreateTable<MultiStockTakeModule>();
            db.CreateTable<AuditController.AuditMobile>();
        }

        #region tenant
        public TenantAPIURLInfo GetTenantAPIURLInfo()
        {
            // Null until a tenant has been saved. Callers that read TenantAPIUrl or LocCode from
            // it need a registered tenant first.
            return Database.Table<TenantAPIURLInfo>().FirstOrDefault();
        }

        /// <summary>
        /// Keeps the registered tenant as the only row.
        /// </summary>
        public void SaveTenantAPIURLInfo(TenantAPIURLInfo tenant)
        {
            SQLiteConnection db = Database;
            // Delete and insert run in one transaction, so a failed insert leaves the previous
            // tenant in place instead of an empty table.
            db.RunInTransaction(() =>
            {
                db.DeleteAll<TenantAPIURLInfo>();
                db.Insert(tenant);
            });
        }
        #endregion

        #region configuration
        /// <summary>
        /// Replaces the stored configuration with the server's.
        /// </summary>
        public void UpdateConfigurationListUpdateAsync(List<ConfigLocal> configuration)
        {
            SQLiteConnection db = Database;
            // Same replace-in-a-transaction pattern as the tenant. An empty list leaves no
            // configuration rows at all.
            db.RunInTransaction(() =>
            {
                db.DeleteAll<ConfigLocal>();
                db.InsertAll(configuration);
            });
        }

        public List<ConfigLocal> GetConfigureData()
        {
            return Database.Table<ConfigLocal>().ToList();
        }
        #endregion

        #region shelf label
        /// <summary>
        /// The Insert methods in this class append. Rows already stored stay, so to replace a
        /// module's set, call its delete method first.
        /// </summary>
        public void InsertShelfLabelLocalData(IEnumerable<ShelfLabelSqlModel> rows)
        {
            Database.InsertAll(rows);
        }

        public List<ShelfLabelSqlModel> GetShelfLableLocalData()
        {
            return Database.Table<ShelfLabelSqlModel>().ToList();
        }

        public void ShelfLabelDelete()
        {
            Database.DeleteAll<ShelfLabelSqlModel>();
        }
        #endregion

        #region indent
        public void InsertIndentLocalData(IEnumerable<IndentSqlModel> rows)
        {
            Database.InsertAll(rows);
        }

        public List<IndentSqlModel> GetIndentLocalData()
        {
            return Database.Table<IndentSqlModel>().ToList();
        }

        /// <summary>
        /// Deletes the saved indent lines.
        /// </summary>
        public void DeleteStudent()
        {
            Database.DeleteAll<IndentSqlModel>();
        }
        #endregion

        #region stock take
        public void InsertStockTakeLocalData(IEnumerable<StockTakeSqlModel> rows)
        {
            Database.InsertAll(rows);
        }

        public List<StockTakeSqlModel> GetStockLocalData()
        {
            return Database.Table<StockTakeSqlModel>().ToList();
        }

        public void DeleteStockLocalData()
        {
            Database.DeleteAll<StockTakeSqlModel>();
        }

        /// <summary>
        /// The count sheet's lines (Views/Indent/StockTakePage), kept apart from the other modules'.
        /// </summary>
        public void InsertStockCountLocalData(IEnumerable<StockTakeModel> rows)
        {
            Database.InsertAll(rows);
        }

        public List<StockTakeModel> GetStockCountLocalData()
        {
            return Database.Table<StockTakeModel>().ToList();
        }

        public void DeleteStockCountLocalData()
        {
            Database.DeleteAll<StockTakeModel>();
        }
        #endregion

        #region transfer out
        public List<TOSqlModel> GetTOLocalData()
        {
            return Database.Table<TOSqlModel>().ToList();
        }

        public void DeleteTOLocalData()
        {
            Database.DeleteAll<TOSqlModel>();
        }

        public void InsertTOLocalData(IEnumerable<TOSqlModel> rows)
        {
            Database.InsertAll(rows);
        }
        #endregion

        #region transfer in
        public List<TISqlModel> GetTILocalData()
        {
            return Database.Table<TISqlModel>().ToList();
        }

        public void DeleteTILocalData()
        {
            Database.DeleteAll<TISqlModel>();
        }

        public void InsertTILocalData(IEnumerable<TISqlModel> rows)
        {
            Database.InsertAll(rows);
        }
        #endregion

        #region LPO: lines saved while offline
        public void InsertLPOData(ObservableCollection<LPOSqlModelLocal> lines)
        {
            Database.InsertAll(lines);
        }

        public List<LPOSqlModelLocal> GetLPOLocalData()
        {
            return Database.Table<LPOSqlModelLocal>().ToList();
        }

        public void LPODelete()
        {
            Database.DeleteAll<LPOSqlModelLocal>();
        }
        #endregion

        #region PRN: lines saved while offline
        public void InsertPRNData(ObservableCollection<PRNSqlModel> lines)
        {
            Database.InsertAll(lines);
        }

        public List<PRNSqlModel> GetPRNLocalData()
        {
            return Database.Table<PRNSqlModel>().ToList();
        }

        public void PRNDelete()
        {
            Database.DeleteAll<PRNSqlModel>();
        }
        #endregion

        #region transfer out with indent
        /// <summary>
        /// The lines of a transfer out with indent saved while offline; the rows of one save share their Id.
        /// </summary>
        public void InsertTOIndentLocalData(ObservableCollection<TOIndentModel> lines)
        {
            Database.InsertAll(lines);
        }

        public List<TOIndentModel> GetTOIndentLocalData()
        {
            return Database.Table<TOIndentModel>().ToList();
        }

        public void DeleteTOIndentLocalData()
        {
            Database.DeleteAll<TOIndentModel>();
        }
        #endregion

        #region multi-user stock take
        /// <summary>
        /// The lines this user counted in the open session, kept as they change; Id tells one line from another.
        /// </summary>
        public ObservableCollection<MultiStockTakeModule> GetMultiStockLocalData()
        {
            // Reads the whole table into a new collection each call. Changing that collection does
            // not change the table.
            return new ObservableCollection<MultiStockTakeModule>(Database.Table<MultiStockTakeModule>().ToList());
        }

        /// <summary>
        /// The lines of the item with that SKU or EAN code.
        /// </summary>
        public List<MultiStockTakeModule> GetMultiStockLocalData(string code)
        {
            // A null code throws here. Both sides are lowered, so the match ignores case, and a
            // null SkuCode or EanCode is treated as empty. An empty code therefore matches rows
            // whose SKU or EAN is null or empty.
            string lower = code.ToLower();
            // The whole table is loaded and then filtered in memory.
            return Database.Table<MultiStockTakeModule>().ToList()
                .Where(a => (a.SkuCode ?? "").ToLower() == lower || (a.EanCode ?? "").ToLower() == lower).ToList();
        }

        public void InsertMultiStockTakeLocalData(MultiStockTakeModule line)
        {
            Database.Insert(line);
        }

        /// <summary>
        /// Replaces the stored lines with the whole count.
        /// </summary>
        public void InsertMultiStockTakeLocalDataTotal(ObservableCollection<MultiStockTakeModule> lines)
        {
            SQLiteConnection db = Database;
            // An empty collection leaves the table empty, which is how a cleared count is stored.
            db.RunInTransaction(() =>
            {
                db.DeleteAll<MultiStockTakeModule>();
                db.InsertAll(lines);
            });
        }

        public void DeleteMultiStockLocalDataSingle(string id)
        {
            // Removes every row with that Id. An Id that matches nothing deletes nothing.
            Database.Table<MultiStockTakeModule>().Delete(a => a.Id == id);
        }

        public void DeleteMultiStockLocalData()
        {
            Database.DeleteAll<MultiStockTakeModule>();
        }
        #endregion

        #region audit
        public void InsertAuditLocalData(AuditController.AuditMobile row)
        {
            Database.Insert(row);
        }

        public ObservableCollection<AuditController.AuditMobile> GetAuditLocalData()
        {
            return new ObservableCollection<AuditController.AuditMobile>(Database.Table<AuditController.AuditMobile>().ToList());
        }

        public void DeleteAuditStockLocalData()
        {
            Database.DeleteAll<AuditController.AuditMobile>();
        }
        #endregion
    }
}
