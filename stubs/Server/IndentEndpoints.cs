// Part of the server stand-in: the indent module (an item's lookup with its packs, the indent post).
namespace ServerStandIn;

public sealed partial class Inventory
{
    /// <summary>Pack pairs: a parent pack item made of a child pack item.</summary>
    public List<Pack> Packs { get; set; } = new();
}

public sealed class Pack
{
    public string ParentSku { get; set; }
    public string ChildSku { get; set; }
}

public sealed class IndentPost
{
    public string LocCode { get; set; }
    public string UserId { get; set; }
    public List<IndentPostLine> JsonData { get; set; } = new();
}

public sealed class IndentPostLine
{
    public string SkuCode { get; set; }
    public decimal Quantity { get; set; }
}

public static class IndentEndpoints
{
    public static void MapIndent(this WebApplication app, Inventory inventory)
    {
        // The scanned code's item; a child pack names its parent, a parent pack its child.
        app.MapGet("/api/IndentApi", (string strLocCode, string strSkuCode) =>
        {
            lock (inventory.Gate)
            {
                var item = inventory.FindItem(strSkuCode);
                if (item == null)
                    return Wire.List(Array.Empty<object>());
                var asChild = inventory.Packs.FirstOrDefault(p => Inventory.Same(p.ChildSku, item.SkuCode));
                var asParent = inventory.Packs.FirstOrDefault(p => Inventory.Same(p.ParentSku, item.SkuCode));
                var parent = asChild == null ? null : inventory.FindItem(asChild.ParentSku);
                return Wire.List(new[]
                {
                    new
                    {
                        item.SkuCode, item.SkuLongName, item.EanCode, item.AllowDecimal,
                        PackItem = parent != null || asParent != null,
                        PackType = parent != null ? "C" : asParent != null ? "P" : "",
                        ParentSku = parent?.SkuCode ?? "", ParentSkuLongName = parent?.SkuLongName ?? "", ParentEanCode = parent?.EanCode ?? "",
                        ChildPackSkuCode = asParent?.ChildSku ?? "",
                    },
                });
            }
        });

        // Records an open indent of the requesting location: its lines with a quantity.
        app.MapPost("/api/IndentApi", (IndentPost post) =>
        {
            lock (inventory.Gate)
            {
                var lines = post.JsonData.Where(l => l.Quantity > 0 && inventory.FindItem(l.SkuCode) != null)
                    .Select(l => new IndentLine { SkuCode = inventory.FindItem(l.SkuCode).SkuCode, Qty = l.Quantity }).ToList();
                if (!inventory.Locations.Any(l => Inventory.Same(l.LocCode, post.LocCode)) || lines.Count == 0)
                    return Wire.Message("Indent is not saved: no known items with a quantity");
                string indentNo = inventory.Next("Indent").ToString();
                inventory.Indents.Add(new Indent { IndentNo = indentNo, LocCode = post.LocCode, Lines = lines });
                return Wire.Message("Indent Saved Successfully, Indent No " + indentNo);
            }
        });
    }
}
