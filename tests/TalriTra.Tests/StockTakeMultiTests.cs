/*
 * Drives the multi-user stock take page end to end through Rig. Each test starts a fresh server
 * and phone, logs in, opens the page from Home, then scans, answers popups and reads the rows.
 * Server state is seeded or checked inside a lock on the inventory's Gate. The phone's own saved
 * lines are read through LordaliaLocalDB.Instance. Open, Scan and SaveOffline settle or wait on
 * the screen before returning, so the next step acts on rows the page has already drawn.
 */
using PhoneStandIn;
using ServerStandIn;
using TalriTra.DB;

namespace TalriTra.Tests;

/// <summary>
/// The multi-user stock take. The seed's open session 1 at L001 holds asha's earlier count of 100003 (12) on this
/// phone's device, and joseph scans it on another device.
/// </summary>
public class StockTakeMultiTests
{
    /// <summary>
    /// The device id the seeded lines carry. The tests also find it beside user 7 (asha) and user 8
    /// (joseph) in the session's Scanning list once this phone scans, so it is the id this phone
    /// reports.
    /// </summary>
    const string Device = "358240051111110";

    /// <summary>From Home: opens the page once it shows the session and has read the user's earlier lines.</summary>
    static Screen Open(Rig rig)
    {
        rig.Phone.Tap("Multi Stock Take");
        rig.Phone.WaitFor("== StockTakePageNewMulti");
        rig.Phone.Settle();
        return rig.Phone.Read();
    }

    static void Scan(Rig rig, string code)
    {
        rig.Phone.Type("Scan SKU/EAN Code", code);
        // Without Settle, the next Type or Read could run before the page has handled the code.
        rig.Phone.Settle();
    }

    static string InRow(Rig rig, string row, string label)
    {
        var targets = rig.Phone.Read().Targets.ToList();
        // A row is found by its cell label, which holds both the row text and the <Delete.png>
        // marker. The first match wins, so the row text must single out one row.
        int at = targets.FindIndex(t => t.Label?.Contains(row) == true && t.Label.Contains("<Delete.png>"));
        Assert.True(at >= 0, "no row " + row);
        // From that row on, this takes the first target with the wanted label, or the first Entry
        // (the quantity field) when label is null. Its Number is what Tap and Type are given.
        return targets.Skip(at + 1).First(t => label == null ? t.Element is Xamarin.Forms.Entry : t.Label == label).Number.ToString();
    }

    /// <summary>
    /// Single: the seed holds exactly one stock take session, and this throws if that ever changes.
    /// </summary>
    static StockTakeSession Session(Rig rig) => rig.Inventory.StockTakeSessions.Single();

    /// <summary>SUBMIT with the radio off, saves the lines in the phone and returns Home; the radio is on again.</summary>
    static void SaveOffline(Rig rig)
    {
        rig.Phone.Radio(false);
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("Internet is not available");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");
        rig.Phone.Radio(true);
    }

