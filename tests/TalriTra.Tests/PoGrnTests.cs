/*
 * Drives purchase-order receiving against the seeded PO1001, whose two lines are 100001 with 10
 * open and the batch item 100002 with 12, 22 in all. Each test goes from the PO list to the scan
 * page, opens the receiving page for batch items or tapped rows, then uses the detail pages and
 * POST. The helpers each make one of these hops and wait for the screen text that proves it
 * worked. Scan rows read "─ SKU | ... | PO Qty | n | Rec Qty | m |", where PO Qty is what was
 * still open when the row was made. Posted results are checked in the shared inventory under its
 * Gate lock.
 */
namespace TalriTra.Tests;

/// <summary>PO GRN: the open POs, scanning against a PO, line details, the bill summary and the GRN post.</summary>
public class PoGrnTests
{
    /// <summary>Logs in, opens the seed's PO and waits until its lines are loaded.</summary>
    static Screen OpenPo(Rig rig)
    {
        rig.Login();
        rig.Phone.Tap("PO GRN");
        rig.Phone.WaitFor("PO No PO1001");
        rig.Phone.Tap("PO No PO1001");
        // Waiting for the page name and for "(busy)" to clear means the PO's lines have loaded, so
        // a scan right after is checked against them.
        return rig.Phone.WaitFor(s => s.Contains("== POScanPage") && !s.Contains("(busy)"), "the PO's lines");
    }

    static Screen Scan(Rig rig, string code, string expect)
    {
        // The code goes into the field named "SKU/EAN"; expect is whatever text proves the scan
        // took effect, either a row or an alert.
        rig.Phone.Type("SKU/EAN", code);
        return rig.Phone.WaitFor(expect);
    }

    /// <summary>Enters a batch on the receiving page and waits for the scan page again.</summary>
    static Screen Batch(Rig rig, string batch, string qty, string expiry, string expect)
    {
        // The helper fills batch, received quantity and expiry (yyyy-MM-dd), then leaves with
        // DONE.
        rig.Phone.WaitFor("== POReceivingPage");
        rig.Phone.Type("Batch No", batch);
        rig.Phone.Type("Rec Qty", qty);
        rig.Phone.Type("Date", expiry);
        rig.Phone.Tap("DONE");
        return rig.Phone.WaitFor(expect);
    }

    /// <summary>
    /// The "─ " before the code and the " |" after it keep 100001 from matching a longer code, and
    /// both column pairs must be on the same screen line.
    /// </summary>
    static bool HasRow(Screen s, string sku, string poQty, string recQty) =>
        s.Lines.Any(l => l.Contains("─ " + sku + " |") && l.Contains("| PO Qty | " + poQty + " | Rec Qty | " + recQty + " |"));

    [Fact]
    public void The_open_pos_of_the_location_list_and_a_po_opens_its_scan_page()
    {
        using var rig = new Rig();
        rig.Login();
        rig.Phone.Tap("PO GRN");
        Screen list = rig.Phone.WaitFor("PO No PO1001");
        // Open Qty 22 is the two open quantities, 10 and 12, added together.
        Assert.True(list.Contains("Fresh Farms Ltd") && list.Contains("Open Qty 22"), list.Text);

        rig.Phone.Tap("PO No PO1001");
        Screen scan = rig.Phone.WaitFor("== POScanPage");
        Assert.True(scan.Contains("PoNO: PO1001"), scan.Text);
        rig.Phone.WaitFor(s => !s.Contains("(busy)"), "the PO's lines");
        // BACK returns to the list, which shows PO1001 again; RETURN then leaves for home.
        rig.Phone.Tap("BACK");
        rig.Phone.WaitFor("== POListPage");
        rig.Phone.WaitFor("PO No PO1001");
        rig.Phone.Tap("RETURN");
        rig.Phone.WaitFor("== HomePage");
    }

