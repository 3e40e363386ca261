// Part of the server stand-in: shelf labels, the labels a location must change (scan, print, stick).
namespace ServerStandIn;

public sealed partial class Inventory
{
    /// <summary>Each location's shelf labels; a label is pending until it is stuck.</summary>
    public List<ShelfLabel> ShelfLabels { get; set; } = new();
}

public sealed class ShelfLabel
{
    public string LocCode { get; set; }
    public string SkuCode { get; set; }
    public bool Scannedstatus { get; set; }
    public bool Printstatus { get; set; }
    public bool Stickstatus { get; set; }
    public string UserId { get; set; }
}

/// <summary>The app's post: the location, the user and each label's statuses.</summary>
public sealed class ShelfLabelPost
{
    public string LocCode { get; set; }
    public string UserId { get; set; }
    public List<ShelfLabel> JsonData { get; set; } = new();
}

public static class ShelfLabelEndpoints
{
    public static void MapShelfLabel(this WebApplication app, Inventory inventory)
    {
        // The location's pending labels with the item's codes and name.
        app.MapGet("/api/ShelfLabelAPI/Get", (string LocCode) =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.ShelfLabels.Where(l => Inventory.Same(l.LocCode, LocCode) && !l.Stickstatus).Select(l =>
                {
                    var item = inventory.FindItem(l.SkuCode);
                    return new { l.LocCode, l.UserId, l.SkuCode, item?.EanCode, item?.SkuLongName, l.Scannedstatus, l.Printstatus, l.Stickstatus };
                }));
        });

        // An item by SKU or EAN, with its stock at the location ("[]" when unknown).
        app.MapGet("/api/ShelfLabelAPI/SkuGet", (string LocCode, string Parameter) =>
        {
            lock (inventory.Gate)
            {
                var item = inventory.FindItem(Parameter);
                var rows = item == null ? Array.Empty<object>() : new object[]
                {
                    new
                    {
                        item.SkuLongName, LocCode, item.SkuCode, item.AllowDecimal, Qoh = inventory.OnHand(LocCode, item.SkuCode), item.EanCode,
                        item.HSNCode, BatchFlag = item.BatchFlag.ToString(), MultiPriceId = "",
                    },
                };
                return Wire.List(rows);
            }
        });

        // Records each label's statuses at the location; a stuck label leaves the pending list.
        app.MapPost("/api/ShelfLabelAPI", (ShelfLabelPost post) =>
        {
            lock (inventory.Gate)
            {
                if (post.JsonData == null || post.JsonData.Count == 0)
                    return Wire.Message("Oops! No Shelf Label Data");
                foreach (var row in post.JsonData)
                {
                    var label = inventory.ShelfLabels.FirstOrDefault(l => Inventory.Same(l.LocCode, post.LocCode) && Inventory.Same(l.SkuCode, row.SkuCode));
                    if (label == null)
                        inventory.ShelfLabels.Add(label = new ShelfLabel { LocCode = post.LocCode, SkuCode = row.SkuCode });
                    label.Scannedstatus = row.Scannedstatus;
                    label.Printstatus = row.Printstatus;
                    label.Stickstatus = row.Stickstatus;
                    label.UserId = post.UserId;
                }
                return Wire.Message("Shelf Label Updated Successfully");
            }
        });
    }
}
