// Phone stand-in of this project (stubs/PhoneHost): the text screen. It walks the shown page, then each popup,
// and prints each visible element in tree order, then the open dialog, the busy indicator and new toasts;
// the same walk finds the element a command names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    sealed class Screen
    {
        internal sealed class Item
        {
            public Element Element;
            public string Text; // what `tap` matches; for fields and pickers, their name
            public string Line; // what is printed
        }

        readonly Phone _phone;
        readonly string _title;
        readonly List<Item> _page = new List<Item>();
        readonly List<KeyValuePair<string, List<Item>>> _popups = new List<KeyValuePair<string, List<Item>>>();
        string _lastLabel;

        public Screen(Phone phone)
        {
            _phone = phone;
            var pages = phone.ShownPages();
            var page = pages.LastOrDefault(p => !(p is PopupPage));
            _title = page == null ? "(no page)" : TitleOf(page);
            foreach (var shown in pages.Where(p => !(p is PopupPage)))
                foreach (var toolbarItem in shown.ToolbarItems)
                    _page.Add(new Item { Element = toolbarItem, Text = Shown(toolbarItem.Text), Line = "[ " + Shown(toolbarItem.Text) + " ] (toolbar)" });
            if (page != null)
                Walk(page, _page);
            foreach (var popup in pages.OfType<PopupPage>())
            {
                var items = new List<Item>();
                _lastLabel = null;
                Walk(popup, items);
                _popups.Add(new KeyValuePair<string, List<Item>>(TitleOf(popup), items));
            }
        }

        public string Print()
        {
            var text = new StringBuilder();
            text.AppendLine("== " + _title + " ==");
            foreach (var item in _page)
                text.AppendLine(item.Line);
            foreach (var popup in _popups)
            {
                text.AppendLine("-- popup: " + popup.Key + " --");
                foreach (var item in popup.Value)
                    text.AppendLine(item.Line);
            }
            object dialog = _phone.Dialog;
            if (dialog != null)
            {
                switch (dialog)
                {
                    case AlertArguments alert:
                        text.AppendLine("-- alert: " + alert.Title + " --");
                        text.AppendLine(alert.Message);
                        break;
                    case ActionSheetArguments sheet:
                        text.AppendLine("-- action sheet: " + sheet.Title + " --");
                        break;
                    case PromptArguments prompt:
                        text.AppendLine("-- prompt: " + prompt.Title + " --");
                        text.AppendLine(prompt.Message);
                        text.AppendLine("[" + prompt.Placeholder + ": " + _phone.PromptText + "]");
                        break;
                }
                text.AppendLine(string.Join(" ", DialogButtons(dialog).Select(b => "[ " + b + " ]")));
            }
            string busy = _phone.Busy;
            if (busy != null)
                text.AppendLine("(busy) " + busy);
            foreach (var note in _phone.TakeNotes())
                text.AppendLine(note);
            return text.ToString();
        }

        internal static IEnumerable<string> DialogButtons(object dialog)
        {
            switch (dialog)
            {
                case AlertArguments alert:
                    return new[] { alert.Accept, alert.Cancel }.Where(b => b != null);
                case ActionSheetArguments sheet:
                    return sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null);
                case PromptArguments prompt:
                    return new[] { prompt.Accept, prompt.Cancel }.Where(b => b != null);
            }
            return new string[0];
        }

        // The elements shown as `text`, best first: in the top popup, else on the page; exact matches first,
        // then matches ignoring case, then elements whose text contains it.
        public List<Item> FindAll(string text, Func<Element, bool> filter)
        {
            var areas = _popups.Select(p => p.Value).Reverse().Concat(new[] { _page });
            foreach (var area in areas)
            {
                var items = area.Where(i => i.Text != null && filter(i.Element)).ToList();
                var found = items.Where(i => i.Text == text)
                    .Concat(items.Where(i => string.Equals(i.Text, text, StringComparison.OrdinalIgnoreCase)))
                    .Concat(items.Where(i => i.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                    .Distinct().ToList();
                if (found.Count > 0)
                    return found;
            }
            return new List<Item>();
        }

        // For "FIELD VALUE": the field whose name starts `rest`; value is what follows.
        public Item FindField(string rest, Func<Element, bool> filter, out string value)
        {
            var names = _popups.SelectMany(p => p.Value).Concat(_page).Where(i => filter(i.Element)).Select(i => i.Text);
            var split = SplitName(rest, names);
            value = split.Value;
            return FindAll(split.Key, filter).FirstOrDefault();
        }

        // Splits "NAME VALUE": a quoted name, else the longest known name that starts it, else its first word.
        internal static KeyValuePair<string, string> SplitName(string rest, IEnumerable<string> names)
        {
            if (rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0)
            {
                int end = rest.IndexOf('"', 1);
                return new KeyValuePair<string, string>(rest.Substring(1, end - 1), rest.Substring(end + 1).Trim());
            }
            string name = names
                .Where(n => !string.IsNullOrEmpty(n) && (string.Equals(rest, n, StringComparison.OrdinalIgnoreCase) || rest.StartsWith(n + " ", StringComparison.OrdinalIgnoreCase)))
                .OrderByDescending(n => n.Length)
                .FirstOrDefault();
            if (name == null)
                name = rest.Split(' ')[0];
            return new KeyValuePair<string, string>(name, rest.Substring(name.Length).Trim());
        }

        static string TitleOf(Page page) => string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title;

        void Walk(Element element, List<Item> items)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var item = Describe(element);
            if (item != null)
            {
                item.Element = element;
                items.Add(item);
            }
            foreach (var child in element.LogicalChildren)
                if (!(child is Page))
                    Walk(child, items);
        }

        Item Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    string text = Shown(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text);
                    if (string.IsNullOrEmpty(text))
                        return null;
                    _lastLabel = text;
                    return new Item { Text = text, Line = text };
                case Button button:
                    string caption = Shown(button.Text);
                    if (string.IsNullOrEmpty(caption))
                        caption = FileName(button.ImageSource) ?? "button";
                    return new Item { Text = caption, Line = "[ " + caption + " ]" };
                case ImageButton imageButton:
                    string picture = FileName(imageButton.Source) ?? "image button";
                    return new Item { Text = picture, Line = "[ " + picture + " ]" };
                // An image that reacts to a tap, itself or as the whole content of a tappable frame (a photo tile).
                case Image image when image.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
                    || (image.Parent is ContentView frame && frame.Content == image && frame.GestureRecognizers.OfType<TapGestureRecognizer>().Any()):
                    string file = FileName(image.Source) ?? "image";
                    return new Item { Text = file, Line = "[ " + file + " ]" };
                case InputView input:
                    string field = NameOf(input, input.Placeholder, "text");
                    string typed = input is Entry entry && entry.IsPassword ? new string('*', (input.Text ?? "").Length) : input.Text;
                    return new Item { Text = field, Line = "[" + field + ": " + typed + "]" };
                case Picker picker:
                    string title = NameOf(picker, picker.Title, "picker");
                    string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                    return new Item { Text = title, Line = "(" + title + ": " + selected + ")" };
                case DatePicker datePicker:
                    string dateName = NameOf(datePicker, null, "date");
                    return new Item { Text = dateName, Line = "(" + dateName + ": " + datePicker.Date.ToString(datePicker.Format) + ")" };
                case TimePicker timePicker:
                    string timeName = NameOf(timePicker, null, "time");
                    return new Item { Text = timeName, Line = "(" + timeName + ": " + DateTime.Today.Add(timePicker.Time).ToString(timePicker.Format) + ")" };
                case Switch toggle:
                    string switchName = NameOf(toggle, null, "switch");
                    return new Item { Text = switchName, Line = "<" + switchName + ": " + (toggle.IsToggled ? "on" : "off") + ">" };
                case RefreshView refresh when refresh.IsEnabled:
                    return new Item { Text = "Pull to refresh", Line = "[ Pull to refresh ]" };
                case CheckBox check:
                    string checkName = NameOf(check, null, "check box");
                    return new Item { Text = checkName, Line = "<" + checkName + ": " + (check.IsChecked ? "on" : "off") + ">" };
            }
            return null;
        }

        // A field's name: its own text (placeholder, title), else its AutomationId, else the label shown before it.
        string NameOf(Element element, string own, string fallback)
        {
            if (!string.IsNullOrEmpty(own))
                return Shown(own);
            return element.AutomationId ?? _lastLabel ?? fallback;
        }

        static string FileName(ImageSource source) => (source as FileImageSource)?.File;

        // One line of text; an icon-font glyph is shown as the name of the app resource that holds it, e.g. {TrashIcon}.
        string Shown(string text)
        {
            if (text == null)
                return null;
            text = text.Replace("\r\n", " ").Replace('\n', ' ').Trim();
            if (!text.Any(IsGlyph))
                return text;
            var names = _phone.GlyphNames();
            if (names.TryGetValue(text, out string whole))
                return "{" + whole + "}";
            return string.Concat(text.Select(c => !IsGlyph(c) ? c.ToString()
                : names.TryGetValue(c.ToString(), out string name) ? "{" + name + "}" : "{" + ((int)c).ToString("x4") + "}"));
        }

        internal static bool IsGlyph(char c) => c >= '\ue000' && c <= '\uf8ff';
    }
}
