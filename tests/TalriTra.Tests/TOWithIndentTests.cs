/*
 * Drives the transfer-out-with-indent page through Rig. A test opens it from Home, picks the
 * receiving store from the location list and loads that store's open indent. It then counts the
 * indent's items by scan or typed quantity and submits. The sending store is L001, whose stock is
 * checked and drawn down, and the transfer is read back from the inventory under its Gate lock.
 * Scans are given time to be read with Settle, and InRow finds a row's buttons and quantity field
 * by their order on the screen.
 */
using PhoneStandIn;
using ServerStandIn;
using TalriTra.DB;

namespace TalriTra.Tests;

/// <summary>Transfer out with indent: the destination, its open indent, counting by scan, submit and the offline save.</summary>
public class TOWithIndentTests
{
    /// <summary>From Home: opens the page, picks City Branch (L002) and loads its open indent IND0501.</summary>
    static Screen OpenIndent(Rig rig)
    {
        // Rig.Open logs in first, so OpenIndent must start from a fresh Rig.
        rig.Open("TO With Indent", "TOWithIndentPage");
        PickStore(rig, "City Branch");
        // ≡ lists the picked store's open indents.
        rig.Phone.Tap("≡");
        rig.Phone.WaitFor("IND0501");
        rig.Phone.Tap("IND0501");
        return rig.Phone.WaitFor("Tea Powder 250g");
    }

    static void PickStore(Rig rig, string store)
    {
        rig.Phone.Tap("<Location.png>");
        rig.Phone.WaitFor(store);
        rig.Phone.Tap(store);
        rig.Phone.WaitFor("== TOWithIndentPage");
    }

    /// <summary>The scanner types the code into the scan field; the page reads it a moment later.</summary>
    static void Scan(Rig rig, string code)
    {
        rig.Phone.Type("Scan SKU/EAN Code", code);
        rig.Phone.Settle();
    }

    static void ScanBatch(Rig rig, string code, string batch)
    {
        Scan(rig, code);
        rig.Phone.WaitFor(batch);
        rig.Phone.Tap(batch);
        rig.Phone.WaitFor("== TOWithIndentPage");
    }

    /// <summary>The number of the element with that label (or the quantity field for null) in the first row showing the text.</summary>
    static string InRow(Rig rig, string row, string label)
    {
        var targets = rig.Phone.Read().Targets.ToList();
        // Rows are found as Xamarin.Forms cells whose label holds the text. The first match wins,
        // so the text must single out the row, as "| 2 |" does between two Sunflower rows.
        int at = targets.FindIndex(t => t.Element is Xamarin.Forms.Cell && t.Label.Contains(row));
        Assert.True(at >= 0, "no row " + row);
        return targets.Skip(at + 1).First(t => label == null ? t.Element is Xamarin.Forms.Entry : t.Label == label).Number.ToString();
    }

    static Transfer OnlyTransfer(Rig rig)
    {
        // The transfers checked here are picked out by having an indent number; Assert.Single
        // fails on none or several.
        lock (rig.Inventory.Gate)
            return Assert.Single(rig.Inventory.Transfers, t => t.IndentNo != null);
    }

    [Fact]
    public void The_store_is_chosen_and_its_open_indent_loads_with_this_stores_stock()
    {
        using var rig = new Rig();
        Screen screen = OpenIndent(rig);
        Assert.True(screen.Contains("City Branch"), screen.Text);
        // Indent lines load at 0 with a + button, and the batch item has no batch yet.
        Assert.True(screen.Contains("100001 | 8901234500011 | Basmati Rice 5kg | - | 0 | +"), screen.Text);
        Assert.True(screen.Contains("100002 | 8901234500028 | Sunflower Oil 1L | - | 0 | +"), screen.Text);

        // Another store has no open indent.
        PickStore(rig, "Central Warehouse");
        rig.Phone.Tap("≡");
        // Central Warehouse has no open indent, so ≡ only brings up a popup.
        rig.Dismiss("Data is not available");
    }

