using ServerStandIn;
using TalriTra.DB;

namespace TalriTra.Tests;

/// <summary>Local purchase: goods from a vendor without a PO, from Home after a real login.</summary>
public class LPOTests
{
    /// <summary>
    /// Starts from Home after a login and waits for the LPO scan page, so every test begins with no
    /// vendor and no lines.
    /// </summary>
    static Rig Open()
    {
        var rig = new Rig();
        rig.Open("LPO", "LPOScanPage");
        return rig;
    }

    static void PickVendor(Rig rig, string name)
    {
        rig.Phone.Tap("≡");
        rig.Phone.WaitFor(name);
        rig.Phone.Tap(name);
        // Waits for the page name and the vendor together, so the closing popup's text cannot
        // satisfy the wait.
        rig.Phone.WaitFor(s => s.Contains("== LPOScanPage") && s.Contains("Vendor Name: " + name), "the vendor");
        rig.Phone.Settle(); // the vendor's received invoices load in the background
    }

    static Screen Scan(Rig rig, string code, string expect)
    {
        rig.Phone.Type("SKU/EAN", code);
        return rig.Phone.WaitFor(expect);
    }

    /// <summary>
    /// Dates are relative to today, so the minimum-expiry checks give the same result whenever the
    /// suite runs.
    /// </summary>
    static string Date(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

    /// <summary>The date picker of the details page that is enabled (mfg for type S, expiry for type E).</summary>
    static void TypeDate(Rig rig, string date) =>
        rig.Phone.Type(rig.Phone.Read().Targets.Single(t => t.Label == "Date" && t.Enabled).Number.ToString(), date);

    /// <summary>Taps the delete image of the row that shows the text.</summary>
    static void Delete(Rig rig, string row) =>
        rig.Phone.Tap((rig.Phone.Read().Targets.First(t => t.Label.Contains(row)).Number + 1).ToString());

    [Fact]
    public void Vendor_popup_searches_and_sets_the_vendor()
    {
        using var rig = Open();
        rig.Phone.Tap("≡");
        rig.Phone.WaitFor("Metro Foods");
        rig.Phone.Type("Search Vendor", "sun");
        // Waits for Metro Foods to drop out, because only its absence shows the search has been
        // applied.
        Screen popup = rig.Phone.WaitFor(s => !s.Contains("Metro Foods"), "the filtered list");
        Assert.True(popup.Contains("Sunrise Distributors"), popup.Text);

        rig.Phone.Tap("Sunrise Distributors");
        Screen page = rig.Phone.WaitFor("Vendor Name: Sunrise Distributors");
        // The vendor button stays enabled while the list holds no lines.
        Assert.True(page.Targets.Single(t => t.Label == "≡").Enabled, page.Text);
    }

    [Fact]
    public void A_typed_code_is_looked_up_and_added_and_a_listed_code_adds_one()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        Scan(rig, "100001", "T.QTY- 1.00");
        // The EAN belongs to the same item as 100001, so it raises that line to 2 rather than
        // adding a second one: 2 × 450 = 900 on one line.
        Screen screen = Scan(rig, "8901234500011", "T.QTY- 2.00");

        Assert.True(screen.Contains("Basmati Rice 5kg") && screen.Contains("Total- 900.00") && screen.Contains("T.Lines-1.00"), screen.Text);
        // With a line on the page the vendor can no longer be changed; deleting the last line
        // enables it again.
        Assert.False(screen.Targets.Single(t => t.Label == "≡").Enabled, screen.Text);
        Assert.Contains("(beep)", rig.Phone.Log);
    }