    [Fact]
    public void A_code_typed_or_scanned_adds_a_line_or_raises_it_and_a_code_off_the_po_is_refused()
    {
        using var rig = new Rig();
        // The discount is set under Gate before the page opens, so the scan page loads the line
        // with 10%.
        lock (rig.Inventory.Gate)
            rig.Inventory.PurchaseOrders[0].Lines[0].DiscPerc = 10;
        OpenPo(rig);
        Screen s = Scan(rig, "100001", "Rec Qty | 1");
        Assert.True(HasRow(s, "100001", "10", "1") && s.Contains("T.QTY- 1.00") && s.Contains("Total- 450.00"), s.Text);
        // The first scan takes the order line's discount.
        rig.Phone.Tap("<vieweye.png>");
        Assert.Contains("Disc %|10", string.Join("|", rig.Phone.WaitFor("== POSKUDetailsPage").Lines));
        rig.Phone.Tap("BACK");
        rig.Phone.WaitFor("== POScanPage");

        // A camera read of 100001's EAN raises the existing row to 2 instead of adding a second
        // row, so T.Lines stays at 1.
        rig.Phone.Tap("<ScanImage.png>");
        rig.Phone.WaitFor("(camera)");
        rig.Phone.Scan("8901234500011");
        s = rig.Phone.WaitFor("Rec Qty | 2");
        Assert.True(s.Contains("T.QTY- 2.00") && s.Contains("Total- 900.00") && s.Contains("T.Lines-1.00"), s.Text);

        // A code with no line on this PO is refused with an alert and a beep.
        Scan(rig, "100007", "This item not available in this PO");
        rig.Phone.Answer("OK");
        Assert.Contains("(beep)", rig.Phone.Log);
    }

    [Fact]
    public void A_batch_item_opens_its_details_and_a_tapped_row_takes_a_new_quantity()
    {
        using var rig = new Rig();
        OpenPo(rig);
        // Typing 100002's EAN rather than its SKU still opens the receiving page, because the item
        // takes batches.
        rig.Phone.Type("SKU/EAN", "8901234500028");
        Screen s = Batch(rig, "B1", "5", "2027-06-30", "Rec Qty | 5");
        // Five received come to 600.00, or 120.00 each; the row's PO Qty still shows the full 12.
        Assert.True(HasRow(s, "100002", "12", "5") && s.Contains("T.QTY- 5.00") && s.Contains("Total- 600.00"), s.Text);

        Scan(rig, "100001", "Rec Qty | 1");
        // A refused edit left with BACK leaves the line as it was.
        rig.Phone.Tap("100001 | Basmati");
        rig.Phone.WaitFor("== POReceivingPage");
        rig.Phone.Type("Rec Qty", "0");
        rig.Phone.Tap("DONE");
        rig.Dismiss("Quantity Required");
        rig.Phone.Tap("BACK");
        Scan(rig, "100001", "Rec Qty | 2");
        rig.Phone.Tap("100001 | Basmati");
        rig.Phone.WaitFor("== POReceivingPage");
        // A line without batches opens the receiving page with no Batch No field.
        Assert.False(rig.Phone.Read().Contains("Batch No"));
        rig.Phone.Type("Rec Qty", "4");
        rig.Phone.Tap("DONE");
        s = rig.Phone.WaitFor("Rec Qty | 4");
        // The typed 4 replaces the 2 rather than adding to it: T.QTY 9.00 is 5 for B1 plus 4.
        Assert.True(HasRow(s, "100001", "10", "4") && s.Contains("T.QTY- 9.00"), s.Text);
    }

