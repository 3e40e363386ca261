using ServerStandIn;
using Xamarin.Forms;

namespace TalriTra.Tests;

/// <summary>Transfer out (send stock to another store) and transfer in (receive a transfer), from Home.</summary>
public class TransferTests
{
    /// <summary>The number of the list row showing the text; its −, quantity, + and delete follow it.</summary>
    static int Row(Rig rig, string text) =>
        rig.Phone.Read().Targets.First(t => t.Element is Cell && t.Label.Contains(text)).Number;

    /// <summary>
    /// Types the code into the scan field and blocks until `until` appears, whether that is a new
    /// row, a changed quantity, a batch popup or an error message.
    /// </summary>
    static void Scan(Rig rig, string code, string until)
    {
        rig.Phone.Type("Scan SKU/EAN Code", code);
        rig.Phone.WaitFor(until);
    }

    /// <summary>
    /// Waits for the message first, so the button answered belongs to that popup and not to an
    /// earlier one still closing.
    /// </summary>
    static void Answer(Rig rig, string message, string button)
    {
        rig.Phone.WaitFor(message);
        rig.Phone.Answer(button);
    }

    /// <summary>
    /// Opens the store list from the location icon and picks a store, then waits for the page to
    /// return with the store shown.
    /// </summary>
    static void ChooseStore(Rig rig, string store, string page)
    {
        rig.Phone.Tap("Location.png");
        rig.Phone.WaitFor(store);
        rig.Phone.Tap(store);
        // Both conditions are needed: the page marker alone could match before the choice is
        // applied, and the store name alone could match the list itself.
        rig.Phone.WaitFor(s => s.Contains("== " + page) && s.Contains(store), store);
    }

    /// <summary>
    /// Returns null when no line matches; items without a batch are found with the default `batch`
    /// argument.
    /// </summary>
    static StockLine Stock(Rig rig, string loc, string sku, string batch = "")
    {
        lock (rig.Inventory.Gate)
            return rig.Inventory.Stock.FirstOrDefault(s => s.LocCode == loc && s.SkuCode == sku && s.BatchNo == batch);
    }

    [Fact]
    public void Transfer_out_sends_scanned_units_batches_and_weights_to_the_chosen_store()
    {
        using var rig = new Rig();
        rig.Open("Transfer Out", "TOPage");
        rig.Phone.Tap("Location.png");
        Screen stores = rig.Phone.WaitFor("Central Warehouse");
        // The destination list must include the other stores and leave out Main Store.
        Assert.True(stores.Contains("City Branch") && stores.Contains("Central Warehouse") && !stores.Contains("Main Store"), stores.Text);
        rig.Phone.Tap("City Branch");
        Screen page = rig.Phone.WaitFor(s => s.Contains("== TOPage") && s.Contains("City Branch"), "the destination");
        Assert.True(page.Contains("{Stock Balancing / Branch Request}"), page.Text);
        rig.Phone.Pick("Select Reason", "Branch Request");

        Scan(rig, "100001", "Basmati Rice 5kg");
        // `Settle` lets pending work finish, so the busy check below sees the state after the
        // first scan.
        rig.Phone.Settle();
        Assert.DoesNotContain("(busy)", rig.Phone.Read().Text);
        // This barcode raises the quantity of the existing Basmati Rice row to 2 instead of adding
        // a new row, as the `100001//2` line below confirms.
        Scan(rig, "8901234500011", "| 2 |");
        // The batch item through the camera: the batch popup still reaches the page afterwards.
        rig.Phone.Tap("ScanImage.png");
        rig.Phone.WaitFor("(camera)");
        rig.Phone.Scan("8901234500028");
        Screen batches = rig.Phone.WaitFor("SO2402 |");
        // Each batch row shows number, expiry and quantity on hand.
        Assert.True(batches.Contains("SO2401 | 2027-06-30 | 24") && batches.Contains("SO2402 | 2027-09-30 | 12"), batches.Text);
        rig.Phone.Tap("SO2402");
        rig.Phone.WaitFor("Sunflower Oil 1L");
        // Weight barcode: EAN 2012345, weight 01250 (1.25 kg), one check digit.
        Scan(rig, "2012345012507", "| 1.25 |");

        rig.Phone.Tap("SUBMIT");
        // The success message carries the new transfer number, 1; answering Return goes back to
        // Home.
        Answer(rig, "TRANSFER OUT SAVED SUCCESSFULLY STOCK. 1", "Return");
        rig.Phone.WaitFor("== HomePage");
        rig.Phone.Settle();
        Assert.Contains("(speaks) Transfer Out Saved Successfully Stock. 1", rig.Phone.Log);
        // After saving, the page requests a mail report for document 1 at L001, and the request
        // shows in the phone log.
        Assert.Contains(rig.ServerUrl + "/troperliameop/tropertnirpMail?RepType=55&edoc=1&edoccol=L001", string.Join("\n", rig.Phone.Log));

        // Worked stock: rice 40 − 2 = 38, SO2402 12 − 1 = 11, SO2401 untouched at 24, sugar 50.5 −
        // 1.25 = 49.25.
        Assert.Equal(38, Stock(rig, "L001", "100001").Qty);
        Assert.Equal(11, Stock(rig, "L001", "100002", "SO2402").Qty);
        Assert.Equal(24, Stock(rig, "L001", "100002", "SO2401").Qty);
        Assert.Equal(49.25m, Stock(rig, "L001", "100006").Qty);
        lock (rig.Inventory.Gate)
        {
            Transfer sent = Assert.Single(rig.Inventory.Transfers, t => t.TransferNo == "1");
            Assert.Equal(("L001", "L002", "T02", false), (sent.FromLoc, sent.ToLoc, sent.ReasonCode, sent.Received));
            // Lines are stored in reverse scan order, and `0.##` prints whole quantities without
            // decimals.
            Assert.Equal(new[] { "100006//1.25", "100002/SO2402/1", "100001//2" }, sent.Lines.Select(l => l.SkuCode + "/" + l.BatchNo + "/" + l.Qty.ToString("0.##")));
        }
    }

