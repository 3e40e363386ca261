// Part of the server stand-in: tenant registration, the user access check, login and the configuration.
namespace ServerStandIn;

public static class CoreEndpoints
{
    public static void MapCore(this WebApplication app, Inventory inventory)
    {
        // The tenant's row as the app keeps it; its API and report site are this server.
        app.MapGet("/api/TenantAPI/Get", (HttpRequest request, string strTenantId) =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.Tenants.Where(t => Inventory.Same(t.TenantId, strTenantId)).Select(t => new
                {
                    t.TenantId, t.StoreName, t.Country, t.LocCode, t.LocName, t.StoreLogo,
                    TenantAPIUrl = Wire.Self(request),
                    TenantURL = Wire.Self(request),
                }));
        });

        // Plain true or false: a user of that location with that password.
        app.MapGet("/api/Login/Get", (string strLocCode, string strUserId, string strPassword) =>
        {
            lock (inventory.Gate)
            {
                bool valid = inventory.Users.Any(u => Inventory.Same(u.UserName, strUserId) && u.Password == strPassword && Inventory.Same(u.LocCode, strLocCode));
                return Results.Text(valid ? "true" : "false");
            }
        });

        // The user with that name and password, whatever the location ("[]" when none).
        app.MapGet("/api/LordaliaInvertryAPI/Get", (string strUserName, string strPassword) =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.Users.Where(u => Inventory.Same(u.UserName, strUserName) && u.Password == strPassword).Select(u => new
                {
                    u.LocCode, u.UserName, u.UserId,
                }));
        });

        app.MapGet("/api/ConfigurationSeetingAPI/GetConfigData", () =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.Configuration.Select(c => new { c.Type, c.Name, c.Status }));
        });
    }
}