    [Fact]
    public void The_details_refuse_a_blank_or_known_batch_a_short_expiry_and_too_much()
    {
        using var rig = new Rig();
        OpenPo(rig);
        rig.Phone.Type("SKU/EAN", "100002");
        rig.Phone.WaitFor("== POReceivingPage");
        // Each refusal is dismissed and the page stays, so the fields are fixed one by one: blank
        // batch, a batch that already exists, expiry, then quantity.
        rig.Phone.Tap("DONE");
        rig.Dismiss("Batch No should not blank");

        rig.Phone.Type("Batch No", "so2401");
        rig.Phone.Tap("DONE");
        rig.Dismiss("Batch No Already Existed");

        rig.Phone.Type("Batch No", "B9");
        // Ten days ahead falls short of the item's 30-day minimum named in the alert.
        rig.Phone.Type("Date", DateTime.Today.AddDays(10).ToString("yyyy-MM-dd"));
        rig.Phone.Tap("DONE");
        rig.Dismiss("Expiry date should be more than Minimum Expiry Days (30)");

        // 13 is more than the line's open 12.
        rig.Phone.Type("Rec Qty", "13");
        rig.Phone.Tap("DONE");
        rig.Dismiss("Quantity More than Actual Quantity");
        rig.Phone.WaitFor("== POReceivingPage");
    }

    [Fact]
    public void Further_batches_start_with_what_is_still_open_and_a_full_line_takes_no_more()
    {
        using var rig = new Rig();
        OpenPo(rig);
        rig.Phone.Type("SKU/EAN", "100002");
        Batch(rig, "B1", "5", "2027-06-30", "Rec Qty | 5");
        rig.Phone.Type("SKU/EAN", "100002");
        // The second batch starts at 7, the 12 ordered less the 5 in B1.
        rig.Phone.WaitFor("Rec Qty: 7");
        // A second batch with the same expiry is a line of its own.
        Screen s = Batch(rig, "B2", "4", "2027-06-30", "Rec Qty | 4");
        Assert.True(HasRow(s, "100002", "7", "4") && HasRow(s, "100002", "12", "5"), s.Text);

        rig.Phone.Type("SKU/EAN", "100002");
        s = rig.Phone.WaitFor("== POReceivingPage");
        // After B1 (5) and B2 (4), the third batch starts at 3.
        Assert.True(s.Contains("Rec Qty: 3"), s.Text);
        // B3 takes the last 3, so T.QTY reaches 12 (5 + 4 + 3) and one more scan of 100002 is
        // refused.
        Batch(rig, "B3", "3", "2027-08-30", "T.QTY- 12.00");
        Scan(rig, "100002", "Quantity More than Actual Quantity");
        rig.Phone.Answer("OK");

        Scan(rig, "100001", "Rec Qty | 1");
        rig.Phone.Tap("100001 | Basmati");
        rig.Phone.WaitFor("== POReceivingPage");
        // Set to 10, 100001 holds its whole open quantity, so its next scan is refused as well.
        rig.Phone.Type("Rec Qty", "10");
        rig.Phone.Tap("DONE");
        rig.Phone.WaitFor("Rec Qty | 10");
        Scan(rig, "100001", "Quantity More than Actual Quantity");
    }

    [Fact]
    public void The_eye_shows_the_line_value_and_the_bin_removes_the_line_after_a_confirm()
    {
        using var rig = new Rig();
        OpenPo(rig);
        Scan(rig, "100001", "Rec Qty | 1");
        Scan(rig, "100001", "Rec Qty | 2");
        rig.Phone.Tap("<vieweye.png>");
        Screen value = rig.Phone.WaitFor("== POSKUDetailsPage");
        string text = string.Join("|", value.Lines);
        // Two units at 450.00 give a Grand Total of 900.00 with 5% tax inside it: 900 / 1.05 =
        // 857.14 is the ACP, and 900 − 857.14 = 42.86 is the tax.
        Assert.Contains("Total ACP|857.14", text);
        Assert.Contains("Tax 5 %|42.86", text);
        Assert.Contains("Grand Total|900.00", text);
        rig.Phone.Tap("BACK");
        rig.Phone.WaitFor("== POScanPage");

        rig.Phone.Tap("<Delete.png>");
        rig.Phone.WaitFor("Are you sure you want to Remove?");
        // Cancel keeps the line at 2; OK removes it, which empties the list and sets both totals
        // to zero.
        rig.Phone.Answer("Cancel");
        rig.Phone.WaitFor("Rec Qty | 2");
        rig.Phone.Tap("<Delete.png>");
        rig.Phone.WaitFor("Are you sure you want to Remove?");
        rig.Phone.Answer("OK");
        Screen s = rig.Phone.WaitFor("T.QTY- 0.00");
        Assert.True(s.Contains("(empty list)") && s.Contains("T.Lines-0.00"), s.Text);
    }

