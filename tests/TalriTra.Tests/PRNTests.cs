/*
 * Drives the purchase return module through the phone against the server, each test on a fresh Rig
 * logged in and sitting on the scan page. Small helpers pick a vendor from the popup, scan a code
 * and wait for the expected text, and edit a line on the details page. Tests chain these in the
 * order the app requires: vendor before scan, and reason before DONE. Results are checked on
 * screen and, after a post, in the server's inventory read under its lock, or in the phone's local
 * database after an offline save.
 */
using ServerStandIn;
using TalriTra.DB;

namespace TalriTra.Tests;

/// <summary>Purchase return: goods sent back to a vendor, from Home after a real login.</summary>
public class PRNTests
{
    static Rig Open()
    {
        var rig = new Rig();
        // Logs in from a fresh start and taps the PRN button on Home, returning only once the scan
        // page is showing.
        rig.Open("PRN", "PRNScanPage");
        return rig;
    }

    static void PickVendor(Rig rig, string name)
    {
        rig.Phone.Tap("≡");
        rig.Phone.WaitFor(name);
        rig.Phone.Tap(name);
        // Waiting for the scan page with the vendor's name proves that the popup closed and the
        // choice took effect, so later scans are checked against that vendor.
        rig.Phone.WaitFor(s => s.Contains("== PRNScanPage") && s.Contains("Vendor Name: " + name), "the vendor");
    }

    static Screen Scan(Rig rig, string code, string expect)
    {
        rig.Phone.Type("SKU/EAN", code);
        // Returns the screen that first contains expect, so callers can assert more on the state
        // the scan produced.
        return rig.Phone.WaitFor(expect);
    }

    /// <summary>Opens the line's details, picks the reason, types the quantity and taps DONE.</summary>
    static void Edit(Rig rig, string row, string reason, string qty)
    {
        rig.Phone.Tap(row);
        // The reason list's entry doubles as the sign that the details page has loaded before its
        // fields are set.
        rig.Phone.WaitFor("Near Expiry");
        rig.Phone.Pick("Reason", reason);
        rig.Phone.Type("Quantity", qty);
        rig.Phone.Tap("DONE");
    }

    [Fact]
    public void Vendor_popup_searches_and_sets_the_vendor()
    {
        using var rig = Open();
        rig.Phone.Tap("≡");
        rig.Phone.WaitFor("Metro Foods");
        rig.Phone.Type("Search Vendor", "metro");
        // Waiting until the other vendor disappears proves the filter ran, and the lowercase query
        // still keeps the matching vendor.
        Screen popup = rig.Phone.WaitFor(s => !s.Contains("Fresh Farms"), "the filtered list");
        Assert.True(popup.Contains("Metro Foods"), popup.Text);
        rig.Phone.Tap("Metro Foods");
        rig.Phone.WaitFor("Vendor Name: Metro Foods");
    }

    [Fact]
    public void A_vendors_code_is_added_with_its_stock_a_listed_code_adds_one_and_others_are_refused()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        Scan(rig, "100001", "T.QTY- 1.00");
        // The item's EAN and its SKU land on the same line: the quantity goes from 1 to 2 while
        // the line count stays 1, and the total of 900.00 is 2 × 450.00, the one-piece total shown
        // in the Details test.
        Screen screen = Scan(rig, "8901234500011", "T.QTY- 2.00");
        Assert.True(screen.Contains("Basmati Rice 5kg") && screen.Contains("Total- 900.00") && screen.Contains("T.Lines-1.00"), screen.Text);

        // A real SKU that is not this vendor's is refused with the same message as a code that
        // does not exist.
        rig.Phone.Type("SKU/EAN", "100003");
        rig.Dismiss("Data is not available for this Vendor");
        rig.Phone.Type("SKU/EAN", "999999");
        rig.Dismiss("Data is not available for this Vendor");

