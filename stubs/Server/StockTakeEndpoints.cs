// Part of the server stand-in: the single-user stock take (an item's lookup with its stock on hand, the count post).
namespace ServerStandIn;

public sealed class StockTakePost
{
    public string LocCode { get; set; }
    public string UserId { get; set; }
    public bool NonSelectedSKUZero { get; set; }
    public List<StockTakePostLine> JsonData { get; set; } = new();
}

public sealed class StockTakePostLine
{
    public string SkuCode { get; set; }
    public string BatchNo { get; set; }
    public decimal Qty { get; set; }
}

public static class StockTakeEndpoints
{
    public static void MapStockTake(this WebApplication app, Inventory inventory)
    {
        // The counts become the location's stock: a line with a batch sets that batch, a line without one sets the
        // item's whole stock; ticked, the items nobody counted go to zero.
        app.MapPost("/api/StockTakeApi/StockPost", (StockTakePost post) =>
        {
            lock (inventory.Gate)
            {
                var lines = post.JsonData.Where(l => inventory.FindItem(l.SkuCode) != null)
                    .Select(l => (Sku: inventory.FindItem(l.SkuCode).SkuCode, Batch: l.BatchNo ?? "", l.Qty)).ToList();
                if (!inventory.Locations.Any(l => Inventory.Same(l.LocCode, post.LocCode)) || lines.Count == 0)
                    return Wire.Message("Stock Take is not saved: no known items");
                var here = inventory.Stock.Where(s => Inventory.Same(s.LocCode, post.LocCode)).ToList();
                foreach (var sku in lines.Where(l => l.Batch == "").Select(l => l.Sku).Distinct())
                {
                    here.Where(s => Inventory.Same(s.SkuCode, sku)).ToList().ForEach(s => s.Qty = 0);
                    inventory.AddStock(post.LocCode, sku, "", lines.Where(l => l.Sku == sku && l.Batch == "").Sum(l => l.Qty));
                }
                foreach (var batch in lines.Where(l => l.Batch != "").GroupBy(l => (l.Sku, l.Batch.ToUpperInvariant())))
                {
                    var line = inventory.AddStock(post.LocCode, batch.Key.Sku, batch.First().Batch, 0);
                    line.Qty = batch.Sum(l => l.Qty);
                }
                if (post.NonSelectedSKUZero)
                    here.Where(s => !lines.Any(l => Inventory.Same(l.Sku, s.SkuCode))).ToList().ForEach(s => s.Qty = 0);
                return Wire.Message("Stock Take Saved Successfully, Stock Take No " + inventory.Next("StockTake"));
            }
        });
    }
}