    [Fact]
    public void Transfer_out_checks_the_destination_reason_quantities_and_stock_before_posting()
    {
        using var rig = new Rig();
        rig.Open("Transfer Out", "TOPage");
        // An item with no stock at this location is refused at scan time.
        Scan(rig, "100007", "QOH not Available for this Product");
        rig.Phone.Answer("Return");
        Scan(rig, "999", "SkuCode is not available");
        rig.Phone.Answer("Ok");
        Scan(rig, "100003", "Toor Dal 1kg");

        // Each SUBMIT reports only the first failing check: location, then reason, then zero
        // quantity.
        rig.Phone.Tap("SUBMIT");
        Answer(rig, "Please Select Location", "Return");
        ChooseStore(rig, "Central Warehouse", "TOPage");
        rig.Phone.Tap("SUBMIT");
        Answer(rig, "Please Select Reason", "Return");
        rig.Phone.Pick("Select Reason", "Stock Balancing");
        // The − button takes the row's quantity from 1 to 0.
        rig.Phone.Tap(Row(rig, "Toor Dal") + 1 + "");
        rig.Phone.WaitFor("| 0 |");
        rig.Phone.Tap("SUBMIT");
        Answer(rig, "QTY Should Not Be Zero", "Return");

        // The quantity stays within the stock on hand: 30 of Toor Dal at L001.
        rig.Phone.Type((Row(rig, "Toor Dal") + 2).ToString(), "31");
        Answer(rig, "Qty Should Not be More Than 30", "Return");
        rig.Phone.Type((Row(rig, "Toor Dal") + 2).ToString(), "30");
        // Pressing + at the limit of 30 gives a message with no space before the number.
        rig.Phone.Tap((Row(rig, "Toor Dal") + 3).ToString());
        Answer(rig, "Qty Should Not be More Than30", "Return");

        // A weight equal to the stock on hand (50.5 kg) is taken; one gram more is not.
        Scan(rig, "2012345505000", "| 50.5 |");
        // The extra 0.001 kg would take the total past the 50.5 on hand.
        Scan(rig, "2012345000010", "Qty Should Not be More Than 50.5");
        rig.Phone.Answer("Return");
        // A server that does not answer is told and gives the page back.
        rig.StopServer();
        rig.Phone.Tap("SUBMIT");
        rig.Dismiss("Bad internet connectivity");
        // Only once both buttons are enabled again and the busy marker is gone is the page usable
        // after the failure.
        rig.Phone.WaitFor(s => s.Find("SUBMIT").Enabled && s.Find("RETURN").Enabled && !s.Contains("(busy)"), "the page back");
        lock (rig.Inventory.Gate)
            Assert.DoesNotContain(rig.Inventory.Transfers, t => t.FromLoc == "L001");
    }

