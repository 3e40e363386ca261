/*
 * Drives the indent page end to end through a scripted phone and the shared server inventory. Each
 * test opens the page with Open, adds rows by typing or camera-scanning codes, edits them through
 * the row elements that In picks out, then checks the screen text and, under the inventory's Gate
 * lock, the indents the server recorded for store L001. A row reads "SKU | EAN | name | - | qty
 * |", so waiting for a row's text also checks its quantity. Tests that expect nothing to be
 * submitted check that L001 has no indent.
 */
using ServerStandIn;

namespace TalriTra.Tests;

/// <summary>Indent: request stock from another store by scanning items, with offline save.</summary>
public class IndentTests
{
    /// <summary>
    /// The text that picks out the scan field; Add and every direct scan in these tests type into
    /// the field it names.
    /// </summary>
    const string Scan = "Scan SKU/EAN Code";

    /// <summary>
    /// Each test gets a fresh Rig and disposes of it through using, so no state carries over from
    /// one test to the next.
    /// </summary>
    static Rig Open()
    {
        var rig = new Rig();
        rig.Open("Indent", "IndentPage");
        return rig;
    }

    /// <summary>Scans a code into the scan field and waits for the row with that text.</summary>
    static void Add(Rig rig, string code, string row)
    {
        rig.Phone.Type(Scan, code);
        // Waiting for the full row text means the next step runs only once the row shows the
        // expected quantity.
        rig.Phone.WaitFor(row);
    }

    /// <summary>The number of a row's element: 1 (-), 2 the quantity, 3 (+), 4 delete.</summary>
    internal static string In(Rig rig, string sku, int offset) =>
        (rig.Phone.Read().Targets.First(t => t.Label != null && t.Label.StartsWith(sku + " |")).Number + offset).ToString();

    [Fact]
    public void An_indent_is_built_by_typing_scanning_and_keying_codes_and_edited_row_by_row()
    {
        using var rig = Open();
        Add(rig, "100001", "100001 | 8901234500011 | Basmati Rice 5kg | - | 1 |");
        // SKU 100001 and its EAN 8901234500011 reach the same item, so the second code raises the
        // one row from 1 to 2 instead of adding a row.
        Add(rig, "8901234500011", "100001 | 8901234500011 | Basmati Rice 5kg | - | 2 |");

        // ScanImage opens the camera, shown as "(camera)"; Phone.Scan then delivers a code as if
        // the camera read it, and the new item appears at quantity 1.
        rig.Phone.Tap("ScanImage");
        rig.Phone.WaitFor("(camera)");
        rig.Phone.Scan("8901234500035");
        rig.Phone.WaitFor("100003 | 8901234500035 | Toor Dal 1kg | - | 1 |");
        rig.Phone.Tap("KeyBoard");
        Add(rig, "100007", "100007 | 8901234500073 | Tea Powder 250g | - | 1 |");

        // A code that matches no item adds no row, and its alert is answered with Return before
        // the edits below.
        rig.Phone.Type(Scan, "999999");
        rig.Phone.WaitFor("SKU/EAN is not found");
        rig.Phone.Answer("Return");

        // In finds the row's label element by its number and adds the offset. If 100001's label
        // were element 5, offset 3 would tap element 8, the (+), which raises the row from 2 to 3.
        rig.Phone.Tap(In(rig, "100001", 3));
        rig.Phone.WaitFor("Basmati Rice 5kg | - | 3 |");
        // Offset 1 is the (-): 100003 drops from 1 to 0, and the row stays on the list at 0 until
        // it is deleted below.
        rig.Phone.Tap(In(rig, "100003", 1));
        rig.Phone.WaitFor("Toor Dal 1kg | - | 0 |");
        // Offset 2 is the quantity field itself; typing 12 replaces the 1 rather than adding to
        // it.
        rig.Phone.Type(In(rig, "100007", 2), "12");
        rig.Phone.WaitFor("Tea Powder 250g | - | 12 |");

        // Offset 4 is delete, which asks first; answering OK removes the row.
        rig.Phone.Tap(In(rig, "100003", 4));
        rig.Phone.WaitFor("Are you sure you want to Remove?");
        rig.Phone.Answer("OK");
        // The predicate form waits until the row is gone; the two remaining rows must keep their
        // edited quantities.
        Screen screen = rig.Phone.WaitFor(s => !s.Contains("Toor Dal"), "Toor Dal removed");
        Assert.True(screen.Contains("Basmati Rice 5kg | - | 3 |") && screen.Contains("Tea Powder 250g | - | 12 |"), screen.Text);
    }

    [Fact]
    public void Submitting_records_an_open_indent_of_the_store_and_closes_the_page()
    {
        using var rig = Open();
        Add(rig, "100001", "Basmati Rice 5kg | - | 1 |");
        Add(rig, "100003", "Toor Dal 1kg | - | 1 |");
        rig.Phone.Type(In(rig, "100003", 2), "4");
        rig.Phone.WaitFor("Toor Dal 1kg | - | 4 |");

        rig.Phone.Tap("SUBMIT");
        // The first indent of a fresh run is number 1; the alert shows the message in upper case,
        // while the spoken line below uses mixed case.
        rig.Phone.WaitFor("INDENT SAVED SUCCESSFULLY, INDENT NO 1");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        Assert.Contains("(speaks) Indent Saved Successfully, Indent No 1", rig.Phone.Log);

        // The inventory is read under its Gate lock, the same lock the server endpoints hold while
        // they change it.
        lock (rig.Inventory.Gate)
        {
            var indent = Assert.Single(rig.Inventory.Indents, i => i.LocCode == "L001");
            // The indent belongs to L001 and is still open (Closed is false), which is the state
            // the transfer-out lookup requires before it will list the indent.
            Assert.Equal(("1", "L001", false), (indent.IndentNo, indent.LocCode, indent.Closed));
            // Saved lines come newest first: 100003, added second, leads with its typed 4.
            Assert.Equal(new[] { ("100003", 4m), ("100001", 1m) }, indent.Lines.Select(l => (l.SkuCode, l.Qty)));
        }
    }

