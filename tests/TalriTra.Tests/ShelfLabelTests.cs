/*
 * Exercises the shelf label module. The location's pending labels are loaded from the server,
 * codes are scanned to mark or add rows, and the Stick box is toggled. SUBMIT then sends the
 * statuses or, offline, keeps them on the phone. The helpers read each row's three check boxes off
 * the screen text, find a row's Stick box by its target number, and fetch the server's label for
 * location L001 under the inventory lock.
 */
using ServerStandIn;
using TalriTra.DB;
using TalriTra.ViewModels.ShelfLabel;

namespace TalriTra.Tests;

/// <summary>Shelf Label: load the pending labels, scan, stick, submit, and save offline.</summary>
public class ShelfLabelTests
{
    static Screen Open(Rig rig, bool load = true)
    {
        rig.Open("Shelf Label", "ShelfLabelPage");
        // The page brings back the rows kept on the phone a moment after it appears.
        rig.Phone.Settle();
        Screen screen = rig.Phone.Read();
        if (!load)
            return screen;
        // The 100005 row is awaited as the sign that the loaded list is on screen.
        rig.Phone.Tap("LOAD");
        return rig.Phone.WaitFor("\u2500 100005");
    }

    /// <summary>A row's Scanned, Print and Stick boxes as "x" or "-", null when the row is not shown.</summary>
    static string Marks(Screen screen, string sku)
    {
        // A row is found by the box-drawing marker before its SKU, and the three lines after it
        // are read as Scanned, Print and Stick, so a row with only Print ticked gives "-x-".
        int i = screen.Lines.ToList().FindIndex(l => l.Contains("\u2500 " + sku));
        return i < 0 ? null : string.Concat(screen.Lines.Skip(i + 1).Take(3).Select(l => l.Contains("[x]") ? "x" : "-"));
    }

    static void Stick(Rig rig, string sku)
    {
        // The first target whose label starts with the SKU is the row itself, and its Stick box is
        // numbered three past it, after the Scanned and Print boxes.
        int row = rig.Phone.Read().Targets.First(t => t.Label != null && t.Label.StartsWith(sku)).Number;
        rig.Phone.Tap((row + 3).ToString());
    }

    static ShelfLabel Label(Rig rig, string sku)
    {
        lock (rig.Inventory.Gate)
            return rig.Inventory.ShelfLabels.FirstOrDefault(l => l.LocCode == "L001" && l.SkuCode == sku);
    }

    [Fact]
    public void Load_shows_the_locations_pending_labels()
    {
        using var rig = new Rig();
        Screen screen = Open(rig);
        Assert.Equal("-x-", Marks(screen, "100001"));
        Assert.Equal("-x-", Marks(screen, "100003"));
        Assert.Equal("---", Marks(screen, "100005"));
        Assert.True(screen.Contains("Basmati Rice 5kg | 8901234500011"), screen.Text);
        // 100002 has no pending label, so it is not listed.
        Assert.Null(Marks(screen, "100002"));

        // Loading again keeps the count at 3, so a reload replaces the rows rather than appending
        // to them.
        rig.Phone.Tap("LOAD");
        rig.Phone.Settle();
        Assert.Equal(3, ((ShelfLabelViewModel)rig.Phone.Read().Page.BindingContext).ItemCount);
    }

    [Fact]
    public void Scan_marks_a_listed_label_adds_a_known_item_and_refuses_an_unknown_code()
    {
        using var rig = new Rig();
        Open(rig);
        rig.Phone.Type("Scan SKU/EAN Code", "8901234500011");
        // Scanning a listed item's EAN ticks its Scanned box and leaves its Print mark as loaded.
        rig.Phone.WaitFor(s => Marks(s, "100001") == "xx-", "100001 scanned");

        // 100007 is a known item without a pending label, so the scan adds a fourth row with only
        // Scanned ticked.
        rig.Phone.Type("Scan SKU/EAN Code", "100007");
        Screen screen = rig.Phone.WaitFor("\u2500 100007");
        Assert.Equal("x--", Marks(screen, "100007"));
        Assert.Equal(4, ((ShelfLabelViewModel)screen.Page.BindingContext).ItemCount);

        rig.Phone.Type("Scan SKU/EAN Code", "999999");
        rig.Phone.WaitFor("Invalid Data");
        // An unknown code adds nothing, so the row count stays at 4.
        rig.Phone.Answer("Return");
        Assert.Equal(4, ((ShelfLabelViewModel)rig.Phone.Read().Page.BindingContext).ShelfLabelData.Count);
    }

