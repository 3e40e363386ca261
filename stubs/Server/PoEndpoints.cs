// Part of the server stand-in: PO GRN (the location's open purchase orders, their lines, the GRN post)
// and its state, the purchase orders.
using System.Globalization;

namespace ServerStandIn;

public sealed partial class Inventory
{
    public List<PurchaseOrder> PurchaseOrders { get; set; } = new();
}

/// <summary>A purchase order of a location; each line stays open until its quantity is received.</summary>
public sealed class PurchaseOrder
{
    public string PoNo { get; set; }
    public string PoDate { get; set; }
    public string LocCode { get; set; }
    public string VendorCode { get; set; }
    public List<PoLine> Lines { get; set; } = new();
}

public sealed class PoLine
{
    public string SkuCode { get; set; }
    public decimal Qty { get; set; }
    public decimal ReceivedQty { get; set; }
    public decimal DiscPerc { get; set; }
    public decimal DiscAmountPerPi { get; set; }
    public decimal Open => Qty - ReceivedQty;
}

/// <summary>The app's GRN post (POModel with its PODetailModel lines, the members read here).</summary>
public sealed class GrnPost
{
    public string LocCode { get; set; }
    public string UserId { get; set; }
    public string InvoiceNo { get; set; }
    public string InvoiceDate { get; set; }
    public string PoNo { get; set; }
    public List<GrnPostLine> JsonData { get; set; } = new();
}

public sealed class GrnPostLine
{
    public string skucode { get; set; }
    public decimal RecQty { get; set; }
    public decimal FreeQTY { get; set; }
    public string BatchNo { get; set; }
    public string Expirydate { get; set; }
    public string MfgDate { get; set; }
}

public static class PoEndpoints
{
    /// <summary>The location's purchase orders with something still open (POAPI/Get with POType=po).</summary>
    public static IResult OpenPos(Inventory inventory, string locCode)
    {
        lock (inventory.Gate)
            return Wire.List(inventory.PurchaseOrders.Where(p => Inventory.Same(p.LocCode, locCode) && p.Lines.Any(l => l.Open > 0)).Select(p => new
            {
                PONO = p.PoNo, PODate = p.PoDate, Vendorcode = p.VendorCode,
                VendorName = inventory.Vendors.FirstOrDefault(v => Inventory.Same(v.VendorCode, p.VendorCode))?.VendorName,
                p.LocCode, LocName = inventory.Locations.FirstOrDefault(l => Inventory.Same(l.LocCode, p.LocCode))?.LocName,
                TotalQty = p.Lines.Sum(l => l.Open).ToString(CultureInfo.InvariantCulture),
            }));
    }