    [Fact]
    public void Transfer_out_batch_rows_keep_their_batch_limit_and_delete_removes_the_tapped_row()
    {
        using var rig = new Rig();
        // A second item now has a batch with the same number, SO2402.
        lock (rig.Inventory.Gate)
            rig.Inventory.AddStock("L001", "100004", "SO2402", 5, "2027-09-30");
        rig.Open("Transfer Out", "TOPage");
        // Scanning SO2402 twice merges into one row of 2, and SO2401 gets a row of 1.
        foreach (string batch in new[] { "SO2401", "SO2402", "SO2402" })
        {
            Scan(rig, "100002", batch + " |");
            rig.Phone.Tap(batch);
            rig.Phone.WaitFor("== TOPage");
        }
        rig.Phone.WaitFor("| 2 |");
        // The quantity field of the SO2402 row; 13 is above that batch's 12.
        rig.Phone.Type((Row(rig, "| 2 |") + 2).ToString(), "13");
        Answer(rig, "Quantity Should Not Be Greater than Batch Qty 12", "Return");

        // The delete control of the SO2401 row.
        rig.Phone.Tap((Row(rig, "| 1 |") + 4).ToString());
        Answer(rig, "Are you sure you want to Remove?", "OK");
        Screen left = rig.Phone.WaitFor(s => !s.Contains("| 1 |"), "one row");
        Assert.Single(left.Targets, t => t.Element is Cell);
        Assert.True(left.Contains("| 2 |"), left.Text);

        // Another item's batch of the same number gets a row of its own.
        Scan(rig, "100004", "MP101");
        rig.Phone.Tap("SO2402");
        Screen both = rig.Phone.WaitFor("Milk Powder 500g | - | 1 |");
        Assert.True(both.Contains("Sunflower Oil 1L | - | 2 |"), both.Text);
    }

    [Fact]
    public void Transfer_out_saved_offline_comes_back_on_the_next_open()
    {
        using var rig = new Rig();
        rig.Open("Transfer Out", "TOPage");
        ChooseStore(rig, "City Branch", "TOPage");
        rig.Phone.Pick("Select Reason", "Stock Balancing");
        Scan(rig, "100002", "SO2402 |");
        rig.Phone.Tap("SO2402");
        Scan(rig, "2012345012507", "| 1.25 |");
        // With the network off, SUBMIT offers to save locally instead of posting.
        rig.Phone.Radio(false);
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("Do you want to save in Local");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");

        rig.Phone.Radio(true);
        // Reopening with the network back restores the saved rows.
        rig.Phone.Tap("Transfer Out");
        Screen back = rig.Phone.WaitFor("Sunflower Oil 1L");
        Assert.True(back.Contains("Loose Sugar per kg | - | 1.25 |"), back.Text);
        // The restored batch row keeps its batch's limit (12) and the weight row its decimals.
        rig.Phone.Type((Row(rig, "Sunflower") + 2).ToString(), "12");
        rig.Phone.Type((Row(rig, "Loose Sugar") + 2).ToString(), "2.5");
        Screen edited = rig.Phone.WaitFor("| 12 |");
        Assert.True(edited.Contains("| 2.5 |") && edited.Lines.All(l => !l.StartsWith("ALERT")), edited.Text);
        // Once restored, the local store holds no transfer-out data.
        Assert.Empty(TalriTra.DB.LordaliaLocalDB.Instance.GetTOLocalData());
        lock (rig.Inventory.Gate)
            Assert.DoesNotContain(rig.Inventory.Transfers, t => t.FromLoc == "L001");
    }

    /// <summary>
    /// Opens Transfer In from City Branch, picks the seeded pending transfer L002-15 and waits
    /// until its remarks and all three lines have loaded, so scans match its lines.
    /// </summary>
    static void OpenSeededTransfer(Rig rig)
    {
        rig.Open("Transfer In", "TIPage");
        ChooseStore(rig, "City Branch", "TIPage");
        rig.Phone.WaitFor("{L002-15}");
        rig.Phone.Pick("Select Sub Type", "L002-15");
        rig.Phone.WaitFor("Remarks: Branch Request");
        rig.Phone.WaitFor(s => s.Targets.Count(t => t.Element is Cell) == 3, "the transfer's three lines");
    }

