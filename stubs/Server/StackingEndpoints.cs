// Part of the server stand-in: Stacking (the GRNs waiting to be put away, their lines with each item's rack,
// the stacking post).
namespace ServerStandIn;

/// <summary>The app's stacking post (GRNStacking with its GRNModel lines, the members read here).</summary>
public sealed class StackingPost
{
    public string LocCode { get; set; }
    public string UserId { get; set; }
    public string GrnNo { get; set; }
    public List<StackingPostLine> JsonData { get; set; } = new();
}

public sealed class StackingPostLine
{
    public string SkuCode { get; set; }
    public decimal UserQty { get; set; }
}

public static class StackingEndpoints
{
    public static void MapStacking(this WebApplication app, Inventory inventory)
    {
        Grn Find(string locCode, string grnNo) =>
            inventory.Grns.FirstOrDefault(g => Inventory.Same(g.LocCode, locCode) && Inventory.Same(g.GrnNo, grnNo));

        app.MapGet("/api/StockingAPI/Read_GRNList", (string LocCode) =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.Grns.Where(g => Inventory.Same(g.LocCode, LocCode) && !g.Stacked).Select(g => new
                {
                    g.GrnNo, g.InvoiceNo, VendorName = inventory.Vendors.FirstOrDefault(v => Inventory.Same(v.VendorCode, g.VendorCode))?.VendorName ?? g.VendorCode,
                }));
        });

        // One line a SKU (its batches together), with the item's rack; status "A" while the GRN is open.
        app.MapGet("/api/StockingAPI/Read_GRNData", (string LocCode, string GrnNO) =>
        {
            lock (inventory.Gate)
            {
                var grn = Find(LocCode, GrnNO);
                var rows = grn == null ? new List<object>() : grn.Lines.GroupBy(l => l.SkuCode.ToUpperInvariant()).Select(g => (object)new
                {
                    SkuCode = g.First().SkuCode, RackMap = inventory.FindItem(g.Key)?.RackCode ?? "", Qty = g.Sum(l => l.Qty),
                    UserQty = g.Sum(l => l.StackedQty), Status = grn.Stacked ? "C" : "A",
                }).ToList();
                return Wire.List(rows);
            }
        });

        // Records what was put on the racks (each SKU's count spread over its batch lines) and closes the GRN.
        app.MapPost("/api/StockingAPI", (StackingPost post) =>
        {
            lock (inventory.Gate)
            {
                var grn = Find(post.LocCode, post.GrnNo);
                if (grn == null)
                    return Wire.Message("Oops GRN No " + post.GrnNo + " not found");
                if (grn.Stacked)
                    return Wire.Message("Oops GRN No " + grn.GrnNo + " is already stacked");
                foreach (var row in post.JsonData ?? new List<StackingPostLine>())
                {
                    decimal left = Math.Max(0, row.UserQty);
                    foreach (var line in grn.Lines.Where(l => Inventory.Same(l.SkuCode, row.SkuCode)))
                    {
                        line.StackedQty = Math.Min(line.Qty, left);
                        left -= line.StackedQty;
                    }
                }
                grn.Stacked = true;
                return Wire.Message("GRN No " + grn.GrnNo + " Stacked Successfully");
            }
        });
    }
}