    [Fact]
    public void Scanning_counts_the_indents_items_and_batch_items_by_their_batch()
    {
        using var rig = new Rig();
        OpenIndent(rig);
        Scan(rig, "100001");
        Scan(rig, "8901234500011");
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 2 |");

        Scan(rig, "100002");
        Screen batches = rig.Phone.WaitFor("== TOWithIndentBatchPop");
        Assert.True(batches.Contains("SO2401 | 2027-06-30 | 24") && batches.Contains("SO2402 | 2027-09-30 | 12"), batches.Text);
        rig.Phone.Tap("SO2401");
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 1 |");
        // The camera's scan: the same batch again, then the other batch on a row of its own.
        rig.Phone.Tap("<ScanImage.png>");
        rig.Phone.WaitFor("(camera)");
        rig.Phone.Scan("8901234500028");
        rig.Phone.WaitFor("SO2401");
        rig.Phone.Tap("SO2401");
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 2 |");
        ScanBatch(rig, "100002", "SO2402");
        // SO2402 gets a row of its own at 1, while SO2401's row stays at 2.
        Screen screen = rig.Phone.WaitFor("Sunflower Oil 1L | - | 1 |");
        Assert.True(screen.Contains("Sunflower Oil 1L | - | 2 |"), screen.Text);

        // 100007 (Tea Powder) is on the indent but has no stock here; 100005 is not on the indent
        // at all. Neither changes a row.
        Scan(rig, "100007");
        rig.Phone.WaitFor("QOH not Available");
        rig.Phone.Answer("Return");
        Scan(rig, "100005");
        rig.Dismiss("No data Found");
        Assert.True(rig.Phone.Read().Contains("Tea Powder 250g | - | 0 |"));
    }

    [Fact]
    public void Submit_sends_the_stock_closes_the_indent_and_leaves_a_transfer_to_receive()
    {
        using var rig = new Rig();
        OpenIndent(rig);
        Scan(rig, "100001");
        rig.Phone.Type(InRow(rig, "Basmati Rice", null), "3");
        ScanBatch(rig, "100002", "SO2402");
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("TRANSFER OUT SAVED SUCCESSFULLY STOCK. 1");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        Assert.Contains("(speaks) Transfer Out Saved Successfully Stock. 1", rig.Phone.Log);
        // The log must also hold a line ending with this exact path and query.
        Assert.Contains(rig.Phone.Log, l => l.EndsWith("/troperliameop/tropertnirpMail?RepType=55&edoc=1&edoccol=L001"));

        Transfer transfer = OnlyTransfer(rig);
        lock (rig.Inventory.Gate)
        {
            // Transfer 1 goes from L001 to L002 on IND0501 and is not yet received.
            Assert.Equal(("1", "L001", "L002", "IND0501", false), (transfer.TransferNo, transfer.FromLoc, transfer.ToLoc, transfer.IndentNo, transfer.Received));
            // The batch line comes first and carries its batch's expiry; the non-batch line leaves
            // both fields empty.
            Assert.Equal(new[] { "100002/SO2402/2027-09-30/1", "100001///3" }, transfer.Lines.Select(l => $"{l.SkuCode}/{l.BatchNo}/{l.ExpiryDate}/{l.Qty:0}"));
            Assert.True(rig.Inventory.Indents.Single(i => i.IndentNo == "IND0501").Closed);
            // L001's stock drops by what was sent: Basmati 40 - 3 = 37 and SO2402 12 - 1 = 11.
            Assert.Equal(37, rig.Inventory.OnHand("L001", "100001"));
            Assert.Equal(11, rig.Inventory.Stock.Single(s => s.LocCode == "L001" && s.BatchNo == "SO2402").Qty);
        }
    }

    [Fact]
    public void Offline_submit_saves_the_lines_and_the_next_open_brings_them_back_with_their_indent()
    {
        using var rig = new Rig();
        OpenIndent(rig);
        Scan(rig, "100001");
        ScanBatch(rig, "100002", "SO2401");
        rig.Phone.Radio(false);
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("Internet is not available");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");
        // Three lines are kept on the phone.
        Assert.Equal(3, LordaliaLocalDB.Instance.GetTOIndentLocalData().Count);

        rig.Phone.Radio(true);
        rig.Phone.Tap("TO With Indent");
        Screen screen = rig.Phone.WaitFor("Sunflower Oil 1L | - | 1 |");
        Assert.True(screen.Contains("Basmati Rice 5kg | - | 1 |"), screen.Text);
        // Loading the saved lines empties the phone's table. The store must be picked again, yet
        // the transfer still carries IND0501.
        Assert.Empty(LordaliaLocalDB.Instance.GetTOIndentLocalData());
        PickStore(rig, "City Branch");
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("SUCCESSFULLY STOCK. 1");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        Transfer transfer = OnlyTransfer(rig);
        lock (rig.Inventory.Gate)
        {
            Assert.Equal("IND0501", transfer.IndentNo);
            // Although three lines were saved, only two reach the transfer: SO2401's 1 and
            // Basmati's 1.
            Assert.Equal(new[] { "100002/SO2401/1", "100001//1" }, transfer.Lines.Select(l => $"{l.SkuCode}/{l.BatchNo}/{l.Qty:0}"));
        }
    }