    [Fact]
    public void Joining_shows_the_session_and_an_earlier_count_is_added_to()
    {
        using var rig = new Rig();
        // The three earlier lines for user 7 on this device go in before login, so the page finds
        // them when it opens: 100002 in two batches (1 and 3) and 100004 in one (2).
        lock (rig.Inventory.Gate)
            Session(rig).Lines.AddRange(new[] { new CountLine { UserId = "7", DeviceId = Device, SkuCode = "100002", BatchNo = "SO2401", Qty = 1 },
                new CountLine { UserId = "7", DeviceId = Device, SkuCode = "100002", BatchNo = "SO2402", Qty = 3 },
                new CountLine { UserId = "7", DeviceId = Device, SkuCode = "100004", BatchNo = "MP101", Qty = 2 } });
        rig.Login();
        Screen screen = Open(rig);
        // The page's second text line is the session number, 1.
        Assert.Equal("1", screen.Lines[1]);
        // This EAN brings up Toor Dal (100003). Its earlier count of 12 raises the prompt, and ADD
        // gives 12 + 1 = 13, the quantity the phone also keeps locally.
        Scan(rig, "8901234500035");
        rig.Phone.WaitFor("already scanned with  12");
        rig.Phone.Answer("ADD");
        rig.Phone.WaitFor("Toor Dal 1kg | - | 13 |");
        Assert.Equal(13, LordaliaLocalDB.Instance.GetMultiStockLocalData("100003").Single().Qty);

        // A line built by ADD can be deleted (the first of 100002's earlier lines).
        Scan(rig, "100002");
        // ADD here builds on the first of 100002's earlier lines, SO2401 at 1, so the row shows 2;
        // that row is then deleted.
        rig.Phone.Answer("ADD");
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 2 |");
        rig.Phone.Tap(InRow(rig, "Sunflower Oil 1L | - | 2 |", "<Delete.png>"));
        rig.Phone.Answer("OK");
        rig.Phone.WaitFor(s => !s.Contains("Sunflower Oil 1L | - | 2 |"), "the line deleted");

        // An earlier batch line added to or replaced stays a batch line: the next scan asks for the batch.
        foreach (var (code, answer, qty, batch, row) in new[] { ("100002", "ADD", 4, "SO2402", "Sunflower Oil 1L | - | "), ("100004", "REPLACE", 1, "MP101", "Milk Powder 500g | - | ") })
        {
            // 100002 with ADD builds on SO2402's 3 to make 4, and 100004 with REPLACE sets MP101's
            // 2 to 1. The second scan of each opens the batch popup, and tapping the same batch
            // adds one, giving 5 and 2.
            Scan(rig, code);
            rig.Phone.Answer(answer);
            rig.Phone.WaitFor(row + qty + " |");
            Scan(rig, code);
            rig.Phone.WaitFor("== StockTakeBatchMulti");
            rig.Phone.Tap(batch);
            rig.Phone.WaitFor(row + (qty + 1) + " |");
        }
        // The deleted SO2401 line is gone from the local data; 100003 has no batch, hence its
        // empty middle field.
        Assert.Equal(new[] { "100002/SO2402/5", "100003//13", "100004/MP101/2" },
            LordaliaLocalDB.Instance.GetMultiStockLocalData().Select(l => $"{l.SkuCode}/{l.BatchNo}/{l.Qty:0}").OrderBy(l => l));
    }

    [Fact]
    public void Counting_registers_the_device_looks_up_new_codes_and_keeps_every_line_locally()
    {
        using var rig = new Rig();
        rig.Login();
        // A page left and opened again: only the open one counts.
        Open(rig);
        rig.Phone.Tap("RETURN");
        rig.Phone.WaitFor("== HomePage");
        // The wait for 1 after a single scan below shows the page that was left no longer counts
        // scans.
        Open(rig);
        Scan(rig, "100001");
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 1 |");
        // The first scan registers user 7 on this device in the session's Scanning list.
        lock (rig.Inventory.Gate)
            Assert.Contains(Session(rig).Scanning, s => s.UserId == "7" && s.DeviceId == Device);
        // The item's EAN raises the same row to 2, + then makes 3 and - brings it back to 2.
        Scan(rig, "8901234500011");
        rig.Phone.Tap(InRow(rig, "Basmati", "+"));
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 3 |");
        rig.Phone.Tap(InRow(rig, "Basmati", "-"));
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 2 |");

        Scan(rig, "100002");
        rig.Phone.WaitFor("== StockTakeBatchMulti");
        rig.Phone.Tap("SO2402");
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 1 |");
        Scan(rig, "100002");
        rig.Phone.Tap("SO2402");
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 2 |");

        Scan(rig, "100003");
        // REPLACE drops the earlier 12 and starts at 1; 7 is then typed into the quantity field.
        rig.Phone.Answer("REPLACE");
        rig.Phone.WaitFor("Toor Dal 1kg | - | 1 |");
        rig.Phone.Type(InRow(rig, "Toor Dal", null), "7");
        Scan(rig, "999999");
        rig.Phone.WaitFor("SKU/EAN is not found");
        rig.Phone.Answer("Return");

        var local = LordaliaLocalDB.Instance.GetMultiStockLocalData().OrderBy(l => l.SkuCode).ToList();
        // Each local line reads sku/batch/qty/variance, with variance being stock less count: 40 -
        // 2 = 38 for Basmati, SO2402's 12 - 2 = 10, and 30 - 7 = 23 for Toor Dal.
        Assert.Equal(new[] { "100001//2/38", "100002/SO2402/2/10", "100003//7/23" }, local.Select(l => $"{l.SkuCode}/{l.BatchNo}/{l.Qty:0}/{l.Variance:0}"));
    }

