// Part of the phone stand-in: draws the page on top (an alert, else the top popup, else the top modal page,
// else the main page) as numbered text lines, and keeps what each number stands for.
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace PhoneStandIn
{
    /// <summary>An element the user can act on, by its number or its label.</summary>
    public sealed class Target
    {
        public int Number { get; internal set; }
        public string Label { get; internal set; }
        public Element Element { get; internal set; }
        public bool Enabled { get; internal set; }
        internal Action Tap { get; set; }
    }

    public sealed class Screen
    {
        readonly List<string> lines = new List<string>();
        readonly List<Target> targets = new List<Target>();

        public Page Page { get; private set; }
        public IReadOnlyList<string> Lines => lines;
        public IReadOnlyList<Target> Targets => targets;
        public string Text => string.Join(Environment.NewLine, lines);

        public override string ToString() => Text;

        public bool Contains(string text) => lines.Any(l => l.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);

        /// <summary>The target with that number, else the first whose label is the text, else contains it.</summary>
        public Target Find(string what)
        {
            if (int.TryParse(what, out int number))
                return targets.FirstOrDefault(t => t.Number == number);
            return targets.FirstOrDefault(t => string.Equals(t.Label, what, StringComparison.OrdinalIgnoreCase))
                ?? targets.FirstOrDefault(t => t.Label != null && t.Label.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        internal static Screen Of(Phone phone)
        {
            var screen = new Screen { Page = phone.TopPage() };
            foreach (string alert in phone.AlertLines())
                screen.lines.Add(alert);
            if (screen.Page == null)
                screen.lines.Add("(the screen is off)");
            else
            {
                screen.lines.Add("== " + screen.Page.GetType().Name + " ==");
                screen.Walk(screen.Page, true, "", false);
            }
            return screen;
        }

        void Walk(Element element, bool enabled, string indent, bool quiet)
        {
            if (element is VisualElement visual)
            {
                if (!visual.IsVisible)
                    return;
                enabled &= visual.IsEnabled;
            }
            if (element is View view && !(element is Button))
            {
                var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (taps.Count > 0)
                {
                    Add(indent, "» " + Summary(view), Summary(view), view, enabled, () => taps.ForEach(t => t.SendTapped(view)));
                    quiet = true;
                    if (element is Label || element is Image)
                        return;
                }
            }
            switch (element)
            {
                case ZXingScannerPage _:
                    lines.Add("(camera) scanning: type  scan CODE");
                    return;
                case SfBusyIndicator busy:
                    if (busy.IsBusy)
                        lines.Add(indent + "(busy) " + busy.Title);
                    return;
                case Label label:
                    string text = LabelText(label);
                    if (!quiet && !string.IsNullOrWhiteSpace(text))
                        lines.Add(indent + text.Trim());
                    return;
                case Image _:
                    return;
                case ToggleButton toggle:
                    Add(indent, "[" + (toggle.IsChecked == true ? "x" : " ") + "] " + toggle.Text, toggle.Text, toggle, enabled,
                        () => ((IButtonController)toggle).SendClicked());
                    return;
                case Button button:
                    string name = string.IsNullOrEmpty(button.Text) ? ImageName(button.ImageSource) : button.Text;
                    Add(indent, "(" + name + ")", name, button, enabled, () => ((IButtonController)button).SendClicked());
                    return;
                case Entry entry:
                    Add(indent, Field(entry.Placeholder, entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text),
                        entry.Placeholder, entry, enabled, null);
                    return;
                case Editor editor:
                    Add(indent, Field(editor.Placeholder, editor.Text), editor.Placeholder, editor, enabled, null);
                    return;
                case SearchBar search:
                    Add(indent, Field(search.Placeholder ?? "Search", search.Text), search.Placeholder ?? "Search", search, enabled, null);
                    return;
                case DatePicker date:
                    Add(indent, Field("Date", date.Date.ToString(date.Format ?? "d")), "Date", date, enabled, null);
                    return;
                case Picker picker:
                    Add(indent, picker.Title + " \u25be " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")
                        + "   {" + string.Join(" / ", picker.Items) + "}", picker.Title, picker, enabled, null);
                    return;
                case SfComboBox combo:
                    var items = (combo.DataSource?.Cast<object>() ?? Enumerable.Empty<object>()).Select(i => ComboText(combo, i));
                    Add(indent, combo.Watermark + " \u25be " + combo.Text + "   {" + string.Join(" / ", items) + "}", combo.Watermark, combo, enabled, null);
                    return;
                case SfNumericTextBox number:
                    Add(indent, Field(number.Watermark, number.Value?.ToString()), number.Watermark, number, enabled, null);
                    return;
                case CheckBox check:
                    Add(indent, "[" + (check.IsChecked ? "x" : " ") + "]", "check", check, enabled, () => check.IsChecked = !check.IsChecked);
                    return;
                case Switch toggleSwitch:
                    Add(indent, "switch " + (toggleSwitch.IsToggled ? "on" : "off"), "switch", toggleSwitch, enabled, () => toggleSwitch.IsToggled = !toggleSwitch.IsToggled);
                    return;
                case ListView list:
                    WalkRows(list, enabled, indent);
                    return;
            }
            foreach (Element child in element.LogicalChildren.ToList())
                Walk(child, enabled, indent, quiet);
        }

        void WalkRows(ListView list, bool enabled, string indent)
        {
            if (list.Header is View header)
                Walk(header, enabled, indent, false);
            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < rows.Count; i++)
            {
                Cell cell = rows[i];
                int index = i;
                string summary = cell is TextCell textCell ? textCell.Text + " " + textCell.Detail : cell is ViewCell viewCell ? Summary(viewCell.View) : "";
                Add(indent, "\u2500 " + summary, summary, cell, enabled && cell.IsEnabled, () => list.NotifyRowTapped(index, cell));
                if (cell is ViewCell row && row.View != null)
                    Walk(row.View, enabled && cell.IsEnabled, indent + "    ", true);
            }
            if (rows.Count == 0)
                lines.Add(indent + "(empty list)");
            if (list.Footer is View footer)
                Walk(footer, enabled, indent, false);
        }

        void Add(string indent, string text, string label, Element element, bool enabled, Action tap)
        {
            var target = new Target { Number = targets.Count + 1, Label = label?.Trim(), Element = element, Enabled = enabled, Tap = tap };
            targets.Add(target);
            lines.Add(indent + "[" + target.Number + "] " + text + (enabled ? "" : "  (disabled)"));
        }

        /// <summary>The text a combo box item shows: its DisplayMemberPath property, else the item.</summary>
        internal static string ComboText(SfComboBox combo, object item) =>
            (string.IsNullOrEmpty(combo.DisplayMemberPath) ? item : item?.GetType().GetProperty(combo.DisplayMemberPath)?.GetValue(item))?.ToString() ?? "";

        static string Field(string name, string value) => (string.IsNullOrEmpty(name) ? "field" : name) + ": " + (value ?? "");

        static string LabelText(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        static string ImageName(ImageSource source) => source is FileImageSource file ? file.File : source?.ToString() ?? "";

        /// <summary>The texts a view shows, for a row or a tappable area.</summary>
        static string Summary(Element element)
        {
            var parts = new List<string>();
            Collect(element, parts);
            string summary = string.Join(" | ", parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
            return summary.Length > 160 ? summary.Substring(0, 160) + "\u2026" : summary;
        }

        static void Collect(Element element, List<string> parts)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label: parts.Add(LabelText(label)); return;
                case Button button: parts.Add(string.IsNullOrEmpty(button.Text) ? ImageName(button.ImageSource) : button.Text); return;
                case Entry entry: parts.Add(entry.Text); return;
                case Image image: parts.Add("<" + ImageName(image.Source) + ">"); return;
            }
            foreach (Element child in element.LogicalChildren)
                Collect(child, parts);
        }
    }
}
