/*
 * Plain record of a user account: location code, user and display names, id, password, role, email
 * and profile URL. It has no behaviour or notification.
 */
namespace TalriTra.Models
{
    public class UserInfo
    {
        public string LocCode { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }
        public string RoleId { get; set; }
        public string RoleName { get; set; }
        public string EmailId { get; set; }
        public string ProfileUrl { get; set; }
    }
}