    [Fact]
    public void A_user_scanning_on_another_device_is_refused_and_deleting_the_last_line_ends_the_scanning()
    {
        using var rig = new Rig();
        // joseph (user 8) is seeded as already scanning session 1 on another device, so his first
        // scan is refused and nothing is listed.
        rig.Login("joseph", "joseph123");
        Open(rig);
        Scan(rig, "100001");
        rig.Phone.WaitFor("USER IS ALREADY SCANNING STOCK TAKE 1 ON DEVICE 358240052222220");
        rig.Phone.Answer("Return");
        Assert.True(rig.Phone.Read().Contains("(empty list)"));

        // Clearing Scanning frees joseph, and his next scan registers him on this device instead.
        lock (rig.Inventory.Gate)
            Session(rig).Scanning.Clear();
        Scan(rig, "100001");
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 1 |");
        lock (rig.Inventory.Gate)
            Assert.Contains(Session(rig).Scanning, s => s.UserId == "8" && s.DeviceId == Device);
        // Deleting the only line, once confirmed, returns Home and removes both his Scanning entry
        // and the local line.
        rig.Phone.Tap(InRow(rig, "Basmati", "<Delete.png>"));
        rig.Phone.Answer("OK");
        rig.Phone.WaitFor("== HomePage");
        lock (rig.Inventory.Gate)
            Assert.Empty(Session(rig).Scanning);
        Assert.Empty(LordaliaLocalDB.Instance.GetMultiStockLocalData());
    }

    [Fact]
    public void Report_lists_the_lines_with_their_variance_and_total()
    {
        using var rig = new Rig();
        rig.Login();
        Open(rig);
        // Bath Soap is scanned twice to reach 2, then typed to -2 below; after the Return answer
        // it counts as 0.
        Scan(rig, "100005");
        Scan(rig, "100005");
        Scan(rig, "100001");
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 1 |");
        // A batch line's variance is taken against its batch (24 of SO2401), and a negative count
        // set back to 0 counts as 0.
        Scan(rig, "100002");
        rig.Phone.Tap("SO2401");
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 1 |");
        rig.Phone.Tap(InRow(rig, "Sunflower Oil", "+"));
        rig.Phone.WaitFor("Sunflower Oil 1L | - | 2 |");
        rig.Phone.Type(InRow(rig, "Bath Soap", null), "-2");
        rig.Phone.Answer("Return");
        rig.Phone.Tap("REPORT");
        Screen report = rig.Phone.WaitFor("== StockTakereportNewMulti");
        // Variance is stock less count: Basmati 40 - 1 = 39, Bath Soap 100 - 0 = 100, SO2401 24 -
        // 2 = 22. The total of 3 is 1 + 0 + 2.
        Assert.True(report.Contains("100001 | Basmati Rice 5kg | 1 | 39") && report.Contains("100005 | Bath Soap 100g | 0 | 100")
            && report.Contains("100002 | Sunflower Oil 1L | 2 | 22") && report.Contains("Total Qty 3"), report.Text);
        rig.Phone.Tap("CLOSE");
        rig.Phone.WaitFor("== StockTakePageNewMulti");
    }

