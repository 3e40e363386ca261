/*
 * Exercises stacking a GRN: the pending list, counting each line's pieces with a rack and SKU
 * scan, and POST, which confirms any lines left at zero and then sends the counts. Rows read "SKU
 * | rack | received | stacked", and the rack field starts on the first open line's rack. Server
 * state is read under the inventory lock, and one test also changes it directly.
 */
namespace TalriTra.Tests;

/// <summary>Stacking: a GRN picked from the list, its items counted rack by rack, the post.</summary>
public class StackingTests
{
    /// <summary>Logs in and opens the seed's GRN 1 (100003 on RB01, 3 pieces; 100004 on RB02, 2 pieces).</summary>
    static Screen OpenGrn(Rig rig)
    {
        rig.Login();
        rig.Phone.Tap("Stacking");
        rig.Phone.WaitFor("GRN No 1");
        rig.Phone.Tap("GRN No 1");
        // The rack of the first open line, RB01, is preset when the GRN opens.
        return rig.Phone.WaitFor("Rack: RB01");
    }

    static Screen Stack(Rig rig, string sku, string expect)
    {
        rig.Phone.Type("SKU", sku);
        return rig.Phone.WaitFor(expect);
    }

    [Fact]
    public void A_picked_grn_shows_its_lines_and_the_rack_of_the_first_open_line()
    {
        using var rig = new Rig();
        rig.Login();
        rig.Phone.Tap("Stacking");
        Screen list = rig.Phone.WaitFor("GRN No 1");
        Assert.True(list.Contains("Sunrise Distributors") && list.Contains("Invoice SD-5520"), list.Text);
        rig.Phone.Tap("GRN No 1");
        Screen s = rig.Phone.WaitFor("Rack: RB01");
        Assert.True(s.Contains("─ 100003 | RB01 | 3 | 0") && s.Contains("─ 100004 | RB02 | 2 | 0"), s.Text);
    }

    [Fact]
    public void A_rack_and_sku_count_one_up_to_the_received_quantity_and_others_are_refused()
    {
        using var rig = new Rig();
        OpenGrn(rig);
        Stack(rig, "100003", "100003 | RB01 | 3 | 1");
        Stack(rig, "100003", "100003 | RB01 | 3 | 2");
        Stack(rig, "100003", "100003 | RB01 | 3 | 3");
        // The received quantity is 3, so a fourth scan is refused and the count stays at 3.
        Stack(rig, "100003", "Quantity More than Actual Quantity");
        rig.Dismiss("Quantity More than Actual Quantity");

        // 100004 lies on RB02, so it is refused while the rack is RB01.
        Stack(rig, "100004", "Data is not availabe");
        rig.Dismiss("Data is not availabe");
        // The lowercase rack matches RB02.
        rig.Phone.Type("Rack", "rb02");
        Stack(rig, "999999", "Data is not availabe");
        rig.Dismiss("Data is not availabe");
        Screen s = Stack(rig, "100004", "100004 | RB02 | 2 | 1");
        Assert.True(s.Contains("100003 | RB01 | 3 | 3"), s.Text);
    }

    [Fact]
    public void Posting_asks_about_unstacked_lines_records_the_counts_and_the_grn_leaves_the_list()
    {
        using var rig = new Rig();
        OpenGrn(rig);
        Stack(rig, "100003", "100003 | RB01 | 3 | 1");
        rig.Phone.Tap("POST");
        rig.Phone.WaitFor("Total Line Items Count 2 , Qty having zero count 1");
        // Cancel leaves the GRN unposted and the page no longer busy.
        rig.Phone.Tap("Cancel");
        Screen s = rig.Phone.WaitFor("== StackingPage");
        Assert.False(s.Contains("(busy)"), s.Text);
        lock (rig.Inventory.Gate)
            Assert.False(rig.Inventory.Grns[0].Stacked);

        rig.Phone.Tap("POST");
        rig.Phone.WaitFor("Qty having zero count 1");
        rig.Phone.Tap("OK");
        rig.Phone.WaitFor("GRN NO 1 STACKED SUCCESSFULLY");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== GRNListPage");
        // The only GRN has left the list, so the empty list's message shows.
        rig.Dismiss("Data is not available");
        Assert.Contains("(speaks) GRN No 1 Stacked Successfully", rig.Phone.Log);
        Assert.False(rig.Phone.Read().Contains("GRN No 1"));
        lock (rig.Inventory.Gate)
        {
            var grn = rig.Inventory.Grns[0];
            Assert.True(grn.Stacked);
            // The counts are sent as they stood: 1 for the line scanned once and 0 for the line
            // never scanned.
            Assert.Equal(new[] { 1m, 0m }, grn.Lines.Select(l => l.StackedQty));
        }
    }

    [Fact]
    public void A_grn_stacked_meanwhile_is_refused_and_the_lines_stay()
    {
        using var rig = new Rig();
        OpenGrn(rig);
        Stack(rig, "100003", "100003 | RB01 | 3 | 1");
        rig.Phone.Type("Rack", "RB02");
        Stack(rig, "100004", "100004 | RB02 | 2 | 1");
        lock (rig.Inventory.Gate)
            rig.Inventory.Grns[0].Stacked = true;
        rig.Phone.Tap("POST");
        Assert.Contains("ALERT Oops:", rig.Phone.WaitFor("GRN NO 1 IS ALREADY STACKED").Lines[0]);
        rig.Phone.Answer("Return");
        Screen s = rig.Phone.WaitFor("== StackingPage");
        // The refused post keeps both lines and their counts.
        Assert.True(s.Contains("100003 | RB01 | 3 | 1") && s.Contains("100004 | RB02 | 2 | 1"), s.Text);
    }
}