    [Fact]
    public void Without_a_network_the_indent_is_saved_on_the_phone_and_the_next_open_brings_it_back()
    {
        using var rig = Open();
        Add(rig, "100001", "Basmati Rice 5kg | - | 1 |");
        Add(rig, "100006", "Loose Sugar per kg | - | 1 |");
        // Loose sugar takes a fractional quantity, 1.5.
        rig.Phone.Type(In(rig, "100006", 2), "1.5");
        rig.Phone.Type(In(rig, "100001", 2), "3");
        // 100005 is a child pack; once OK confirms, its parent row, Bath Soap 4 x 100g, appears
        // instead of a row for 100005.
        rig.Phone.Type(Scan, "100005");
        rig.Phone.WaitFor("You have scanned child item");
        rig.Phone.Answer("OK");
        rig.Phone.WaitFor("Bath Soap 4 x 100g | - | 1 |");

        // With the radio off, submit offers to keep the indent on the phone; Ok saves it there and
        // goes back home.
        rig.Phone.Radio(false);
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("Internet is not available, Do you want to save in Local");
        rig.Phone.Tap("Ok");
        rig.Phone.WaitFor("== HomePage");

        rig.Phone.Radio(true);
        // Reopening Indent restores the saved rows with their quantities, while the server still
        // has no indent for L001.
        rig.Phone.Tap("Indent");
        Screen screen = rig.Phone.WaitFor("Basmati Rice 5kg | - | 3 |");
        Assert.True(screen.Contains("Loose Sugar per kg | - | 1.5 |"), screen.Text);
        lock (rig.Inventory.Gate)
            Assert.DoesNotContain(rig.Inventory.Indents, i => i.LocCode == "L001");
        // The restored parent line still takes its child's scan; an empty scan adds nothing.
        rig.Phone.Type(Scan, "100005");
        rig.Phone.WaitFor("You have scanned child item");
        rig.Phone.Answer("OK");
        rig.Phone.WaitFor("Bath Soap 4 x 100g | - | 2 |");
        rig.Phone.Type(Scan, "");
        rig.Phone.Settle();

        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("INDENT SAVED SUCCESSFULLY");
        rig.Phone.Answer("Return");
        rig.Phone.WaitFor("== HomePage");
        // After a submit with the network back, the restored rows go up like any others, newest
        // first, with the parent at the 2 it reached after the restore.
        lock (rig.Inventory.Gate)
            Assert.Equal(new[] { ("100008", 2m), ("100006", 1.5m), ("100001", 3m) }, Assert.Single(rig.Inventory.Indents, i => i.LocCode == "L001").Lines.Select(l => (l.SkuCode, l.Qty)));
    }

    [Fact]
    public void A_child_pack_counts_for_its_parent_only_when_confirmed_and_submit_needs_a_quantity()
    {
        using var rig = Open();
        // Submit with no rows is refused with "Data is not found".
        rig.Phone.Tap("SUBMIT");
        rig.Phone.WaitFor("Data is not found");
        rig.Phone.Answer("Return");

        rig.Phone.Type(Scan, "100005");
        rig.Phone.WaitFor("You have scanned child item");
        // Cancel at the child prompt adds nothing and leaves the page idle: the list stays empty
        // and no "(busy)" mark remains.
        rig.Phone.Answer("Cancel");
        rig.Phone.Settle();
        Assert.True(rig.Phone.Read().Contains("(empty list)") && !rig.Phone.Read().Contains("(busy)"), rig.Phone.Read().Text);

        rig.Phone.Type(Scan, "100005");
        rig.Phone.WaitFor("You have scanned child item");
        rig.Phone.Answer("OK");
        rig.Phone.WaitFor("100008 | 8901234500080 | Bath Soap 4 x 100g | - | 1 |");
        rig.Phone.Type(Scan, "100005");
        rig.Phone.WaitFor("You have scanned child item");
        rig.Phone.Answer("Cancel");
        rig.Phone.Settle();
        Assert.True(rig.Phone.Read().Contains("Bath Soap 4 x 100g | - | 1 |"), rig.Phone.Read().Text);
        rig.Phone.Type(Scan, "100005");
        rig.Phone.WaitFor("You have scanned child item");
        rig.Phone.Answer("OK");
        rig.Phone.WaitFor("Bath Soap 4 x 100g | - | 2 |");

        // A row set to 0 blocks submit; after the alert the page stays open and nothing reaches
        // the server.
        rig.Phone.Type(In(rig, "100008", 2), "0");
        rig.Phone.Tap("SUBMIT");
        rig.Dismiss("Quantity is Required Please Check Once");
        rig.Phone.WaitFor("== IndentPage");
        lock (rig.Inventory.Gate)
            Assert.DoesNotContain(rig.Inventory.Indents, i => i.LocCode == "L001");
    }
}
