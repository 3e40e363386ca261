// Part of the server stand-in: purchase return (goods sent back to a vendor, by batch, with a reason a line).
namespace ServerStandIn;

public static class PRNEndpoints
{
    public static void MapPRN(this WebApplication app, Inventory inventory)
    {
        // The vendor's item as a return line, with its stock on hand at the location ("[]" for another vendor's).
        app.MapGet("/api/PRN/PRNSkudetailsGet", (string LocCode, string Parameter, string VendorCode) =>
        {
            lock (inventory.Gate)
            {
                var i = inventory.FindItem(Parameter);
                if (i == null || !Inventory.Same(i.VendorCode, VendorCode))
                    return Wire.List(Array.Empty<object>());
                return Wire.List(new[]
                {
                    new
                    {
                        Qoh = inventory.OnHand(LocCode, i.SkuCode), i.CGSTPerc, i.SGSTPerc, i.CessPerc, i.IGSTPerc, i.SkuLongName, LocCode, i.SkuCode,
                        i.AllowDecimal, ACP = Math.Round(i.CostPrice * 100 / (100 + i.TaxPerc + i.CessPerc), 2), i.CostPrice, i.MRP, i.SalePrice,
                        taxcode = i.TaxCode, i.EanCode, i.HSNCode, i.TaxPerc, i.BatchFlag, i.Type, i.NoOfDays,
                    }
                });
            }
        });

        app.MapGet("/api/PRN/PRNReasonGet", () =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.Reasons.Where(r => Inventory.Same(r.Module, "PRN")).Select(r => new { r.ReasonDesc, r.ReasonCode }));
        });

        // The item's batches with stock at the location.
        app.MapGet("/api/PRN/PRNBatchGet", (string LocCode, string Parameter) =>
        {
            lock (inventory.Gate)
            {
                var i = inventory.FindItem(Parameter);
                var batches = i == null ? new List<StockLine>() : inventory.Stock.Where(s => Inventory.Same(s.LocCode, LocCode) && Inventory.Same(s.SkuCode, i.SkuCode) && s.BatchNo != "" && s.Qty > 0).ToList();
                return Wire.List(batches.Select(s => new
                {
                    i.BatchFlag, SKuCode = i.SkuCode, s.BatchNo, Expirydate = s.ExpiryDate, BatchQTY = s.Qty, i.Type, i.NoOfDays, Id = s.BatchNo,
                }));
            }
        });

        // Takes the returned quantities out of stock (by batch) and keeps the return under a running number.
        app.MapPost("/api/PRN/PRNPostData", (PRNPost post) =>
        {
            lock (inventory.Gate)
            {
                if (post?.JsonData == null || post.JsonData.Count == 0)
                    return Wire.Message("Oops, no lines to return");
                foreach (var line in post.JsonData)
                {
                    var item = inventory.FindItem(line.SkuCode);
                    if (item == null)
                        return Wire.Message("Oops, unknown item " + line.SkuCode);
                    string batch = item.BatchFlag ? line.BatchNo ?? "" : "";
                    decimal stock = inventory.Stock.Where(s => Inventory.Same(s.LocCode, post.LocCode) && Inventory.Same(s.SkuCode, item.SkuCode) && Inventory.Same(s.BatchNo, batch)).Sum(s => s.Qty);
                    decimal returned = post.JsonData.Where(l => Inventory.Same(l.SkuCode, item.SkuCode) && Inventory.Same(item.BatchFlag ? l.BatchNo : "", batch)).Sum(l => l.QTY);
                    if (returned > stock)
                        return Wire.Message("Oops, only " + stock.ToString("0.##") + " of " + item.SkuCode + (batch == "" ? "" : " batch " + batch) + " in stock");
                }
                var ret = new PurchaseReturn
                {
                    ReturnNo = inventory.Next("PRN").ToString(), LocCode = post.LocCode, VendorCode = post.Vendor, InvoiceNo = post.InvoiceNo, InvoiceDate = post.InvoiceDate,
                };
                foreach (var line in post.JsonData)
                {
                    var item = inventory.FindItem(line.SkuCode);
                    string batch = item.BatchFlag ? line.BatchNo ?? "" : "";
                    inventory.AddStock(post.LocCode, item.SkuCode, batch, -line.QTY);
                    ret.Lines.Add(new PurchaseReturnLine { SkuCode = item.SkuCode, BatchNo = batch, Qty = line.QTY, ReasonCode = line.ReasonCode });
                }
                inventory.Returns.Add(ret);
                return Wire.Message("Purchase Return Saved Successfully. " + ret.ReturnNo);
            }
        });
    }
}

public sealed partial class Inventory
{
    public List<PurchaseReturn> Returns { get; set; } = new();
}

/// <summary>Goods sent back to a vendor from a location.</summary>
public sealed class PurchaseReturn
{
    public string ReturnNo { get; set; }
    public string LocCode { get; set; }
    public string VendorCode { get; set; }
    public string InvoiceNo { get; set; }
    public string InvoiceDate { get; set; }
    public List<PurchaseReturnLine> Lines { get; set; } = new();
}

public sealed class PurchaseReturnLine
{
    public string SkuCode { get; set; }
    public string BatchNo { get; set; } = "";
    public decimal Qty { get; set; }
    public string ReasonCode { get; set; }
}

public sealed class PRNPost
{
    public string LocCode { get; set; }
    public string InvoiceNo { get; set; }
    public string UserId { get; set; }
    public string Vendor { get; set; }
    public string InvoiceDate { get; set; }
    public List<PRNPostLine> JsonData { get; set; }
}

public sealed class PRNPostLine
{
    public string SkuCode { get; set; }
    public string BatchNo { get; set; }
    public decimal QTY { get; set; }
    public string ReasonCode { get; set; }
}
