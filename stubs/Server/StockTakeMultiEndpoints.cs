// Part of the server stand-in: the multi-user stock take. Each location has one open count session; the users
// register the device they scan on, post their lines, and send the app's audit log.
namespace ServerStandIn;

public sealed partial class Inventory
{
    public List<StockTakeSession> StockTakeSessions { get; set; } = new();
    public List<AuditLine> Audits { get; set; } = new();

    /// <summary>The location's open session, opened with the next number when it has none.</summary>
    public StockTakeSession OpenSession(string locCode)
    {
        var session = StockTakeSessions.FirstOrDefault(s => Same(s.LocCode, locCode) && !s.Closed);
        if (session == null)
            StockTakeSessions.Add(session = new StockTakeSession { UniqueId = Next("STOCKTAKE"), LocCode = locCode });
        return session;
    }
}

/// <summary>One count of a location by several users and devices; closed when it is approved.</summary>
public sealed class StockTakeSession
{
    public int UniqueId { get; set; }
    public string LocCode { get; set; }
    public bool Closed { get; set; }
    public List<ScanningUser> Scanning { get; set; } = new();
    public List<CountLine> Lines { get; set; } = new();
}

public sealed class ScanningUser
{
    public string UserId { get; set; }
    public string DeviceId { get; set; }
}

/// <summary>A quantity a user counted on a device.</summary>
public sealed class CountLine
{
    public string UserId { get; set; }
    public string DeviceId { get; set; }
    public string SkuCode { get; set; }
    public string BatchNo { get; set; } = "";
    public decimal Qty { get; set; }
}

public sealed class AuditLine
{
    public string Module { get; set; }
    public string Activity { get; set; }
    public string UniqueId { get; set; }
    public string UserId { get; set; }
    public string LocCode { get; set; }
    public string LogDate { get; set; }
}

public sealed class UserScanStatus
{
    public string LocCode { get; set; }
    public string DeviceId { get; set; }
    public string UserId { get; set; }
    public int UniqueId { get; set; }
}

public sealed class MultiStockPost
{
    public string DeviceId { get; set; }
    public string LocCode { get; set; }
    public string UserId { get; set; }
    public int UniqueId { get; set; }
    public List<MultiStockLine> JsonData { get; set; }
}

public sealed class MultiStockLine
{
    public string SkuCode { get; set; }
    public string BatchNo { get; set; }
    public decimal Qty { get; set; }
}

public static class StockTakeMultiEndpoints
{
    public static void MapStockTakeMulti(this WebApplication app, Inventory inventory)
    {
        app.MapGet("/api/StockTakeApi/ReadUniqueId", (string LocCode) =>
        {
            lock (inventory.Gate)
            {
                var session = inventory.OpenSession(LocCode);
                return Wire.List(new[] { new { session.LocCode, session.UniqueId } });
            }
        });

        // What this user counted on this device in the open session, with the stock on hand now.
        app.MapGet("/api/StockTakeApi/ReadUserWiseData", (string LocCode, string strParameters, string strDeviceId) =>
        {
            lock (inventory.Gate)
            {
                var session = inventory.OpenSession(LocCode);
                return Wire.List(session.Lines.Where(l => Inventory.Same(l.UserId, strParameters) && Inventory.Same(l.DeviceId, strDeviceId))
                    .Select(l => (Line: l, Item: inventory.FindItem(l.SkuCode))).Where(x => x.Item != null).Select(x => new
                    {
                        session.LocCode, x.Line.UserId, x.Line.DeviceId, session.UniqueId, x.Item.SkuCode, x.Item.EanCode, x.Item.SkuLongName,
                        x.Item.AllowDecimal, StockTakeQty = x.Line.Qty, CurrentQty = inventory.OnHand(LocCode, x.Item.SkuCode), x.Line.BatchNo,
                    }));
            }
        });

        // The user starts scanning the session on this device, unless the user scans it on another device.
        app.MapPost("/api/StockTakeApi/UserScanningStatuskUpdate", (UserScanStatus status) =>
        {
            lock (inventory.Gate)
            {
                var session = inventory.StockTakeSessions.FirstOrDefault(s => s.UniqueId == status.UniqueId && !s.Closed);
                if (session == null)
                    return Wire.Message("Stock take " + status.UniqueId + " is not open");
                var other = session.Scanning.FirstOrDefault(s => Inventory.Same(s.UserId, status.UserId) && !Inventory.Same(s.DeviceId, status.DeviceId));
                if (other != null)
                    return Wire.Message("User is already scanning stock take " + session.UniqueId + " on device " + other.DeviceId);
                if (!session.Scanning.Any(s => Inventory.Same(s.UserId, status.UserId)))
                    session.Scanning.Add(new ScanningUser { UserId = status.UserId, DeviceId = status.DeviceId });
                return Wire.Message("Scanning started");
            }
        });

        app.MapPost("/api/StockTakeApi/DeleteUserScanPOST", (UserScanStatus status) =>
        {
            lock (inventory.Gate)
            {
                var session = inventory.StockTakeSessions.FirstOrDefault(s => s.UniqueId == status.UniqueId);
                session?.Scanning.RemoveAll(s => Inventory.Same(s.UserId, status.UserId) && Inventory.Same(s.DeviceId, status.DeviceId));
                return Wire.Message("Scanning ended");
            }
        });

        // The user's and device's lines of the session: they take the place of what the user posted before
        // (the app sends the earlier lines again with the new ones). The user's scanning ends.
        app.MapPost("/api/StockTakeApi/MultiStockPost", (MultiStockPost post) =>
        {
            lock (inventory.Gate)
            {
                var session = inventory.StockTakeSessions.FirstOrDefault(s => s.UniqueId == post.UniqueId && !s.Closed && Inventory.Same(s.LocCode, post.LocCode));
                if (session == null)
                    return Wire.Message("Stock take " + post.UniqueId + " is not open");
                var lines = (post.JsonData ?? new List<MultiStockLine>()).Where(l => inventory.FindItem(l.SkuCode) != null).ToList();
                if (lines.Count == 0)
                    return Wire.Message("No items to save");
                session.Lines.RemoveAll(l => Inventory.Same(l.UserId, post.UserId) && Inventory.Same(l.DeviceId, post.DeviceId));
                session.Lines.AddRange(lines.Select(l => new CountLine
                {
                    UserId = post.UserId, DeviceId = post.DeviceId, SkuCode = inventory.FindItem(l.SkuCode).SkuCode, BatchNo = l.BatchNo ?? "", Qty = l.Qty,
                }));
                session.Scanning.RemoveAll(s => Inventory.Same(s.UserId, post.UserId) && Inventory.Same(s.DeviceId, post.DeviceId));
                return Wire.Message("Stock Take " + session.UniqueId + " Saved Successfully with " + lines.Count + " items");
            }
        });

        app.MapPost("/api/StockTakeApi/AuditDataPOST", (List<AuditLine> lines) =>
        {
            lock (inventory.Gate)
            {
                inventory.Audits.AddRange(lines ?? new List<AuditLine>());
                return Wire.Message("Audit Saved Successfully");
            }
        });
    }
}
