// Part of the server stand-in: local purchase (goods from a vendor without a PO), received as a stackable GRN.
using System.Globalization;

namespace ServerStandIn;

public static class LPOEndpoints
{
    public static void MapLPO(this WebApplication app, Inventory inventory)
    {
        // The item as a local purchase line: prices (ACP is the cost before tax), taxes, batch rules.
        object Line(Item i) => new
        {
            i.CGSTPerc, i.SGSTPerc, i.CessPerc, i.IGSTPerc, i.SkuLongName, i.SkuCode, i.AllowDecimal,
            ACP = Math.Round(i.CostPrice * 100 / (100 + i.TaxPerc + i.CessPerc), 2), i.CostPrice, i.MRP, i.SalePrice,
            i.TaxCode, i.EanCode, i.HSNCode, i.TaxPerc, i.BatchFlag, Type = BatchType(i), i.MinimumExpiryDays, i.NoOfDays, Threshold = 0m,
        };

        app.MapGet("/api/LPO/LPOSkudetailsGet", (string Parameter) =>
        {
            lock (inventory.Gate)
            {
                var item = inventory.FindItem(Parameter);
                return Wire.List(item == null ? Array.Empty<object>() : new[] { Line(item) });
            }
        });

        // The vendor's items, for the advance search.
        app.MapGet("/api/LPO/LPOAdvanceSearchGet", (string VendorCode) =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.Items.Where(i => Inventory.Same(i.VendorCode, VendorCode)).Select(Line));
        });

        // Receives the lines (bought and free quantities, by batch), records the invoice and a GRN to stack.
        app.MapPost("/api/LPO/LPOPostData", (LPOPost post) =>
        {
            lock (inventory.Gate)
            {
                if (post?.JsonData == null || post.JsonData.Count == 0)
                    return Wire.Message("Oops, no lines to receive");
                if (inventory.Invoices.Any(i => Inventory.Same(i.LocCode, post.LocCode) && Inventory.Same(i.VendorCode, post.Vendor) && Inventory.Same(i.InvoiceNo, post.InvoiceNo)))
                    return Wire.Message("Invoice Number Already Exist in Vendor");
                var unknown = post.JsonData.FirstOrDefault(l => inventory.FindItem(l.SkuCode) == null);
                if (unknown != null)
                    return Wire.Message("Oops, unknown item " + unknown.SkuCode);

                var grn = new Grn { GrnNo = inventory.Next("GRN").ToString(), LocCode = post.LocCode, VendorCode = post.Vendor, InvoiceNo = post.InvoiceNo };
                foreach (var line in post.JsonData)
                {
                    var item = inventory.FindItem(line.SkuCode);
                    string batch = item.BatchFlag ? line.BatchNo ?? "" : "";
                    decimal qty = line.QTY + line.FreeQTY;
                    inventory.AddStock(post.LocCode, item.SkuCode, batch, qty, item.BatchFlag ? Iso(line.Expirydate) : null, item.BatchFlag ? Iso(line.ManfactureDate) : null);
                    grn.Lines.Add(new GrnLine { SkuCode = item.SkuCode, BatchNo = batch, Qty = qty });
                }
                inventory.Grns.Add(grn);
                inventory.Invoices.Add(new Invoice { VendorCode = post.Vendor, InvoiceNo = post.InvoiceNo, LocCode = post.LocCode });
                return Wire.Message("Local Purchase Saved successfully With GRN No " + grn.GrnNo);
            }
        });
    }

    /// <summary>The app's batch types: "E" (the expiry date is given), "S" (made on, good for NoOfDays).</summary>
    static string BatchType(Item item) =>
        !item.BatchFlag ? "" : Inventory.Same(item.Type, "Manufacture") ? "S" : "E";

    /// <summary>The app's "dd/MMM/yyy" dates as yyyy-MM-dd.</summary>
    static string Iso(string date) =>
        DateTime.TryParseExact(date, new[] { "dd/MMM/yyyy", "dd/MMM/yyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
        || DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.ToString("yyyy-MM-dd") : date;
}

public sealed class LPOPost
{
    public string LocCode { get; set; }
    public string UserId { get; set; }
    public string Vendor { get; set; }
    public string InvoiceNo { get; set; }
    public List<LPOPostLine> JsonData { get; set; }
}

public sealed class LPOPostLine
{
    public string SkuCode { get; set; }
    public decimal QTY { get; set; }
    public decimal FreeQTY { get; set; }
    public string BatchNo { get; set; }
    public string Expirydate { get; set; }
    public string ManfactureDate { get; set; }
}
