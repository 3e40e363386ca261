/*
 * Drives the single-user stock take page and the count sheet through Rig. Each test opens a page
 * from Home, builds lines by typing codes into the scan field and answers popups. It then checks
 * the server's stock after a submit. Batch items go through the batch popup and come back to the
 * page before the next step. Stock sums the inventory's rows for a location, item and batch under
 * the Gate lock. Disposing each Rig also asserts the phone recorded no crashes.
 */
using ServerStandIn;
using static TalriTra.Tests.IndentTests;

namespace TalriTra.Tests;

/// <summary>Stock take (by scanning, by batch, report, offline save) and the count sheet.</summary>
public class StockTakeTests
{
    const string Scan = "Scan SKU/EAN Code";

    /// <summary>
    /// Each call makes a new Rig, already logged in and on the page; the caller owns it and must
    /// dispose it.
    /// </summary>
    static Rig Open(string button, string page)
    {
        var rig = new Rig();
        rig.Open(button, page);
        return rig;
    }

    static void Add(Rig rig, string code, string row)
    {
        rig.Phone.Type(Scan, code);
        rig.Phone.WaitFor(row);
    }

    /// <summary>Picks a batch in the batch popup and waits for the stock take page.</summary>
    static void Batch(Rig rig, string code, string batch)
    {
        rig.Phone.Type(Scan, code);
        rig.Phone.WaitFor("Select Batch");
        rig.Phone.WaitFor(batch);
        rig.Phone.Tap(batch);
        rig.Phone.WaitFor("== StockTakePageNew");
    }

    /// <summary>
    /// Non-batch items are matched on an empty batch number, and the Sum gives 0 when no row
    /// matches.
    /// </summary>
    static decimal Stock(Rig rig, string loc, string sku, string batch = "")
    {
        lock (rig.Inventory.Gate)
            return rig.Inventory.Stock.Where(s => s.LocCode == loc && s.SkuCode == sku && s.BatchNo == batch).Sum(s => s.Qty);
    }

    [Fact]
    public void A_count_is_built_by_scanning_and_edited_row_by_row()
    {
        using var rig = Open("Stock Take", "StockTakePageNew");
        // The first row shows code, EAN, name and count. Scanning the EAN raises that same row to
        // 2 rather than adding a line.
        Add(rig, "100001", "100001 | 8901234500011 | Basmati Rice 5kg | - | 1 |");
        Add(rig, "8901234500011", "Basmati Rice 5kg | - | 2 |");
        Add(rig, "100003", "Toor Dal 1kg | - | 1 |");
        // The row's count goes 2, 1, 2, and then the typed 5 replaces it.
        rig.Phone.Tap(In(rig, "100001", 1));
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 1 |");
        rig.Phone.Tap(In(rig, "100001", 3));
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 2 |");
        rig.Phone.Type(In(rig, "100001", 2), "5");
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 5 |");
        rig.Phone.Type(Scan, "999999");
        rig.Phone.WaitFor("SKU/EAN is not found");
        rig.Phone.Answer("Return");

        // Deleting asks for OK; only Toor Dal goes, and Basmati keeps its 5.
        rig.Phone.Tap(In(rig, "100003", 4));
        rig.Phone.Answer("OK");
        Screen screen = rig.Phone.WaitFor(s => !s.Contains("Toor Dal"), "Toor Dal removed");
        Assert.True(screen.Contains("Basmati Rice 5kg | - | 5 |"), screen.Text);
    }

    [Fact]
    public void A_batch_item_is_counted_on_the_batch_picked_in_the_popup()
    {
        using var rig = Open("Stock Take", "StockTakePageNew");
        rig.Phone.Type(Scan, "100002");
        Screen popup = rig.Phone.WaitFor("SO2402 | 2027-09-30 | 12");
        // The popup lists 100002's batches with expiry and stock, and none of 100004's MP101.
        Assert.True(popup.Contains("SO2401 | 2027-06-30 | 24") && !popup.Contains("MP101"), popup.Text);
        rig.Phone.Tap("SO2401");
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 1 |");
        // This EAN brings up 100002 and counts on the picked SO2401 row, now at 2; SO2402 then
        // starts a row of its own.
        Batch(rig, "8901234500028", "SO2401");
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 2 |");
        Batch(rig, "100002", "SO2402");
        // Another item's batch of the same number is a line of its own.
        lock (rig.Inventory.Gate)
            rig.Inventory.AddStock("L001", "100004", "SO2402", 5, "2027-09-30");
        Batch(rig, "100004", "SO2402");

        rig.Phone.Tap("REPORT");
        Screen report = rig.Phone.WaitFor("== StockTakereportNew");
        // Variance is batch stock less count: SO2402 12 - 1 = 11, SO2401 24 - 2 = 22, and 100004's
        // SO2402 5 - 1 = 4.
        Assert.True(report.Contains("100002 | SO2402 | Sunflower Oil 1L | 1 | 11") && report.Contains("100002 | SO2401 | Sunflower Oil 1L | 2 | 22")
            && report.Contains("100004 | SO2402 | Milk Powder 500g | 1 | 4"), report.Text);
    }