    [Fact]
    public void Details_shows_the_bill_summary_of_the_lines()
    {
        using var rig = new Rig();
        OpenPo(rig);
        Scan(rig, "100001", "Rec Qty | 1");
        rig.Phone.Type("SKU/EAN", "100002");
        Batch(rig, "B1", "5", "2027-06-30", "Rec Qty | 5");
        rig.Phone.Tap("Details");
        Screen popup = rig.Phone.WaitFor("== POButtonDetailsPopPage");
        string text = string.Join("|", popup.Lines);
        // Sub Total 1050.00 is one 100001 at 450.00 plus five 100002 at 600.00; Tax 50.00 matches
        // 1050 less 1050 / 1.05 = 1000.
        Assert.Contains("Sub Total|1050.00", text);
        Assert.Contains("Tax|50.00", text);
        Assert.Contains("Grand Total|1050.02", text);
        rig.Phone.Tap("CLOSE");
        rig.Phone.WaitFor("== POScanPage");
    }

    [Fact]
    public void Posting_records_the_grn_prints_it_and_a_second_grn_receives_only_what_is_open()
    {
        using var rig = new Rig();
        OpenPo(rig);
        Scan(rig, "100001", "Rec Qty | 1");
        rig.Phone.Tap("100001 | Basmati");
        rig.Phone.WaitFor("== POReceivingPage");
        // Free Qty 2 is set on top of the 1 already received.
        rig.Phone.Type("Free Qty", "2");
        rig.Phone.Tap("DONE");
        rig.Phone.WaitFor("== POScanPage");
        // The free quantity stays on the line when it is scanned again.
        Scan(rig, "100001", "Rec Qty | 2");
        rig.Phone.Type("SKU/EAN", "100002");
        // T.QTY 7.00 is 2 of 100001 plus 5 in B1; the 2 free units are not counted in it.
        Batch(rig, "B1", "5", "2027-06-30", "T.QTY- 7.00");
        rig.Phone.Type("Invoice No", "INV-77");
        rig.Phone.Tap("POST");
        // The seed already holds one GRN, so this post becomes GRN 2.
        rig.Phone.WaitFor("GRN SAVED SUCCESSFULLY. GRN NO 2");
        rig.Phone.Answer("Return");
        // Open Qty falls from 22 to 15, by the 7 received; free units do not reduce it.
        Screen list = rig.Phone.WaitFor("Open Qty 15");
        Assert.True(list.Contains("== POListPage"), list.Text);
        Assert.Contains("(speaks) GRN Saved Successfully. GRN No 2", rig.Phone.Log);
        // Posting opens a report on the server's own URL for this GRN and location.
        Assert.Contains(rig.Phone.Log, l => l.StartsWith("(opens) " + rig.ServerUrl) && l.EndsWith("RepType=10&edoc=2&edoccol=L001"));

        lock (rig.Inventory.Gate)
        {
            var inv = rig.Inventory;
            // 100001's GRN line is 4, the 2 received plus the 2 free, and all 4 go into L001's
            // stock, which ends at 44.
            Assert.Equal(44, inv.OnHand("L001", "100001"));
            var batch = inv.Stock.Single(x => x.LocCode == "L001" && x.BatchNo == "B1");
            Assert.Equal(("100002", 5m, "2027-06-30"), (batch.SkuCode, batch.Qty, batch.ExpiryDate));
            var po = inv.PurchaseOrders.Single(p => p.PoNo == "PO1001");
            // Open quantities fall by received units only: 10 − 2 = 8 and 12 − 5 = 7.
            Assert.Equal(new[] { 8m, 7m }, po.Lines.Select(l => l.Open));
            // The invoice number is recorded against the PO's vendor, V001.
            Assert.Contains(inv.Invoices, i => i.VendorCode == "V001" && i.InvoiceNo == "INV-77");
            var grn = inv.Grns.Single(g => g.GrnNo == "2");
            Assert.False(grn.Stacked);
            Assert.Equal("100001:4 100002/B1:5", string.Join(" ", grn.Lines.OrderBy(l => l.SkuCode).Select(l => l.SkuCode + (l.BatchNo == "" ? "" : "/" + l.BatchNo) + ":" + l.Qty)));
        }

        rig.Phone.Tap("PO No PO1001");
        rig.Phone.WaitFor(s => s.Contains("== POScanPage") && !s.Contains("(busy)"), "the PO's lines");
        Screen s = Scan(rig, "100001", "Rec Qty | 1");
        // Reopened, 100001's row shows PO Qty 8, which is what is left after the first GRN.
        Assert.True(HasRow(s, "100001", "8", "1"), s.Text);
        // Only the reopened scan page takes the received batch: one line, one sound.
        rig.Phone.Type("SKU/EAN", "100002");
        rig.Phone.WaitFor("== POReceivingPage");
        int beeps = rig.Phone.Log.Count(l => l == "(beep)");
        Batch(rig, "B2", "2", "2027-06-30", "Rec Qty | 2");
        rig.Phone.Settle();
        Assert.Equal(beeps + 1, rig.Phone.Log.Count(l => l == "(beep)"));
    }

