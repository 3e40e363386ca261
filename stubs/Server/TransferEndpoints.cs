// Part of the server stand-in: transfer out (send stock to another location) and transfer in (receive a
// transfer sent to this location).
namespace ServerStandIn;

public sealed partial class Inventory
{
    /// <summary>Transfers received at their destination.</summary>
    public List<TransferIn> TransferIns { get; set; } = new();
}

/// <summary>A transfer received at its destination: what was counted in, by batch.</summary>
public sealed class TransferIn
{
    public string TinNo { get; set; }
    public string TransferNo { get; set; }
    public string FromLoc { get; set; }
    public string LocCode { get; set; }
    public string ReasonCode { get; set; }
    public List<TransferLine> Lines { get; set; } = new();
}

public static class TransferEndpoints
{
    /// <summary>A line as the app posts it (transfer out and transfer in rows).</summary>
    public sealed class PostedLine
    {
        public string SkuCode { get; set; }
        public string BatchNo { get; set; }
        public string ExpiryDate { get; set; }
        public decimal Qty { get; set; }
    }

    public sealed class TransferOutPost
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string ToLoc { get; set; }
        public string Remarks { get; set; }
        public List<PostedLine> JsonData { get; set; }
    }

    public sealed class TransferInPost
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string FromLoc { get; set; }
        public string Remarks { get; set; }
        public string ToutNo { get; set; }
        public List<PostedLine> JsonData { get; set; }
    }

    public static void MapTransfers(this WebApplication app, Inventory inventory)
    {
        app.MapGet("/api/POAPI/ToutReasonGet", () =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.Reasons.Where(r => Inventory.Same(r.Module, "TOUT")).Select(r => new { r.ReasonDesc, r.ReasonCode }));
        });

        // Removes the stock at the source, batch by batch, and makes the transfer receivable at the destination.
        app.MapPost("/api/POAPI/TOPost", (TransferOutPost post) =>
        {
            lock (inventory.Gate)
            {
                if (post?.JsonData == null || post.JsonData.Count == 0 || post.JsonData.Any(l => l.Qty <= 0))
                    return Wire.Message("Transfer Out Failed: no quantity to send");
                if (Inventory.Same(post.ToLoc, post.LocCode) || !inventory.Locations.Any(l => Inventory.Same(l.LocCode, post.ToLoc)))
                    return Wire.Message("Transfer Out Failed: unknown destination " + post.ToLoc);
                var lines = new List<TransferLine>();
                foreach (var group in post.JsonData.GroupBy(l => (Sku: l.SkuCode?.Trim(), Batch: Batch(inventory, l))))
                {
                    var item = inventory.FindItem(group.Key.Sku);
                    if (item == null)
                        return Wire.Message("Transfer Out Failed: unknown item " + group.Key.Sku);
                    var stock = inventory.Stock.FirstOrDefault(s => Inventory.Same(s.LocCode, post.LocCode) && Inventory.Same(s.SkuCode, item.SkuCode) && Inventory.Same(s.BatchNo, group.Key.Batch));
                    decimal qty = group.Sum(l => l.Qty);
                    if (stock == null || stock.Qty < qty)
                        return Wire.Message("Transfer Out Failed: stock not available for " + item.SkuCode + (group.Key.Batch == "" ? "" : " batch " + group.Key.Batch));
                    lines.Add(new TransferLine { SkuCode = item.SkuCode, BatchNo = group.Key.Batch, ExpiryDate = stock.ExpiryDate, Qty = qty });
                }
                foreach (var line in lines)
                    inventory.AddStock(post.LocCode, line.SkuCode, line.BatchNo, -line.Qty);
                string no = inventory.Next("TOUT").ToString();
                inventory.Transfers.Add(new Transfer { TransferNo = no, FromLoc = post.LocCode, ToLoc = post.ToLoc, ReasonCode = post.Remarks, Lines = lines });
                return Wire.Message("Transfer Out Saved Successfully Stock. " + no);
            }
        });

        // The transfers sent from the source (Parameter) to this location that are not received yet.
        app.MapGet("/api/TransferIn/TIGet", (string LocCode, string Parameter) =>
        {
            lock (inventory.Gate)
                return Wire.List(Pending(inventory, Parameter, LocCode).Select(t => new { TOutNo = t.TransferNo }));
        });

        // The lines of a pending transfer from the source (LocCode): sent quantity, received 0.
        app.MapGet("/api/TransferIn/TIDataGet", (string LocCode, string Parameter) =>
        {
            lock (inventory.Gate)
            {
                var transfer = Pending(inventory, LocCode, null).FirstOrDefault(t => Inventory.Same(t.TransferNo, Parameter));
                if (transfer == null)
                    return Wire.List(Array.Empty<object>());
                return Wire.List(transfer.Lines.Select(l => (Line: l, Item: inventory.FindItem(l.SkuCode))).Select(x => new
                {
                    x.Item.SkuCode, x.Item.SkuLongName, Remarks = transfer.ReasonCode ?? "", Qoh = x.Line.Qty, EanCode = x.Item.EanCode ?? "", x.Item.HSNCode,
                    TOutNo = transfer.TransferNo, LocCode = transfer.FromLoc, Qty = 0m, Quantity = x.Line.Qty, x.Item.BatchFlag, BatchNo = x.Line.BatchNo ?? "",
                    BatchType = x.Item.Type ?? "", BatchQty = x.Line.Qty, x.Line.ExpiryDate, MultiPriceId = "", BatchId = x.Line.BatchNo ?? "",
                    NoOfDays = x.Item.NoOfDays.ToString(), x.Item.AllowDecimal,
                }));
            }
        });

        // The transfer's reason; a transfer sent without a known reason gets the transfer-in reasons.
        app.MapGet("/api/TransferIn/TIReason", (string LocCode, string Parameter) =>
        {
            lock (inventory.Gate)
            {
                var transfer = Pending(inventory, null, LocCode).FirstOrDefault(t => Inventory.Same(t.TransferNo, Parameter));
                if (transfer == null)
                    return Wire.List(Array.Empty<object>());
                var reasons = inventory.Reasons.Where(r => Inventory.Same(r.ReasonCode, transfer.ReasonCode)).ToList();
                if (reasons.Count == 0)
                    reasons = inventory.Reasons.Where(r => Inventory.Same(r.Module, "TIN")).ToList();
                return Wire.List(reasons.Select(r => new { r.ReasonCode, r.ReasonDesc }));
            }
        });

        // Adds the received quantities at this location, batch by batch, and closes the transfer.
        app.MapPost("/api/TransferIn/Post", (TransferInPost post) =>
        {
            lock (inventory.Gate)
            {
                var transfer = Pending(inventory, post?.FromLoc, post?.LocCode).FirstOrDefault(t => Inventory.Same(t.TransferNo, post.ToutNo));
                if (transfer == null)
                    return Wire.Message("Transfer In Failed: transfer " + post?.ToutNo + " is not pending here");
                var received = (post.JsonData ?? new List<PostedLine>()).Where(l => l.Qty > 0)
                    .GroupBy(l => (Sku: l.SkuCode?.Trim(), Batch: l.BatchNo?.Trim() ?? "")).ToList();
                if (received.Count == 0)
                    return Wire.Message("Transfer In Failed: no quantity received");
                var lines = new List<TransferLine>();
                foreach (var group in received)
                {
                    var sent = transfer.Lines.Where(l => Inventory.Same(l.SkuCode, group.Key.Sku) && Inventory.Same(l.BatchNo, group.Key.Batch)).ToList();
                    decimal qty = group.Sum(l => l.Qty);
                    if (sent.Count == 0 || qty > sent.Sum(l => l.Qty))
                        return Wire.Message("Transfer In Failed: more received than sent for " + group.Key.Sku);
                    lines.Add(new TransferLine { SkuCode = sent[0].SkuCode, BatchNo = sent[0].BatchNo ?? "", ExpiryDate = sent[0].ExpiryDate, Qty = qty });
                }
                foreach (var line in lines)
                    inventory.AddStock(post.LocCode, line.SkuCode, line.BatchNo, line.Qty, line.ExpiryDate);
                transfer.Received = true;
                string no = inventory.Next("TIN").ToString();
                inventory.TransferIns.Add(new TransferIn
                {
                    TinNo = no, TransferNo = transfer.TransferNo, FromLoc = transfer.FromLoc, LocCode = post.LocCode, ReasonCode = post.Remarks, Lines = lines,
                });
                return Wire.Message("Transfer In Saved Successfully Stock " + no);
            }
        });
    }

    /// <summary>The batch a posted line takes stock from: none ("") for an item without batches.</summary>
    static string Batch(Inventory inventory, PostedLine line) =>
        inventory.FindItem(line.SkuCode)?.BatchFlag == true ? line.BatchNo?.Trim() ?? "" : "";

    /// <summary>Transfers not yet received, from a source and to a destination (null: any).</summary>
    static IEnumerable<Transfer> Pending(Inventory inventory, string fromLoc, string toLoc) => inventory.Transfers.Where(t => !t.Received
        && (fromLoc == null || Inventory.Same(t.FromLoc, fromLoc)) && (toLoc == null || Inventory.Same(t.ToLoc, toLoc)));
}
