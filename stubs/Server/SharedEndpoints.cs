// Part of the server stand-in: the calls several modules make (locations, vendors, batches, invoices, an item with
// its stock).
namespace ServerStandIn;

public static class SharedEndpoints
{
    public static void MapShared(this WebApplication app, Inventory inventory)
    {
        // The other locations of the tenant (transfer destinations and sources); with POType=po the
        // location's open purchase orders (PO GRN).
        app.MapGet("/api/POAPI/Get", (string LocCode, string POType) =>
        {
            if (Inventory.Same(POType, "po"))
                return PoEndpoints.OpenPos(inventory, LocCode);
            lock (inventory.Gate)
                return Wire.List(inventory.Locations.Where(l => !Inventory.Same(l.LocCode, LocCode)).Select(l => new { l.LocCode, l.LocName }));
        });

        app.MapGet("/api/LPO/LPOVendorsGet", () =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.Vendors.Select(v => new { v.VendorCode, v.VendorName }));
        });

        // Invoice numbers already received from the vendor at the location.
        app.MapGet("/api/LPO/InvoiceDataGet", (string LocCode, string VendorCode) =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.Invoices.Where(i => Inventory.Same(i.LocCode, LocCode) && Inventory.Same(i.VendorCode, VendorCode))
                    .Select(i => new { SalesInvNo = i.InvoiceNo }));
        });

        // Batch numbers already received at the location.
        app.MapGet("/api/POAPI/GrnBatchdata", (string LocCode) =>
        {
            lock (inventory.Gate)
                return Wire.List(inventory.Stock.Where(s => Inventory.Same(s.LocCode, LocCode) && s.BatchNo != "").Select(s => s.BatchNo).Distinct()
                    .Select(b => new { BatchNo = b }));
        });

        // The item's batches with stock at the location.
        IResult Batches(string LocCode, string Parameter)
        {
            lock (inventory.Gate)
            {
                var item = inventory.FindItem(Parameter);
                if (item == null)
                    return Wire.List(Array.Empty<object>());
                return Wire.List(inventory.Stock.Where(s => Inventory.Same(s.LocCode, LocCode) && Inventory.Same(s.SkuCode, item.SkuCode) && s.Qty > 0)
                    .Select(s => new
                    {
                        item.BatchFlag, SKuCode = item.SkuCode, s.BatchNo, item.Type, Expirydate = s.ExpiryDate, Qoh = s.Qty, item.NoOfDays,
                        Id = s.BatchNo,
                    }));
            }
        }
        app.MapGet("/api/POAPI/ToutBatchGet", Batches);
        app.MapGet("/api/StockTakeApi/BatchStockGet", Batches);

        // The scanned code's item (SKU or EAN) with its stock on hand at the location; "[]" when no item has
        // that code.
        IResult ItemWithStock(string LocCode, string strParameter)
        {
            lock (inventory.Gate)
            {
                var item = inventory.FindItem(strParameter);
                if (item == null)
                    return Wire.List(Array.Empty<object>());
                return Wire.List(new[]
                {
                    new
                    {
                        item.SkuLongName, LocCode, item.SkuCode, item.AllowDecimal, Qoh = inventory.OnHand(LocCode, item.SkuCode), item.EanCode,
                        item.HSNCode, item.BatchFlag, BatchType = item.Type, MultipriceId = "",
                    },
                });
            }
        }
        app.MapGet("/api/POAPI/ToutskuGet", ItemWithStock);
        app.MapGet("/api/StockTakeApi/StockskuGet", ItemWithStock);
        app.MapGet("/api/StockTakeApi/StockskuCodeGet", ItemWithStock);
    }
}