    [Fact]
    public void Scanning_needs_a_vendor_weighs_weight_barcodes_refuses_cost_over_sale_and_opens_batch_items()
    {
        using var rig = Open();
        rig.Phone.Type("SKU/EAN", "100001");
        rig.Phone.WaitFor("Please Select Vendor Name");
        rig.Phone.Answer("Return");

        PickVendor(rig, "Metro Foods");
        // A weight barcode becomes one line whose quantity is the weight, here 1.25.
        Screen screen = Scan(rig, "2012345012505", "Loose Sugar per kg");
        Assert.True(screen.Contains("T.QTY- 1.25"), screen.Text);
        // An unknown code is split as a weight barcode once (split twice, the second would be 100001 weighing
        // 12345), and its weight is not the next item's quantity.
        foreach (string unknown in new[] { "8900000000001", "100001123456789012" })
        {
            rig.Phone.Type("SKU/EAN", unknown);
            // Lets each unknown code finish before the next is typed.
            rig.Phone.Settle();
        }
        screen = Scan(rig, "100003", "Toor Dal 1kg");
        // 1.25 + 1 = 2.25 shows the dal was added as one, and no Basmati shows the long unknown
        // code was not split into 100001.
        Assert.True(screen.Contains("T.QTY- 2.25") && !screen.Contains("Basmati"), screen.Text);

        // Inventory is read and changed only under its Gate lock. A sale price below the inclusive
        // cost makes the scan refused, with no line added.
        lock (rig.Inventory.Gate)
            rig.Inventory.FindItem("100007").SalePrice = 90;
        rig.Phone.Type("SKU/EAN", "100007");
        rig.Dismiss("SalesPrice Should Not Less Than Inclusive CP");
        Assert.False(rig.Phone.Read().Contains("Tea Powder"));

        // A batch item opens its details page instead of being added straight away.
        screen = Scan(rig, "100002", "== LPODetailsPage");
        Assert.True(screen.Contains("Sunflower Oil 1L") && screen.Contains("Batch No:"), screen.Text);
    }

    [Fact]
    public void Advance_search_lists_the_vendors_items_and_adds_the_tapped_one()
    {
        using var rig = Open();
        rig.Phone.Tap("SearchImage.png");
        rig.Dismiss("Please select Vendor Name");

        PickVendor(rig, "Metro Foods");
        rig.Phone.Tap("SearchImage.png");
        Screen popup = rig.Phone.WaitFor("Tea Powder 250g");
        // The search lists only the chosen vendor's items, and Basmati belongs to Fresh Farms.
        Assert.False(popup.Contains("Basmati"), popup.Text);
        rig.Phone.Tap("Tea Powder 250g");
        Screen screen = rig.Phone.WaitFor("T.QTY- 1.00");
        Assert.True(screen.Contains("== LPOScanPage") && screen.Contains("100007"), screen.Text);
    }

    [Fact]
    public void Details_edits_a_line_and_done_sends_it_back()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        Scan(rig, "100001", "T.QTY- 1.00");
        rig.Phone.Tap("Basmati Rice 5kg");
        rig.Phone.WaitFor("== LPODetailsPage");
        rig.Phone.Type("Quantity", "4");
        rig.Phone.Type("Free Qty", "1");
        rig.Phone.Type("Incl CP", "441");
        // Excl CP is the inclusive cost without the 5% tax: 441 / 1.05 = 420.
        Assert.True(rig.Phone.Read().Contains("Excl CP: 420"));
        rig.Phone.Tap("DONE");

        Screen screen = rig.Phone.WaitFor("T.QTY- 4.00");
        // The free quantity is not counted: T.QTY 4 and Total 4 × 441 = 1764.
        Assert.True(screen.Contains("== LPOScanPage") && screen.Contains("Total- 1764.00"), screen.Text);
        // A scanned code raises the edited line from 4 to 5 and keeps the edit.
        Scan(rig, "100001", "T.QTY- 5.00");

