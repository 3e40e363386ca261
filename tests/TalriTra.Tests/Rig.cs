using Microsoft.AspNetCore.Builder;
using PhoneStandIn;
using ServerStandIn;

// One app at a time: Xamarin.Forms keeps its application, platform and messages in statics.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TalriTra.Tests;

/// <summary>
/// The server stand-in on a free loopback port with a fresh copy of the seed, and a phone with a fresh data
/// folder, started as a user starts it.
/// </summary>
public sealed class Rig : IDisposable
{
    public const string TenantId = "TALRI01";

    readonly WebApplication server;

    public Rig()
    {
        DataFolder = Path.Combine(Path.GetTempPath(), "talritra-tests", Guid.NewGuid().ToString("N"));
        server = ServerApp.Create(new[] { "--urls", "http://127.0.0.1:0" }, Path.Combine(AppContext.BaseDirectory, "seed.json"));
        server.StartAsync().GetAwaiter().GetResult();
        ServerUrl = server.Urls.First();
        Phone = Phone.Start(new PhoneSettings { ServerUrl = ServerUrl, DataFolder = DataFolder });
    }

    public string ServerUrl { get; }
    public string DataFolder { get; }
    public Phone Phone { get; private set; }
    public Inventory Inventory => (Inventory)server.Services.GetService(typeof(Inventory));

    /// <summary>Switches the phone off and on again: the app starts anew on the same data folder.</summary>
    public void Restart()
    {
        Phone.Dispose();
        Phone = Phone.Start(new PhoneSettings { ServerUrl = ServerUrl, DataFolder = DataFolder });
    }

    /// <summary>Stops the server: the radio stays on, but nothing answers.</summary>
    public void StopServer() => server.StopAsync().GetAwaiter().GetResult();

    /// <summary>Registers the seed's tenant and passes the user access check: the login page shows.</summary>
    public Screen Register(string user = "asha", string password = "asha123")
    {
        Phone.WaitFor("Tenant ID");
        Phone.Type("Tenant ID", TenantId);
        Phone.Tap("REGISTER");
        Phone.WaitFor("== UserAccessPage");
        Phone.Type("Username", user);
        Phone.Type("Enter Password", password);
        Phone.Tap("SUBMIT");
        return Phone.WaitFor("== LoginPage");
    }

    /// <summary>Registers, logs in and waits for Home.</summary>
    public Screen Login(string user = "asha", string password = "asha123")
    {
        Register(user, password);
        Phone.Type("Username", user);
        Phone.Type("Enter Password", password);
        Phone.Tap("LOGIN");
        return Phone.WaitFor("== HomePage");
    }

    /// <summary>Logs in and opens a module from Home with its button.</summary>
    public Screen Open(string button, string page)
    {
        Login();
        Phone.Tap(button);
        return Phone.WaitFor("== " + page);
    }

    /// <summary>Taps the popup's only button.</summary>
    public void Dismiss(string message)
    {
        Phone.WaitFor(message);
        Phone.Tap(Phone.Read().Targets.Last().Label);
    }

    public void Dispose()
    {
        try
        {
            Assert.Empty(Phone.Crashes);
        }
        finally
        {
            Phone.Dispose();
            server.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)server).Dispose();
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }
}
