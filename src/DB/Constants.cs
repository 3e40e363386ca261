namespace TalriTra.DB
{
    /// <summary>
    /// Base URL of the back end that the app calls: the registration server until a tenant is
    /// registered, then the tenant's API URL.
    /// </summary>
    public static class Constants
    {
        public static string ApplicationURL { get; set; }
    }
}