    [Fact]
    public void Posting_needs_an_invoice_not_yet_received_and_asks_before_leaving_lines_unscanned()
    {
        using var rig = new Rig();
        OpenPo(rig);
        Scan(rig, "100001", "Rec Qty | 1");
        // POST checks in this order: a missing invoice number, an invoice number this vendor has
        // already used, then the count of scanned lines against PO lines.
        rig.Phone.Tap("POST");
        rig.Dismiss("Invoice Number Required");

        rig.Phone.Type("Invoice No", "ff-7781");
        rig.Phone.Tap("POST");
        rig.Dismiss("Invoice Number Already Exist in Vendor");

        rig.Phone.Type("Invoice No", "INV-78");
        rig.Phone.Tap("POST");
        // With two PO lines and one scanned, POST asks before going on; Cancel returns with
        // nothing posted, so the seed's GRN is still the only one.
        rig.Phone.WaitFor("Total Line Items Count 2 , Scanned Line Items Count 1");
        rig.Phone.Tap("Cancel");
        rig.Phone.WaitFor("== POScanPage");
        lock (rig.Inventory.Gate)
            Assert.Single(rig.Inventory.Grns);

        // With no network, OK brings the network alert, and closing it gives the page back.
        rig.Phone.Radio(false);
        rig.Phone.Tap("POST");
        rig.Phone.WaitFor("Total Line Items Count 2");
        rig.Phone.Tap("OK");
        rig.Dismiss("You don't have internet connection");
        rig.Phone.WaitFor("== POScanPage");
        rig.Phone.Radio(true);
        rig.Phone.Tap("POST");
        rig.Phone.WaitFor("Total Line Items Count 2");
        rig.Phone.Tap("OK");
        rig.Phone.WaitFor("GRN SAVED SUCCESSFULLY. GRN NO 2");
        rig.Phone.Answer("Return");
        // Open Qty 21 is 22 less the single 100001 received.
        rig.Phone.WaitFor("Open Qty 21");
    }
}
