/*
 * Defines a sqlite-net table row that records one role-module access entry for a user, keyed by
 * RoleModuleId through PrimaryKey, so each RoleModuleId can appear only once.
 */
using SQLite;

namespace TalriTra.SqliteModel
{
    public class UserAccessLocal
    {
        [PrimaryKey]
        public string RoleModuleId { get; set; }
        public string RoleId { get; set; }
        public string ModuleName { get; set; }
        public string SubModuleName { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string RoleName { get; set; }
        public string LocCode { get; set; }
        /// <summary>
        /// IsAccess is false until set, so a row created without assigning it stores false.
        /// </summary>
        public bool IsAccess { get; set; }
    }
}