    [Fact]
    public void The_report_shows_each_counted_line_with_its_variance_and_the_total()
    {
        using var rig = Open("Stock Take", "StockTakePageNew");
        Add(rig, "100001", "Basmati Rice 5kg | - | 1 |");
        rig.Phone.Type(In(rig, "100001", 2), "45");
        Add(rig, "100006", "Loose Sugar per kg | - | 1 |");
        rig.Phone.Type(In(rig, "100006", 2), "2.5");
        // Decimal counts are kept as typed.
        rig.Phone.WaitFor("Loose Sugar per kg | - | 2.5 |");
        // A negative count is set back to 0, and the variance is taken from that 0.
        Add(rig, "100003", "Toor Dal 1kg | - | 1 |");
        rig.Phone.Type(In(rig, "100003", 2), "-3");
        rig.Phone.Answer("Return");

        rig.Phone.Tap("REPORT");
        // Total 45 + 2.5 + 0 = 47.5. Variances are 40 - 45 = -5 for Basmati, 30 - 0 = 30 for Toor
        // Dal, and Loose Sugar's stock less 2.5 gives 48.0.
        Screen report = rig.Phone.WaitFor("Total Qty : 47.5");
        Assert.True(report.Contains("100001 | Basmati Rice 5kg | 45 | -5") && report.Contains("100006 | Loose Sugar per kg | 2.5 | 48.0")
            && report.Contains("100003 | Toor Dal 1kg | 0 | 30"), report.Text);
        rig.Phone.Tap("CLOSE");
        rig.Phone.WaitFor("== StockTakePageNew");
    }

    [Fact]
    public void Submitting_sets_the_counts_as_stock_and_zero_for_unscanned_items_when_ticked()
    {
        using var rig = Open("Stock Take", "StockTakePageNew");
        Add(rig, "100001", "Basmati Rice 5kg | - | 1 |");
        rig.Phone.Type(In(rig, "100001", 2), "7");
        Batch(rig, "100002", "SO2402");
        // Ticking Non Scanned is what zeroes 100003, MP101 and 100005 below.
        rig.Phone.Tap("Non Scanned");
        rig.Phone.WaitFor("[x] Are you sure? Non Scanned Items QTY Will be 0");

        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("STOCK TAKE SAVED SUCCESSFULLY, STOCK TAKE NO 1");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        Assert.Contains("(speaks) Stock Take Saved Successfully, Stock Take No 1", rig.Phone.Log);

        // Counted lines take their counts (100001 7, SO2402 1). SO2401 of the same item keeps its
        // 24, the unscanned items drop to 0, and L002 keeps its 10.
        Assert.Equal(new[] { 7m, 1m, 24m, 0m, 0m, 0m, 10m },
            new[] { Stock(rig, "L001", "100001"), Stock(rig, "L001", "100002", "SO2402"), Stock(rig, "L001", "100002", "SO2401"),
                Stock(rig, "L001", "100003"), Stock(rig, "L001", "100004", "MP101"), Stock(rig, "L001", "100005"), Stock(rig, "L002", "100001") });
    }