    [Fact]
    public void Quantities_stay_within_indent_and_stock_and_delete_removes_the_tapped_row()
    {
        using var rig = new Rig();
        OpenIndent(rig);
        rig.Phone.Type(InRow(rig, "Basmati Rice", null), "5");
        rig.Phone.Tap(InRow(rig, "Basmati Rice", "+"));
        // Basmati's indent quantity is 5, so + past it and a typed 6 are both refused, and the row
        // stays at 5.
        rig.Phone.WaitFor("Greater Than Indent Qty  5");
        rig.Phone.Answer("Return");
        rig.Phone.Type(InRow(rig, "Basmati Rice", null), "6");
        rig.Phone.WaitFor("Greater than Indent Qty");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 5 |");
        // Tea Powder has no stock at L001, so + is refused; going below 0 with - is refused too.
        rig.Phone.Tap(InRow(rig, "Tea Powder", "+"));
        rig.Phone.WaitFor("Greater Than QOH Qty  0");
        rig.Phone.Answer("Return");
        rig.Phone.Tap(InRow(rig, "Tea Powder", "-"));
        rig.Phone.WaitFor("Less Than Zero");
        rig.Phone.Answer("Return");
        Assert.True(rig.Phone.Read().Contains("Tea Powder 250g | - | 0 |"));

        // Two SO2401 scans make a row of 2 and SO2402 a row of 1; deleting the row of 2 leaves the
        // SO2402 row.
        ScanBatch(rig, "100002", "SO2401");
        ScanBatch(rig, "100002", "SO2401");
        ScanBatch(rig, "100002", "SO2402");
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 1 |");
        rig.Phone.Tap(InRow(rig, "Sunflower Oil 1L | - | 2 |", "<Delete.png>"));
        rig.Phone.WaitFor("Are you sure you want to Remove?");
        rig.Phone.Answer("OK");
        Screen screen = rig.Phone.WaitFor(s => !s.Contains("Sunflower Oil 1L | - | 2 |"), "the SO2401 row gone");
        Assert.True(screen.Contains("Sunflower Oil 1L | - | 1 |"), screen.Text);
    }

    [Fact]
    public void Submit_needs_a_store_and_a_quantity_and_the_server_refuses_stock_the_batch_lacks()
    {
        using var rig = new Rig();
        rig.Open("TO With Indent", "TOWithIndentPage");
        // The checks come in order: no store first, then no quantity, then the server's stock
        // check.
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("Please Select TOLocation");
        rig.Phone.Answer("Return");

        PickStore(rig, "City Branch");
        rig.Phone.Tap("≡");
        rig.Phone.WaitFor("IND0501");
        rig.Phone.Tap("IND0501");
        rig.Phone.WaitFor("Tea Powder 250g");
        rig.Phone.Tap("SUBMIT");
        rig.Dismiss("Quantity is Required");

        // A batch item's count typed on its indent line, with no batch picked.
        rig.Phone.Type(InRow(rig, "Sunflower Oil", null), "2");
        rig.Phone.Tap("SUBMIT");
        // The server refuses 2 of 100002 with no batch, and nothing changes: there is no transfer,
        // the indent stays open, and L001 keeps 36 (24 in SO2401 plus 12 in SO2402).
        rig.Phone.WaitFor("INSUFFICIENT STOCK FOR 100002");
        rig.Phone.Answer("Return");
        lock (rig.Inventory.Gate)
        {
            Assert.DoesNotContain(rig.Inventory.Transfers, t => t.IndentNo != null);
            Assert.False(rig.Inventory.Indents.Single(i => i.IndentNo == "IND0501").Closed);
            Assert.Equal(36, rig.Inventory.OnHand("L001", "100002"));
        }
        // A server that does not answer is told and gives the page back.
        rig.StopServer();
        rig.Phone.Tap("SUBMIT");
        rig.Dismiss("Bad internet connectivity");
        rig.Phone.WaitFor(s => s.Find("SUBMIT").Enabled && !s.Contains("(busy)"), "the page back");
    }
}