        // A decimal (weighed) line stays decimal after an edit.
        Scan(rig, "2012345012505", "T.QTY- 6.25");
        for (int i = 0; i < 2; i++)
        {
            rig.Phone.Tap("Loose Sugar per kg");
            rig.Phone.WaitFor("== LPODetailsPage");
            rig.Phone.Tap("DONE");
            rig.Phone.WaitFor("== LPOScanPage");
        }
        rig.Phone.Tap("Details");
        // The scheme discount is the free quantity at the edited cost: 1 × 441.
        Assert.Contains("Scheme Disc" + Environment.NewLine + "441.00", rig.Phone.WaitFor("Bill Details").Text);
    }

    [Fact]
    public void Done_checks_quantities_batch_numbers_and_expiry_rules()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        Scan(rig, "100002", "== LPODetailsPage");
        rig.Phone.Type("Free Qty", "2");
        rig.Phone.Tap("DONE");
        rig.Dismiss("Free Qty should not be Greater than Actual Qty.");
        rig.Phone.Type("Free Qty", "0");
        rig.Phone.Tap("DONE");
        rig.Dismiss("Please Select BatchNo");
        rig.Phone.Type("Batch No", "SO2401");
        TypeDate(rig, Date(200));
        rig.Phone.Tap("DONE");
        // SO2401 is already in stock, so a new receipt cannot reuse that batch number.
        rig.Dismiss("Batch No Already Existed");
        rig.Phone.Type("Batch No", "NB1");
        TypeDate(rig, Date(10));
        rig.Phone.Tap("DONE");
        rig.Dismiss("Expiry date should be more than Minimum Expiry Days (30)");
        TypeDate(rig, Date(200));
        rig.Phone.Tap("DONE");
        rig.Phone.WaitFor(s => s.Contains("== LPOScanPage") && s.Contains("T.QTY- 1.00"), "the batch line");

        // Type S: the expiry is the manufacture date plus the item's days, which must leave the minimum.
        Scan(rig, "100004", "== LPODetailsPage");
        rig.Phone.Type("Batch No", "MP900");
        TypeDate(rig, Date(-320));
        rig.Phone.Tap("DONE");
        rig.Dismiss("No Of days should be more than Minimum No Of Days");
        TypeDate(rig, Date(-5));
        rig.Phone.Tap("DONE");
        // One line of oil and one of milk powder give T.QTY 2.
        Screen screen = rig.Phone.WaitFor("T.QTY- 2.00");
        Assert.True(screen.Contains("Milk Powder 500g") && screen.Contains("Sunflower Oil 1L"), screen.Text);
    }

    [Fact]
    public void Delete_removes_a_line_after_the_confirm_and_frees_the_vendor()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        Scan(rig, "100001", "T.QTY- 1.00");
        Delete(rig, "Basmati");
        rig.Phone.WaitFor("Are you sure you want to Remove?");
        rig.Phone.Answer("Cancel");
        Assert.True(rig.Phone.WaitFor("T.QTY- 1.00").Contains("Basmati"));

        Delete(rig, "Basmati");
        rig.Phone.WaitFor("Are you sure you want to Remove?");
        rig.Phone.Answer("OK");
        Screen screen = rig.Phone.WaitFor("(empty list)");
        // An empty list frees the vendor button again.
        Assert.True(screen.Contains("T.QTY- 0.00") && screen.Targets.Single(t => t.Label == "≡").Enabled, screen.Text);
    }

    [Fact]
    public void Bill_summary_shows_the_totals_of_the_lines()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        Scan(rig, "100001", "T.QTY- 1.00");
        Scan(rig, "100001", "T.QTY- 2.00");
        rig.Phone.Tap("Details");
        Screen popup = rig.Phone.WaitFor("Bill Details");
        string text = popup.Text;
        Assert.Contains("Sub Total" + Environment.NewLine + "900.00", text);
        // Costs include tax, so the tax is taken out of the total: 900 − 900 / 1.05 = 42.86, and
        // the grand total stays 900.
        Assert.Contains("Tax" + Environment.NewLine + "42.86", text);
        Assert.Contains("Grand Total" + Environment.NewLine + "900.00", text);
        rig.Phone.Tap("CLOSE");
        rig.Phone.WaitFor("== LPOScanPage");
    }

    [Fact]
    public void Post_receives_the_goods_as_a_grn_and_prints_it()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        Scan(rig, "100001", "T.QTY- 1.00");
        Scan(rig, "100002", "== LPODetailsPage");
        rig.Phone.Type("Quantity", "6");
        rig.Phone.Type("Batch No", "NB77");
        TypeDate(rig, Date(200));
        rig.Phone.Tap("DONE");
        rig.Phone.WaitFor("T.QTY- 7.00");
        rig.Phone.Type("Invoice No", "FF-9001");
        rig.Phone.Tap("POST");

        rig.Phone.WaitFor("LOCAL PURCHASE SAVED SUCCESSFULLY WITH GRN NO 2");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        Assert.Contains("(speaks) Local Purchase Saved successfully With GRN No 2", rig.Phone.Log);
        // The print link carries report type 10, the GRN number and the location.
        Assert.Contains(rig.ServerUrl + "/troperliameop/tropertnirpMail?RepType=10&edoc=2&edoccol=L001", string.Join("\n", rig.Phone.Log));

        lock (rig.Inventory.Gate)
        {
            Inventory inv = rig.Inventory;
            // Basmati stock was 40 before this post (see the purchase return test); 40 + 1 = 41.
            Assert.Equal(41, inv.OnHand("L001", "100001"));
            StockLine batch = inv.Stock.Single(s => s.BatchNo == "NB77");
            Assert.Equal(6, batch.Qty);
            Assert.Equal(Date(200), batch.ExpiryDate);
            Grn grn = inv.Grns.Single(g => g.InvoiceNo == "FF-9001");
            Assert.Equal(("2", "V001", "FF-9001"), (grn.GrnNo, grn.VendorCode, grn.InvoiceNo));
            // The batch line is stored first and the plain line keeps an empty batch number.
            Assert.Equal(new[] { "100002/NB77/6", "100001//1" }, grn.Lines.Select(l => l.SkuCode + "/" + l.BatchNo + "/" + l.Qty.ToString("0.##")));
            Assert.Contains(inv.Invoices, i => i.VendorCode == "V001" && i.InvoiceNo == "FF-9001");
        }
    }

    [Fact]
    public void Post_needs_an_invoice_not_yet_received_and_a_line()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        rig.Phone.Tap("POST");
        rig.Dismiss("Invoice Number Required");
        // A received invoice number is refused whatever its case.
        rig.Phone.Type("Invoice No", "ff-7781");
        rig.Phone.Tap("POST");
        rig.Dismiss("Invoice Number Already Exist in Vendor");
        rig.Phone.Type("Invoice No", "FF-9002");
        rig.Phone.Tap("POST");
        // The invoice is checked before the lines, and a refused post records no GRN.
        rig.Dismiss("Data not available,Please scan atleast one item");
        lock (rig.Inventory.Gate)
            Assert.DoesNotContain(rig.Inventory.Grns, g => g.VendorCode == "V001");
    }

    [Fact]
    public void Without_network_post_saves_the_lines_and_the_next_open_brings_them_back()
    {
        using var rig = Open();
        PickVendor(rig, "Fresh Farms Ltd");
        Scan(rig, "100001", "T.QTY- 1.00");
        Scan(rig, "100003", "T.QTY- 2.00");
        rig.Phone.Type("Invoice No", "FF-9003");
        rig.Phone.Radio(false);
        rig.Phone.Tap("POST");
        rig.Phone.WaitFor("Do you want to save in Local");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");
        // With no network each line is kept locally, two rows for two lines.
        Assert.Equal(2, LordaliaLocalDB.Instance.GetLPOLocalData().Count);

        rig.Phone.Radio(true);
        rig.Phone.Tap("LPO");
        Screen screen = rig.Phone.WaitFor("T.Lines-2.00");
        Assert.True(screen.Contains("Basmati Rice 5kg") && screen.Contains("Toor Dal 1kg"), screen.Text);
        // Opening the page brings the saved lines back and empties the local store.
        Assert.Empty(LordaliaLocalDB.Instance.GetLPOLocalData());

        // The page left before no longer takes the messages of this one (a second details page would open).
        PickVendor(rig, "Fresh Farms Ltd");
        rig.Phone.Tap("SearchImage.png");
        rig.Phone.WaitFor("Sunflower Oil 1L");
        rig.Phone.Tap("Sunflower Oil 1L");
        rig.Phone.WaitFor("== LPODetailsPage");
        rig.Phone.Type("Batch No", "NB5");
        TypeDate(rig, Date(200));
        rig.Phone.Tap("DONE");
        rig.Phone.WaitFor(s => s.Contains("== LPOScanPage") && s.Contains("T.Lines-3.00"), "three lines");
        rig.Phone.Type("Invoice No", "FF-9003");
        rig.Phone.Tap("POST");
        // The offline post never reached the server, so this is still GRN 2 and takes the invoice
        // number again.
        rig.Phone.WaitFor("WITH GRN NO 2");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        lock (rig.Inventory.Gate)
            Assert.Equal(3, rig.Inventory.Grns.Single(g => g.InvoiceNo == "FF-9003").Lines.Count);
    }
}