    [Fact]
    public void Submit_needs_lines_with_a_quantity_and_leaves_unscanned_items_when_not_ticked()
    {
        using var rig = Open("Stock Take", "StockTakePageNew");
        // With no lines, SUBMIT is refused.
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("Data is not found");
        rig.Phone.Answer("Return");
        Add(rig, "100003", "Toor Dal 1kg | - | 1 |");
        // The row is lowered to 0, and a zero line blocks the submit until it is raised back to 1.
        rig.Phone.Tap(In(rig, "100003", 1));
        rig.Phone.WaitFor("Toor Dal 1kg | - | 0 |");
        rig.Phone.Tap("SUBMIT");
        rig.Dismiss("Quantity is Required Please Check Once");

        rig.Phone.Tap(In(rig, "100003", 3));
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("STOCK TAKE SAVED SUCCESSFULLY");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        // Toor Dal becomes 1, while Basmati, never scanned, keeps its 40 because Non Scanned was
        // not ticked.
        Assert.Equal((1m, 40m), (Stock(rig, "L001", "100003"), Stock(rig, "L001", "100001")));
    }

    [Fact]
    public void Without_a_network_the_count_is_saved_on_the_phone_and_the_next_open_brings_it_back()
    {
        using var rig = Open("Stock Take", "StockTakePageNew");
        Add(rig, "100006", "Loose Sugar per kg | - | 1 |");
        rig.Phone.Type(In(rig, "100006", 2), "2.5");
        Batch(rig, "100002", "SO2401");
        rig.Phone.Radio(false);
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("Internet is not available, Do you want to save in Local");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");

        rig.Phone.Radio(true);
        rig.Phone.Tap("Stock Take");
        // Reopening the page brings both saved lines back, and SUBMIT then posts them as stock.
        Screen screen = rig.Phone.WaitFor("Loose Sugar per kg | - | 2.5 |");
        Assert.True(screen.Contains("Sunflower Oil 1L | - | 1 |"), screen.Text);
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("STOCK TAKE SAVED SUCCESSFULLY");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        Assert.Equal((2.5m, 1m), (Stock(rig, "L001", "100006"), Stock(rig, "L001", "100002", "SO2401")));
    }

    [Fact]
    public void The_count_sheet_counts_by_scanning_and_posts_the_counts_as_stock()
    {
        // The count sheet has its own page and labels in mixed case (Report, Submit), and builds
        // lines the same way.
        using var rig = Open("Stock Count", "StockTakePage");
        Add(rig, "100001", "100001 | 8901234500011 | Basmati Rice 5kg | - | 1 |");
        Add(rig, "8901234500011", "Basmati Rice 5kg | - | 2 |");
        Add(rig, "100003", "Toor Dal 1kg | - | 1 |");
        rig.Phone.Type(In(rig, "100003", 2), "12");
        rig.Phone.Tap("Report");
        // Variance is 30 - 12 = 18.
        rig.Phone.WaitFor("100003 | Toor Dal 1kg | 12 | 18");
        rig.Phone.Tap("CLOSE");

        rig.Phone.Tap("Submit");
        rig.Phone.WaitFor("STOCK TAKE SAVED SUCCESSFULLY, STOCK TAKE NO 1");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        // Counted items take their counts, and unscanned 100005 keeps its 100.
        Assert.Equal((2m, 12m, 100m), (Stock(rig, "L001", "100001"), Stock(rig, "L001", "100003"), Stock(rig, "L001", "100005")));
    }

    [Fact]
    public void The_count_sheet_brings_back_its_own_saved_lines_and_leaves_a_saved_indent_alone()
    {
        using var rig = Open("Indent", "IndentPage");
        Add(rig, "100007", "Tea Powder 250g | - | 1 |");
        // An indent line is saved on the phone first, so the count sheet has to skip it.
        rig.Phone.Radio(false);
        rig.Phone.Tap("SUBMIT");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");
        rig.Phone.Radio(true);

        rig.Phone.Tap("Stock Count");
        rig.Phone.WaitFor("== StockTakePage");
        Add(rig, "100001", "Basmati Rice 5kg | - | 1 |");
        rig.Phone.Radio(false);
        rig.Phone.Tap("Submit");
        rig.Phone.WaitFor("Internet is not available, Do you want to save in Local");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");

        rig.Phone.Tap("Stock Count");
        Screen sheet = rig.Phone.WaitFor("Basmati Rice 5kg | - | 1 |");
        // Each page brings back only its own saved lines, in both directions.
        Assert.False(sheet.Contains("Tea Powder"), sheet.Text);
        rig.Phone.Tap("Return");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");
        rig.Phone.Tap("Indent");
        sheet = rig.Phone.WaitFor("Tea Powder 250g | - | 1 |");
        Assert.False(sheet.Contains("Basmati"), sheet.Text);
    }
}