        rig.Phone.Tap("Basmati Rice 5kg");
        Assert.True(rig.Phone.WaitFor("== PRNDetailsPage").Contains("Stock on hand 40"));
    }

    [Fact]
    public void Details_sets_the_reason_and_quantity_and_done_updates_the_line()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        Scan(rig, "100001", "T.QTY- 1.00");
        Edit(rig, "Basmati Rice 5kg", "Damaged", "3");
        Screen screen = rig.Phone.WaitFor("T.QTY- 3.00");
        Assert.True(screen.Contains("== PRNScanPage") && screen.Contains("Total- 1350.00") && screen.Contains("T.Lines-1.00"), screen.Text);

        rig.Phone.Tap("Basmati Rice 5kg");
        Assert.True(rig.Phone.WaitFor("== PRNDetailsPage").Contains("Reason \u25be Damaged"));
    }

    [Fact]
    public void Done_needs_a_reason_a_batch_and_stock_for_the_quantity()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        // This item is batch-tracked, so the scan opens the details page at once instead of adding
        // a line, and the batch number appearing shows that the batch list has loaded.
        Scan(rig, "100002", "== PRNDetailsPage");
        rig.Phone.WaitFor("SO2402");
        // DONE checks its inputs in this order: reason, then batch, then quantity against the
        // batch's stock, then the two discount kinds.
        rig.Phone.Tap("DONE");
        rig.Dismiss("Please Select Reason");
        rig.Phone.Pick("Reason", "Near Expiry");
        rig.Phone.Tap("DONE");
        rig.Dismiss("Please Select BatchNo");

        rig.Phone.Pick("Batch No", "SO2402");
        Screen screen = rig.Phone.Read();
        foreach (string shown in new[] { "Batch Type: Expiry", "Batch Qty: 12", "Expiry: 2027-09-30", "Days: 180" })
            Assert.True(screen.Contains(shown), screen.Text);
        // The chosen batch holds 12, so 13 is refused and 12, the whole batch, is accepted.
        rig.Phone.Type("Quantity", "13");
        rig.Phone.Tap("DONE");
        rig.Dismiss("Return Qty should not be Greater than Stock Qty");
        rig.Phone.Type("Quantity", "12");
        rig.Phone.Type("Disc %", "10");
        Assert.True(rig.Phone.Read().Contains("Disc Value: 11.429"));
        rig.Phone.Type("Disc Per PC", "5");
        rig.Phone.Tap("DONE");
        rig.Dismiss("Discount % and Discount Per PC will not give at a time");
        // Setting the per-piece discount back to zero leaves only the percentage, which clears the
        // conflict and lets DONE return to the scan page.
        rig.Phone.Type("Disc Per PC", "0");
        rig.Phone.Tap("DONE");
        rig.Phone.WaitFor(s => s.Contains("== PRNScanPage") && s.Contains("T.QTY- 12.00"), "the batch line");
    }

    [Fact]
    public void Delete_details_and_back_ask_or_show_what_the_lines_hold()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        Scan(rig, "100001", "T.QTY- 1.00");
        rig.Phone.Tap("Details");
        Assert.Contains("Grand Total" + Environment.NewLine + "450.00", rig.Phone.WaitFor("Bill Details").Text);
        rig.Phone.Tap("CLOSE");

        // With lines present, BACK asks first, and answering Return stays on the scan page with
        // the lines kept.
        rig.Phone.Tap("BACK");
        rig.Phone.WaitFor("This will clear your Purchase Return Items");
        rig.Phone.Tap("Return");
        rig.Phone.WaitFor("== PRNScanPage");

        rig.Phone.Tap("<Delete.png>");
        rig.Phone.WaitFor("Are you sure you want to Remove?");
        rig.Phone.Answer("OK");
        Screen screen = rig.Phone.WaitFor("(empty list)");
        // Once the last line is gone, the totals read zero and the vendor button is enabled.
        Assert.True(screen.Contains("T.QTY- 0.00") && screen.Targets.Single(t => t.Label == "≡").Enabled, screen.Text);
        // With an empty list, BACK goes straight to Home without asking.
        rig.Phone.Tap("BACK");
        rig.Phone.WaitFor("== HomePage");
    }

    [Fact]
    public void Post_takes_the_lines_out_of_stock_by_batch_and_prints_the_return()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        // POST checks the invoice number before the lines, so with neither present only the
        // invoice message shows.
        rig.Phone.Tap("POST");
        rig.Dismiss("Invoice Number Required");
        rig.Phone.Type("Invoice No", "FF-7781");
        rig.Phone.Tap("POST");
        rig.Dismiss("Data not available,Please scan atleast one item");

        Scan(rig, "100001", "T.QTY- 1.00");
        Edit(rig, "Basmati Rice 5kg", "Damaged", "1");
        rig.Phone.WaitFor("== PRNScanPage");
        Scan(rig, "100002", "SO2402");
        rig.Phone.Pick("Reason", "Near Expiry");
        rig.Phone.Pick("Batch No", "SO2402");
        rig.Phone.Type("Quantity", "3");
        rig.Phone.Tap("DONE");
        rig.Phone.WaitFor("T.QTY- 4.00");
        rig.Phone.Tap("POST");

        // The number after the message is the saved return's number, which the spoken text
        // repeats.
        rig.Phone.WaitFor("PURCHASE RETURN SAVED SUCCESSFULLY. 1");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        Assert.Contains("(speaks) Purchase Return Saved Successfully. 1", rig.Phone.Log);
        Assert.Contains("(opens) " + rig.ServerUrl + "/troperliameop/tropertnirpMail?RepType=11&edoc=1&edoccol=L001", rig.Phone.Log);
        // The server's request threads change the inventory, so it is read under its Gate lock.
        lock (rig.Inventory.Gate)
        {
            Inventory inv = rig.Inventory;
            // Stock follows the return: 40 on hand less 1 returned gives 39, and batch SO2402 had
            // 12, less 3 gives 9. Batch SO2401 stays at 24, so only the chosen batch is drawn
            // down.
            Assert.Equal(39, inv.OnHand("L001", "100001"));
            Assert.Equal(9, inv.Stock.Single(s => s.LocCode == "L001" && s.BatchNo == "SO2402").Qty);
            Assert.Equal(24, inv.Stock.Single(s => s.LocCode == "L001" && s.BatchNo == "SO2401").Qty);
            PurchaseReturn ret = inv.Returns.Single();
            Assert.Equal(("V001", "FF-7781"), (ret.VendorCode, ret.InvoiceNo));
            // The later-scanned batch line is stored first, and the first line carries no batch.
            // Each reason is stored as a code: P01 for Damaged and P02 for Near Expiry, as these
            // two lines show.
            Assert.Equal(new[] { "100002/SO2402/P02", "100001//P01" }, ret.Lines.Select(l => l.SkuCode + "/" + l.BatchNo + "/" + l.ReasonCode));
        }
    }

    [Fact]
    public void Without_network_the_lines_are_saved_and_the_next_open_brings_them_back()
    {
        using var rig = Open();
        PickVendor(rig, "Metro Foods");
        Scan(rig, "100005", "T.QTY- 1.00");
        Edit(rig, "Bath Soap 100g", "Damaged", "4");
        rig.Phone.WaitFor("T.QTY- 4.00");
        rig.Phone.Type("Invoice No", "MF-1");
        // With the radio off, POST offers a local save instead of sending.
        rig.Phone.Radio(false);
        rig.Phone.Tap("POST");
        rig.Phone.WaitFor("Do you want to save in Local");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");
        // The saved row keeps the reason as its code, P01 for Damaged.
        Assert.Equal("P01", LordaliaLocalDB.Instance.GetPRNLocalData().Single().ReasonCode);

        rig.Phone.Radio(true);
        // Reopening the module with the network back brings the saved line into the list and
        // empties the local store.
        rig.Phone.Tap("PRN");
        Screen screen = rig.Phone.WaitFor("Bath Soap 100g");
        Assert.True(screen.Contains("T.Lines-1.00"), screen.Text);
        Assert.Empty(LordaliaLocalDB.Instance.GetPRNLocalData());

        rig.Phone.Type("Invoice No", "MF-1");
        rig.Phone.Tap("POST");
        // The vendor is not restored with the lines, so POST refuses until one is picked again.
        rig.Dismiss("Please select Vendor Name");
        PickVendor(rig, "Metro Foods");
        rig.Phone.Tap("POST");
        rig.Phone.WaitFor("SUCCESSFULLY. 1");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        lock (rig.Inventory.Gate)
            Assert.Equal(96, rig.Inventory.OnHand("L001", "100005"));
    }
}