    [Fact]
    public void Submit_posts_the_lines_with_the_earlier_ones_clears_them_and_sends_the_audit()
    {
        using var rig = new Rig();
        // An earlier 100005 line of 2 for user 7 that the test never scans.
        lock (rig.Inventory.Gate)
            Session(rig).Lines.Add(new CountLine { UserId = "7", DeviceId = Device, SkuCode = "100005", Qty = 2 });
        rig.Login();
        Open(rig);
        Scan(rig, "100001");
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 1 |");
        Scan(rig, "100003");
        rig.Phone.Answer("ADD");
        rig.Phone.WaitFor("Toor Dal 1kg | - | 13 |");
        // Saved offline first: the earlier line not added to is merged once, when the lines are posted.
        SaveOffline(rig);
        Open(rig);
        rig.Phone.Tap("SUBMIT");
        // The 3 items are 100001, 100003 and the earlier 100005.
        rig.Phone.WaitFor("STOCK TAKE 1 SAVED SUCCESSFULLY WITH 3 ITEMS");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        Assert.Contains("(speaks) Stock Take 1 Saved Successfully with 3 items", rig.Phone.Log);
        rig.Phone.Settle(); // the audit lines are posted after the reply
        Assert.Empty(LordaliaLocalDB.Instance.GetMultiStockLocalData());
        Assert.Empty(LordaliaLocalDB.Instance.GetAuditLocalData());
        lock (rig.Inventory.Gate)
        {
            // Exactly three lines remain in the session. 100003's earlier 12 is replaced by the 13
            // rather than kept beside it, and 100005's 2 appears once despite the offline save.
            Assert.Equal(new[] { "7/100001/1", "7/100003/13", "7/100005/2" },
                Session(rig).Lines.Select(l => $"{l.UserId}/{l.SkuCode}/{l.Qty:0}").OrderBy(l => l));
            Assert.DoesNotContain(Session(rig).Scanning, s => s.UserId == "7");
            // The audit is filed under the MultiStockTake module with the session number as its
            // id.
            Assert.Contains(rig.Inventory.Audits, a => a.Module == "MultiStockTake" && a.UniqueId == "1" && a.UserId == "7");
        }
    }

    [Fact]
    public void Offline_submit_saves_the_lines_and_return_keeps_them_or_deletes_them()
    {
        using var rig = new Rig();
        rig.Login();
        Open(rig);
        Scan(rig, "100005");
        rig.Phone.WaitFor("Bath Soap 100g | - | 1 |");
        SaveOffline(rig);
        // Saving offline posts nothing: the server gains no 100005 line.
        lock (rig.Inventory.Gate)
            Assert.Empty(Session(rig).Lines.Where(l => l.SkuCode == "100005"));

        Screen screen = Open(rig);
        // The reopened page shows the saved line, not the seed's earlier Toor Dal count.
        Assert.True(screen.Contains("Bath Soap 100g | - | 1 |") && !screen.Contains("Toor Dal"), screen.Text);
        rig.Phone.Tap("RETURN");
        rig.Phone.WaitFor("You have scanned 1");
        // Ok on the "You have scanned 1" popup keeps the lines, as the next open shows; Return
        // deletes them, leaving an empty list.
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");
        Open(rig);
        rig.Phone.WaitFor("Bath Soap 100g | - | 1 |");
        rig.Phone.Tap("RETURN");
        rig.Phone.WaitFor("You have scanned 1");
        rig.Phone.Tap("Return");
        rig.Phone.WaitFor("== HomePage");
        Assert.True(Open(rig).Contains("(empty list)"));

        // A server that does not answer is told and gives the page back.
        Scan(rig, "100005");
        rig.Phone.WaitFor("Bath Soap 100g | - | 1 |");
        rig.StopServer();
        rig.Phone.Tap("SUBMIT");
        rig.Dismiss("Bad internet connectivity");
        // The page counts as back once SUBMIT is enabled again and no busy marker shows.
        rig.Phone.WaitFor(s => s.Find("SUBMIT").Enabled && !s.Contains("(busy)"), "the page back");
    }
}
