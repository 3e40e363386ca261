using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SQLite;
using TalriTra.Helpers;
using TalriTra.Interfaces;
using TalriTra.Models.StockTake;
using TalriTra.SqliteModel;
using Xamarin.Forms;

namespace TalriTra.DB
{
    /// <summary>
    /// The phone's local SQLite database: the registered tenant, the configuration and the lines
    /// the modules keep while the phone is offline. The connection comes from the platform's
    /// ISqLiteConnection.
    /// </summary>
    public class LordaliaLocalDB
    {
        private static LordaliaLocalDB instance;
        public static LordaliaLocalDB Instance
        {
            get { return instance ?? (instance = new LordaliaLocalDB()); }
        }

        #region signed-in session
        public static string UserId { get; set; }
        public static TenantAPIURLInfo Tenantdata { get; set; }
        public static bool WeightBarcodeEnable { get; set; }
        public static int BarcodeLength { get; set; }
        public static int CheckIsDigitLength { get; set; }
        #endregion

        private SQLiteConnection Database
        {
            get { return DependencyService.Get<ISqLiteConnection>().GetConnection(); }
        }

        /// <summary>
        /// Creates the tables that do not exist yet.
        /// </summary>
        public void InitLocalDB()
        {
            SQLiteConnection db = Database;
            db.CreateTable<TenantAPIURLInfo>();
            db.CreateTable<ConfigLocal>();
            db.CreateTable<TOIndentModel>();
            db.CreateTable<MultiStockTakeModule>();
            db.CreateTable<AuditController.AuditMobile>();
        }

        #region tenant
        public TenantAPIURLInfo GetTenantAPIURLInfo()
        {
            return Database.Table<TenantAPIURLInfo>().FirstOrDefault();
        }

        /// <summary>
        /// Keeps the registered tenant as the only row.
        /// </summary>
        public void SaveTenantAPIURLInfo(TenantAPIURLInfo tenant)
        {
            SQLiteConnection db = Database;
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
            return new ObservableCollection<MultiStockTakeModule>(Database.Table<MultiStockTakeModule>().ToList());
        }

        /// <summary>
        /// The lines of the item with that SKU or EAN code.
        /// </summary>
        public List<MultiStockTakeModule> GetMultiStockLocalData(string code)
        {
            string lower = code.ToLower();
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
            db.RunInTransaction(() =>
            {
                db.DeleteAll<MultiStockTakeModule>();
                db.InsertAll(lines);
            });
        }

        public void DeleteMultiStockLocalDataSingle(string id)
        {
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
