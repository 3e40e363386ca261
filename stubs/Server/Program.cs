// Stand-in for the tenant's back end (the registration server and the tenant API in one): an ASP.NET Core
// minimal-API program that serves every path the app calls, on the URL given with --urls.
namespace ServerStandIn;

public static class ServerApp
{
    public static void Main(string[] args) => Create(args).Run();

    /// <summary>Builds the server on a fresh inventory loaded from the seed (--seed PATH, else seed.json).</summary>
    public static WebApplication Create(string[] args, string seedPath = null)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        seedPath ??= builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
        var inventory = Inventory.Load(seedPath);
        builder.Services.AddSingleton(inventory);

        var app = builder.Build();
        app.MapCore(inventory);
        app.MapShared(inventory);
        app.MapShelfLabel(inventory);
        app.MapPo(inventory);
        app.MapStacking(inventory);
        app.MapIndent(inventory);
        app.MapStockTake(inventory);
        app.MapTransfers(inventory);
        app.MapLPO(inventory);
        app.MapPRN(inventory);
        app.MapTOIndent(inventory);
        app.MapStockTakeMulti(inventory);
        return app;
    }
}