    [Fact]
    public void Transfer_in_receives_the_counted_lines_of_a_transfer_from_another_store()
    {
        using var rig = new Rig();
        OpenSeededTransfer(rig);
        Screen lines = rig.Phone.Read();
        // Every line of the transfer starts at a counted quantity of 0.
        Assert.Equal(3, lines.Lines.Count(l => l.Contains("| 0 |")));

        Scan(rig, "100001", "Basmati Rice 5kg | - | 1 |");
        Assert.DoesNotContain("(busy)", rig.Phone.Read().Text);
        rig.Phone.Tap("ScanImage.png");
        rig.Phone.WaitFor("(camera)");
        rig.Phone.Scan("8901234500028");
        Screen batches = rig.Phone.WaitFor("SO2403 |");
        // The batch popup offers SO2401 with 4 and SO2403 with 2.
        Assert.True(batches.Contains("SO2401 | 2027-06-30 | 4") && batches.Contains("SO2403 | 2027-12-31 | 2"), batches.Text);
        rig.Phone.Tap("SO2403");
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 1 |");

        rig.Phone.Tap("SUBMIT");
        Answer(rig, "TRANSFER IN SAVED SUCCESSFULLY STOCK 1", "Return");
        rig.Phone.WaitFor("== HomePage");
        rig.Phone.Settle();
        Assert.Contains("(speaks) Transfer In Saved Successfully Stock 1", rig.Phone.Log);
        Assert.Contains(rig.ServerUrl + "/troperliameop/tropertnirpMail?RepType=54&edoc=1&edoccol=L001", string.Join("\n", rig.Phone.Log));

        // 41 is the 40 on hand plus the one Basmati Rice counted.
        Assert.Equal(41, Stock(rig, "L001", "100001").Qty);
        StockLine received = Stock(rig, "L001", "100002", "SO2403");
        // The received batch gets its own stock line with the expiry shown in the popup.
        Assert.Equal((1m, "2027-12-31"), (received.Qty, received.ExpiryDate));
        Assert.Equal(24, Stock(rig, "L001", "100002", "SO2401").Qty);
        lock (rig.Inventory.Gate)
        {
            // Posting marks the source transfer received and records a transfer-in numbered 1
            // against it.
            Assert.True(rig.Inventory.Transfers.Single(t => t.TransferNo == "L002-15").Received);
            TransferIn tin = Assert.Single(rig.Inventory.TransferIns);
            Assert.Equal(("1", "L002-15", "L002", "L001"), (tin.TinNo, tin.TransferNo, tin.FromLoc, tin.LocCode));
        }
    }

    [Fact]
    public void Transfer_in_counts_only_the_transfers_lines_up_to_the_sent_quantity()
    {
        using var rig = new Rig();
        // A transfer out with indent records its transfer the same way, with no reason of its own.
        lock (rig.Inventory.Gate)
            rig.Inventory.Transfers.Add(new Transfer
            {
                TransferNo = "L003-7", FromLoc = "L003", ToLoc = "L001", IndentNo = "IND1",
                Lines = { new TransferLine { SkuCode = "100005", Qty = 3 } },
            });
        rig.Open("Transfer In", "TIPage");
        // SUBMIT before a store is chosen asks for the location first.
        rig.Phone.Tap("SUBMIT");
        Answer(rig, "Please Select TOLocation", "Return");
        ChooseStore(rig, "Central Warehouse", "TIPage");
        rig.Phone.WaitFor("{L003-7}");
        rig.Phone.Pick("Select Sub Type", "L003-7");
        // This transfer has no reason code, and the page shows the remarks Stock Received for it.
        rig.Phone.WaitFor("Remarks: Stock Received");
        rig.Phone.WaitFor("Bath Soap 100g");
        rig.Phone.Tap("SUBMIT");
        // With every line still at 0, SUBMIT is refused.
        rig.Dismiss("Quantity is Required Please Check Once");

        // An item that is not among this transfer's lines is reported as not found.
        Scan(rig, "100001", "No data Found");
        rig.Dismiss("No data Found");
        // 4 is above the 3 sent on this transfer.
        rig.Phone.Type((Row(rig, "Bath Soap") + 2).ToString(), "4");
        Answer(rig, "Quantity Should Not Be Greater Than TransferOut Quantity 3", "Return");
        rig.Phone.Type((Row(rig, "Bath Soap") + 2).ToString(), "3");
        // + takes the row from 3 to 4 and is refused with the same limit.
        rig.Phone.Tap((Row(rig, "Bath Soap") + 3).ToString());
        Answer(rig, "Quantity Should Not Be Greater than TransferOut Quantity", "Return");

        rig.Phone.Tap("SUBMIT");
        Answer(rig, "TRANSFER IN SAVED SUCCESSFULLY STOCK 1", "Return");
        rig.Phone.WaitFor("== HomePage");
        // Stock of 100005 at L001 reaches 103 once the three units are received.
        Assert.Equal(103, Stock(rig, "L001", "100005").Qty);
        // The other pending transfer is left unreceived.
        lock (rig.Inventory.Gate)
            Assert.False(rig.Inventory.Transfers.Single(t => t.TransferNo == "L002-15").Received);
    }