    public static void MapPo(this WebApplication app, Inventory inventory)
    {
        // The PO's open lines, with the item's prices, taxes and batch rules; printQty is what is still open.
        app.MapGet("/api/POAPI/Read_PODate", (string LocCode, string PONo) =>
        {
            lock (inventory.Gate)
            {
                var po = inventory.PurchaseOrders.FirstOrDefault(p => Inventory.Same(p.PoNo, PONo) && Inventory.Same(p.LocCode, LocCode));
                var rows = po == null ? new List<object>() : po.Lines.Where(l => l.Open > 0).Select(l => (l, i: inventory.FindItem(l.SkuCode))).Where(x => x.i != null)
                    .Select(x => (object)new
                    {
                        PONO = po.PoNo, skucode = x.i.SkuCode, x.i.EanCode, skuLongName = x.i.SkuLongName, printQty = x.l.Open,
                        x.i.MRP, x.i.SalePrice, x.i.CostPrice, ACP = Math.Round(x.i.CostPrice * 100 / (100 + x.i.TaxPerc), 2), x.i.HSNCode,
                        CGSTPer = x.i.CGSTPerc, SGSTPer = x.i.SGSTPerc, IGSTPer = x.i.IGSTPerc, Tax = x.i.TaxPerc, cessperc = x.i.CessPerc,
                        x.i.BatchFlag, BatchType = x.i.Type == "Expiry" ? "E" : x.i.Type == "Manufacture" ? "S" : "",
                        x.i.NoOfDays, MinExpDays = x.i.MinimumExpiryDays, x.i.AllowDecimal, x.l.DiscPerc, x.l.DiscAmountPerPi,
                    }).ToList();
                return Wire.List(rows);
            }
        });

        // The GRN: stock in (by batch), the PO's open quantities down, the invoice recorded, a stackable GRN.
        app.MapPost("/api/POAPI", (GrnPost post) =>
        {
            lock (inventory.Gate)
            {
                var po = inventory.PurchaseOrders.FirstOrDefault(p => Inventory.Same(p.PoNo, post.PoNo) && Inventory.Same(p.LocCode, post.LocCode));
                if (po == null || !po.Lines.Any(l => l.Open > 0))
                    return Wire.Message("Oops PO No " + post.PoNo + " is not open");
                if (string.IsNullOrWhiteSpace(post.InvoiceNo))
                    return Wire.Message("Oops Invoice Number Required");
                if (inventory.Invoices.Any(i => Inventory.Same(i.VendorCode, po.VendorCode) && Inventory.Same(i.LocCode, po.LocCode) && Inventory.Same(i.InvoiceNo, post.InvoiceNo)))
                    return Wire.Message("Oops Invoice Number Already Exist in Vendor");
                var lines = post.JsonData ?? new List<GrnPostLine>();
                if (lines.Count == 0)
                    return Wire.Message("Oops No items to receive");
                foreach (var sku in lines.GroupBy(l => l.skucode?.Trim().ToUpperInvariant()))
                {
                    var poLine = po.Lines.FirstOrDefault(l => Inventory.Same(l.SkuCode, sku.Key));
                    if (poLine == null)
                        return Wire.Message("Oops Item " + sku.Key + " is not on PO No " + po.PoNo);
                    if (sku.Any(l => l.RecQty <= 0) || sku.Sum(l => l.RecQty) > poLine.Open)
                        return Wire.Message("Oops Item " + sku.Key + ": the quantity must be between 1 and the open quantity " + poLine.Open);
                    if (inventory.FindItem(sku.Key).BatchFlag && sku.Any(l => string.IsNullOrWhiteSpace(l.BatchNo)))
                        return Wire.Message("Oops Item " + sku.Key + " needs a batch number");
                }

                var grn = new Grn { GrnNo = inventory.Next("GRN").ToString(), LocCode = po.LocCode, VendorCode = po.VendorCode, InvoiceNo = post.InvoiceNo.Trim(), PoNo = po.PoNo };
                foreach (var line in lines)
                {
                    var item = inventory.FindItem(line.skucode);
                    string batch = item.BatchFlag ? line.BatchNo.Trim() : "";
                    // What came in, the free quantity with it, goes into stock and onto the rack.
                    decimal qty = Plain(line.RecQty + line.FreeQTY);
                    inventory.AddStock(po.LocCode, item.SkuCode, batch, qty, item.BatchFlag ? IsoDate(line.Expirydate) : null, item.BatchFlag ? IsoDate(line.MfgDate) : null);
                    po.Lines.First(l => Inventory.Same(l.SkuCode, item.SkuCode)).ReceivedQty += Plain(line.RecQty);
                    grn.Lines.Add(new GrnLine { SkuCode = item.SkuCode, BatchNo = batch, Qty = qty });
                }
                inventory.Invoices.Add(new Invoice { VendorCode = po.VendorCode, InvoiceNo = grn.InvoiceNo, LocCode = po.LocCode });
                inventory.Grns.Add(grn);
                return Wire.Message("GRN Saved Successfully. GRN No " + grn.GrnNo);
            }
        });
    }

    /// <summary>The quantity without trailing zeros (the app writes 5 as 5.0, and reads 7.0 as not a whole number).</summary>
    static decimal Plain(decimal qty) => qty / 1.000000000000000000000000000000000m;

    /// <summary>The app's "dd/MMM/yyyy" date as yyyy-MM-dd (as it came when it reads otherwise).</summary>
    static string IsoDate(string text) =>
        DateTime.TryParseExact(text, "dd/MMM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date.ToString("yyyy-MM-dd") : text;
}
