// Part of the server stand-in: the state it keeps in memory, loaded from seed.json at start.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ServerStandIn;

public sealed partial class Inventory
{
    public List<Tenant> Tenants { get; set; } = new();
    public List<Location> Locations { get; set; } = new();
    public List<User> Users { get; set; } = new();
    public List<Setting> Configuration { get; set; } = new();
    public List<Vendor> Vendors { get; set; } = new();
    public List<Item> Items { get; set; } = new();
    public List<StockLine> Stock { get; set; } = new();
    public List<Reason> Reasons { get; set; } = new();
    public List<Invoice> Invoices { get; set; } = new();
    public List<Grn> Grns { get; set; } = new();
    public List<Transfer> Transfers { get; set; } = new();
    public List<Indent> Indents { get; set; } = new();

    /// <summary>The last number given to each kind of document.</summary>
    public Dictionary<string, int> Counters { get; set; } = new();

    /// <summary>Held while a request reads or changes the state.</summary>
    [JsonIgnore]
    public object Gate { get; } = new();

    public static Inventory Load(string path) =>
        JsonSerializer.Deserialize<Inventory>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

    /// <summary>The next running number of a kind of document.</summary>
    public int Next(string kind)
    {
        Counters.TryGetValue(kind, out int last);
        return Counters[kind] = last + 1;
    }

    public Item FindItem(string code) => Items.FirstOrDefault(i =>
        string.Equals(i.SkuCode, code?.Trim(), StringComparison.OrdinalIgnoreCase) || string.Equals(i.EanCode, code?.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>Stock of an item at a location, all batches.</summary>
    public decimal OnHand(string locCode, string skuCode) =>
        Stock.Where(s => Same(s.LocCode, locCode) && Same(s.SkuCode, skuCode)).Sum(s => s.Qty);

    /// <summary>Adds (or with a negative quantity removes) stock of one batch ("" for none) at a location.</summary>
    public StockLine AddStock(string locCode, string skuCode, string batchNo, decimal qty, string expiry = null, string mfg = null)
    {
        batchNo ??= "";
        var line = Stock.FirstOrDefault(s => Same(s.LocCode, locCode) && Same(s.SkuCode, skuCode) && Same(s.BatchNo, batchNo));
        if (line == null)
            Stock.Add(line = new StockLine { LocCode = locCode, SkuCode = skuCode, BatchNo = batchNo, ExpiryDate = expiry, MfgDate = mfg });
        line.Qty += qty;
        if (expiry != null) line.ExpiryDate = expiry;
        if (mfg != null) line.MfgDate = mfg;
        return line;
    }

    public static bool Same(string a, string b) => string.Equals(a?.Trim() ?? "", b?.Trim() ?? "", StringComparison.OrdinalIgnoreCase);
}

/// <summary>Goods received (PO GRN or LPO) at a location; stackable until its lines are put away.</summary>
public sealed class Grn
{
    public string GrnNo { get; set; }
    public string LocCode { get; set; }
    public string VendorCode { get; set; }
    public string InvoiceNo { get; set; }
    public string PoNo { get; set; }
    public List<GrnLine> Lines { get; set; } = new();
    public bool Stacked { get; set; }
}

public sealed class GrnLine
{
    public string SkuCode { get; set; }
    public string BatchNo { get; set; } = "";
    public decimal Qty { get; set; }
    public decimal StackedQty { get; set; }
}

/// <summary>Stock sent from one location to another; pending until the destination receives it.</summary>
public sealed class Transfer
{
    public string TransferNo { get; set; }
    public string FromLoc { get; set; }
    public string ToLoc { get; set; }
    public string ReasonCode { get; set; }
    public string IndentNo { get; set; }
    public List<TransferLine> Lines { get; set; } = new();
    public bool Received { get; set; }
}

public sealed class TransferLine
{
    public string SkuCode { get; set; }
    public string BatchNo { get; set; } = "";
    public string ExpiryDate { get; set; }
    public decimal Qty { get; set; }
}

/// <summary>Stock a location asks for; open until a store sends it with a transfer out.</summary>
public sealed class Indent
{
    public string IndentNo { get; set; }
    public string LocCode { get; set; }
    public List<IndentLine> Lines { get; set; } = new();
    public bool Closed { get; set; }
}

public sealed class IndentLine
{
    public string SkuCode { get; set; }
    public decimal Qty { get; set; }
}

public sealed class Tenant
{
    public string TenantId { get; set; }
    public string StoreName { get; set; }
    public string Country { get; set; }
    public string LocCode { get; set; }
    public string LocName { get; set; }
    public string StoreLogo { get; set; }
}

public sealed class Location
{
    public string LocCode { get; set; }
    public string LocName { get; set; }
}

public sealed class User
{
    public string UserId { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string LocCode { get; set; }
}

public sealed class Setting
{
    public string Name { get; set; }
    public string Type { get; set; }
    public bool Status { get; set; }
}

public sealed class Vendor
{
    public string VendorCode { get; set; }
    public string VendorName { get; set; }
}

public sealed class Item
{
    public string SkuCode { get; set; }
    public string EanCode { get; set; }
    public string SkuLongName { get; set; }
    public string VendorCode { get; set; }
    public bool AllowDecimal { get; set; }
    public decimal CostPrice { get; set; }
    public decimal MRP { get; set; }
    public decimal SalePrice { get; set; }
    public string TaxCode { get; set; }
    public string HSNCode { get; set; }
    public decimal TaxPerc { get; set; }
    public decimal CGSTPerc { get; set; }
    public decimal SGSTPerc { get; set; }
    public decimal IGSTPerc { get; set; }
    public decimal CessPerc { get; set; }
    public bool BatchFlag { get; set; }
    /// <summary>Batch type: "Expiry" (the expiry date is given) or "Manufacture" (made on, good for NoOfDays).</summary>
    public string Type { get; set; }
    public int NoOfDays { get; set; }
    public int MinimumExpiryDays { get; set; }
    public string RackCode { get; set; }
}

public sealed class StockLine
{
    public string LocCode { get; set; }
    public string SkuCode { get; set; }
    public string BatchNo { get; set; } = "";
    public string ExpiryDate { get; set; }
    public string MfgDate { get; set; }
    public decimal Qty { get; set; }
}

public sealed class Reason
{
    /// <summary>The module the reason is offered in (TOUT, TIN, PRN).</summary>
    public string Module { get; set; }
    public string ReasonCode { get; set; }
    public string ReasonDesc { get; set; }
}

public sealed class Invoice
{
    public string VendorCode { get; set; }
    public string InvoiceNo { get; set; }
    public string LocCode { get; set; }
}