    [Fact]
    public void Transfer_in_tells_of_a_server_that_does_not_answer_and_gives_the_page_back()
    {
        using var rig = new Rig();
        OpenSeededTransfer(rig);
        Scan(rig, "100001", "Basmati Rice 5kg | - | 1 |");
        // The server is stopped after a line is counted, so the submit itself fails.
        rig.StopServer();
        rig.Phone.Tap("SUBMIT");
        rig.Dismiss("Bad internet connectivity");
        rig.Phone.WaitFor(s => s.Find("SUBMIT").Enabled && s.Find("RETURN").Enabled && !s.Contains("(busy)"), "the page back");
    }

    [Fact]
    public void Transfer_in_delete_removes_the_tapped_batch_and_offline_lines_come_back_with_their_transfer_and_post()
    {
        using var rig = new Rig();
        OpenSeededTransfer(rig);
        Scan(rig, "100001", "Basmati Rice 5kg | - | 1 |");
        Scan(rig, "100001", "Basmati Rice 5kg | - | 2 |");
        // The first Sunflower Oil row, batch SO2401, is raised to 1, and the other batch row stays
        // at 0.
        rig.Phone.Tap((Row(rig, "Sunflower") + 3).ToString());
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 1 |");
        // Deletes the Sunflower Oil row still at 0, leaving two lines.
        rig.Phone.Tap((Row(rig, "Sunflower Oil 1L | - | 0 |") + 4).ToString());
        Answer(rig, "Are you sure you want to Remove?", "OK");
        rig.Phone.WaitFor(s => s.Targets.Count(t => t.Element is Cell) == 2, "two lines");

        rig.Phone.Radio(false);
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("Do you want to save in Local");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");
        rig.Phone.Radio(true);
        rig.Phone.Tap("Transfer In");
        Screen back = rig.Phone.WaitFor("Basmati Rice 5kg | - | 2 |");
        // The restored page keeps the store L002 and the selected transfer L002-15 with the
        // counted quantities.
        Assert.True(back.Contains("Sunflower Oil 1L | - | 1 |") && back.Lines.Contains("L002") && back.Contains("▾ L002-15"), back.Text);
        Assert.Equal(2, back.Targets.Count(t => t.Element is Cell));

        // Waiting for the remarks makes sure the transfer's details are loaded again before
        // posting.
        rig.Phone.WaitFor("Remarks: Branch Request");
        rig.Phone.Tap("SUBMIT");
        Answer(rig, "TRANSFER IN SAVED SUCCESSFULLY STOCK 1", "Return");
        rig.Phone.WaitFor("== HomePage");
        lock (rig.Inventory.Gate)
        {
            TransferIn tin = Assert.Single(rig.Inventory.TransferIns);
            // Lines are sorted by SKU so the comparison does not depend on posting order.
            Assert.Equal(("L002-15", "L002", "100001/:2 100002/SO2401:1"),
                (tin.TransferNo, tin.FromLoc, string.Join(" ", tin.Lines.OrderBy(l => l.SkuCode).Select(l => $"{l.SkuCode}/{l.BatchNo}:{l.Qty:0}"))));
        }
    }
}
