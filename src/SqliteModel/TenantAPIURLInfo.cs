/*
 * Defines a sqlite-net table row that holds one tenant's store profile, sign-up contact fields,
 * service URLs, location, printer settings and sync dates, keyed by TenantId through PrimaryKey. A
 * second insert with the same TenantId fails unless it replaces the existing row. Many values that
 * look numeric or date-like are stored as strings, so readers must parse them.
 */
using SQLite;

namespace TalriTra.SqliteModel
{
    public class TenantAPIURLInfo
    {
        [PrimaryKey]
        public string TenantId { get; set; }
        public string StoreName { get; set; }
        public string StoreUrl { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set;}
        public string Password { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string ZIPCode { get; set; }
        public string TimeZone { get; set; }
        public string Phone { get; set; }
        public string Currency { get; set; }
        public string TermsConditions { get; set; }
        public string TenantURL { get; set; }
        public string RegisterIP { get; set; }
        public string StoreType { get; set; }
        public string StoreCount { get; set; }
        public string CountryPhoneCode { get; set; }
        public string Address { get; set; }
        public string SubscriptionType { get; set; }
        public string MarketType { get; set; }
        public string TenantAPIUrl { get; set; }
        public string LocCode { get; set; }
        public string LocName { get; set; }
        public string DeviceInfo { get; set; }
        /// <summary>
        /// POSNo and NetworkPrinterPort are ints and default to 0 when not set, while Port below is
        /// a separate string, and nothing here keeps the two port values in step.
        /// </summary>
        public int POSNo { get; set; }
        public string PrinterType { get; set; }
        public int NetworkPrinterPort { get; set; }
        public string NetworkPrinterAddress { get; set; }
        public string BultoothAddress { get; set; }
        public string StoreLogo { get; set; }
        /// <summary>
        /// LastUpdatedSKUDate and ServerDate are plain strings, so comparing or ordering them as
        /// dates requires parsing with a format that writers and readers agree on.
        /// </summary>
        public string LastUpdatedSKUDate { get; set; }
        public string ServerDate { get; set; }
        public string skucode { get; set; }
        public string PrinterColumn { get; set; }
        public string DesignType { get; set; }
        public string Port { get; set; }
    }
}
