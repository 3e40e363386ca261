// Part of the server stand-in: transfer out with indent (a store's open indents, their lines with this store's
// stock, and the post that sends them).
namespace ServerStandIn;

public static class TOIndentEndpoints
{
    public static void MapTOIndent(this WebApplication app, Inventory inventory)
    {
        // The open indents that the store in Parameter asked for.
        app.MapGet("/api/POAPI/ToutIndentNoGet", (string Parameter) =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.Indents.Where(i => !i.Closed && Inventory.Same(i.LocCode, Parameter)).Select(i => new { i.IndentNo }));
        });

        // The lines of an open indent, with the stock on hand at the sending location and nothing counted yet.
        app.MapGet("/api/POAPI/ToutIndentDataGet", (string LocCode, string Parameter) =>
        {
            lock (inventory.Gate)
            {
                var indent = inventory.Indents.FirstOrDefault(i => !i.Closed && Inventory.Same(i.IndentNo, Parameter));
                var lines = indent == null ? new List<IndentLine>() : indent.Lines;
                return Wire.List(lines.Select(l => (Line: l, Item: inventory.FindItem(l.SkuCode))).Where(x => x.Item != null).Select(x => new
                {
                    SKUCode = x.Item.SkuCode, Qty = 0m, x.Item.EanCode, x.Item.HSNCode, x.Item.BatchFlag, BatchType = x.Item.Type, BatchNo = "",
                    NoOfDays = x.Item.NoOfDays.ToString(), x.Item.SkuLongName, QOH = inventory.OnHand(LocCode, x.Item.SkuCode),
                    IndentQty = x.Line.Qty, BatchId = "", MultipriceId = "", x.Item.AllowDecimal,
                }));
            }
        });

        // Sends the counted lines: takes the stock out of the sending location by batch, closes the indent and
        // leaves a transfer for the requesting store to receive.
        app.MapPost("/api/POAPI/TOIndentPost", (TOIndentPost post) =>
        {
            lock (inventory.Gate)
            {
                var indent = inventory.Indents.FirstOrDefault(i => !i.Closed && Inventory.Same(i.IndentNo, post.IndentNo));
                if (indent == null)
                    return Wire.Message("Indent " + post.IndentNo + " is not open");
                if (!inventory.Locations.Any(l => Inventory.Same(l.LocCode, post.ToLoc)) || Inventory.Same(post.ToLoc, post.LocCode))
                    return Wire.Message("Invalid To Location " + post.ToLoc);
                var lines = (post.JsonData ?? new List<TOIndentLine>()).Where(l => l.Qty > 0).ToList();
                if (lines.Count == 0)
                    return Wire.Message("No quantity to transfer");
                foreach (var need in lines.GroupBy(l => (Sku: l.SKUCode?.Trim().ToUpperInvariant(), Batch: (l.BatchNo ?? "").Trim().ToUpperInvariant())))
                {
                    decimal onHand = inventory.Stock.Where(s => Inventory.Same(s.LocCode, post.LocCode) && Inventory.Same(s.SkuCode, need.Key.Sku)
                        && Inventory.Same(s.BatchNo, need.Key.Batch)).Sum(s => s.Qty);
                    if (need.Sum(l => l.Qty) > onHand)
                        return Wire.Message("Insufficient stock for " + need.First().SKUCode + (need.Key.Batch == "" ? "" : " batch " + need.First().BatchNo));
                }

                var transfer = new Transfer
                {
                    TransferNo = inventory.Next("TOUT").ToString(), FromLoc = post.LocCode, ToLoc = post.ToLoc, IndentNo = indent.IndentNo,
                };
                foreach (var line in lines)
                {
                    var stock = inventory.AddStock(post.LocCode, line.SKUCode, line.BatchNo, -line.Qty);
                    transfer.Lines.Add(new TransferLine { SkuCode = stock.SkuCode, BatchNo = stock.BatchNo, ExpiryDate = stock.ExpiryDate, Qty = line.Qty });
                }
                inventory.Transfers.Add(transfer);
                indent.Closed = true;
                return Wire.Message("Transfer Out Saved Successfully Stock. " + transfer.TransferNo);
            }
        });
    }
}

public sealed class TOIndentPost
{
    public string LocCode { get; set; }
    public string UserId { get; set; }
    public string ToLoc { get; set; }
    public string IndentNo { get; set; }
    public List<TOIndentLine> JsonData { get; set; }
}

public sealed class TOIndentLine
{
    public string SKUCode { get; set; }
    public string BatchNo { get; set; }
    public decimal Qty { get; set; }
}