    [Fact]
    public void Ticking_stick_marks_that_label_stuck()
    {
        using var rig = new Rig();
        Open(rig);
        Stick(rig, "100003");
        Screen screen = rig.Phone.WaitFor(s => Marks(s, "100003") == "-xx", "100003 stuck");
        var rows = ((ShelfLabelViewModel)screen.Page.BindingContext).ShelfLabelData;
        Assert.True(rows.Single(r => r.SkuCode == "100003").Stickstatus);
        Assert.False(rows.Single(r => r.SkuCode == "100001").Stickstatus);

        // A second tap clears the box, and the bound row follows, so the box and Stickstatus stay
        // in step.
        Stick(rig, "100003");
        rig.Phone.WaitFor(s => Marks(s, "100003") == "-x-", "100003 not stuck");
        Assert.False(rows.Single(r => r.SkuCode == "100003").Stickstatus);
    }

    [Fact]
    public void Submit_records_the_statuses_and_stuck_labels_leave_the_pending_list()
    {
        using var rig = new Rig();
        Open(rig);
        rig.Phone.Type("Scan SKU/EAN Code", "100001");
        rig.Phone.WaitFor(s => Marks(s, "100001") == "xx-", "100001 scanned");
        Stick(rig, "100001");
        rig.Phone.Type("Scan SKU/EAN Code", "100007");
        rig.Phone.WaitFor("\u2500 100007");
        rig.Phone.Tap("SUBMIT");

        rig.Phone.WaitFor("SHELF LABEL UPDATED SUCCESSFULLY");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("(empty list)");
        // The server keeps both ticks together with the logged-in user's id, 7.
        Assert.True(Label(rig, "100001").Stickstatus && Label(rig, "100001").Scannedstatus);
        Assert.Equal("7", Label(rig, "100001").UserId);
        Assert.False(Label(rig, "100003").Stickstatus);
        Assert.True(Label(rig, "100007").Scannedstatus && !Label(rig, "100007").Stickstatus);

        rig.Phone.Tap("LOAD");
        Screen screen = rig.Phone.WaitFor("\u2500 100007");
        // After a reload, the stuck label has left the pending list, while the added, unstuck
        // 100007 stays with its Scanned mark.
        Assert.Null(Marks(screen, "100001"));
        Assert.Equal("x--", Marks(screen, "100007"));
    }

    [Fact]
    public void Offline_submit_saves_the_rows_on_the_phone_and_the_next_open_brings_them_back()
    {
        using var rig = new Rig();
        Open(rig);
        Stick(rig, "100003");
        rig.Phone.WaitFor(s => Marks(s, "100003") == "-xx", "100003 stuck");
        rig.Phone.Radio(false);
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("Internet is not available, Do you want to save in Local");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");
        // All three rows are kept locally, and the server's label is still unstuck.
        Assert.Equal(3, LordaliaLocalDB.Instance.GetShelfLableLocalData().Count);
        Assert.False(Label(rig, "100003").Stickstatus);

        rig.Phone.Radio(true);
        rig.Restart();
        // The restart keeps the registered tenant, so the phone opens on login rather than on
        // registration.
        rig.Phone.WaitFor("== LoginPage");
        rig.Phone.Type("Username", "asha");
        rig.Phone.Type("Enter Password", "asha123");
        rig.Phone.Tap("LOGIN");
        rig.Phone.WaitFor("== HomePage");
        rig.Phone.Tap("Shelf Label");
        Screen screen = rig.Phone.WaitFor("\u2500 100005");
        // Opening the page brings back the saved rows with their marks and empties the local
        // store.
        Assert.Equal("-xx", Marks(screen, "100003"));
        Assert.Empty(LordaliaLocalDB.Instance.GetShelfLableLocalData());

        rig.Phone.Tap("RETURN");
        rig.Phone.WaitFor("This will clear your Shelf Label Items");
        // Answering Return to the RETURN prompt stays on the page, while Ok leaves for Home.
        rig.Phone.Tap("Return");
        rig.Phone.WaitFor("== ShelfLabelPage");
        rig.Phone.Tap("RETURN");
        rig.Phone.WaitFor("This will clear your Shelf Label Items");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");
    }

    [Fact]
    public void Empty_list_and_no_network_are_told_and_change_nothing()
    {
        using var rig = new Rig();
        Open(rig, load: false);
        // SUBMIT with no rows only tells the user that there is nothing to send.
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("Data is not found");
        rig.Phone.Answer("Return");

        rig.Phone.Radio(false);
        rig.Phone.Tap("LOAD");
        rig.Dismiss("You don't have internet connection");
        rig.Phone.Type("Scan SKU/EAN Code", "100001");
        rig.Dismiss("You don't have internet connection");
        // Without network, neither LOAD nor a scan changes the list.
        Assert.True(rig.Phone.Read().Contains("(empty list)"));

        rig.Phone.Tap("RETURN");
        rig.Phone.WaitFor("== HomePage");
    }
}
