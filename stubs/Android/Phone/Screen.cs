// Stand-in for the phone's screen: prints the current Xamarin.Forms page as text and carries out the user's commands on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace lanbeVia.Phone
{
    public class Screen
    {
        private readonly List<object> _alerts = new List<object>();
        private readonly List<string> _toasts = new List<string>();
        private readonly Dictionary<(ItemsView<Cell>, object), Cell> _cells = new Dictionary<(ItemsView<Cell>, object), Cell>();
        private List<(ListView List, int Index, object Item, Cell Cell)> _rows = new List<(ListView, int, object, Cell)>();

        public Screen()
        {
            // Unlike the Android platform, which shows each alert or action sheet as a dialog,
            // this stub only collects them in order; Render lists all of them, and the answer
            // command settles only the first.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => { lock (_alerts) _alerts.Add(args); });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => { lock (_alerts) _alerts.Add(args); });
        }

        public void Toast(string text) { lock (_toasts) _toasts.Add(text); }

        public Page CurrentPage
        {
            get
            {
                Page page = Application.Current?.MainPage;
                if (page == null) return null;
                var modal = page.Navigation.ModalStack.LastOrDefault();
                if (modal != null) page = modal;
                while (true)
                {
                    if (page is NavigationPage navigation && navigation.CurrentPage != null) page = navigation.CurrentPage;
                    else if (page is MultiPage<Page> multi && multi.CurrentPage != null) page = multi.CurrentPage;
                    else if (page is FlyoutPage flyout && flyout.Detail != null) page = flyout.Detail;
                    else return page;
                }
            }
        }

        /// <summary>Marks each shown page as on the platform, so that its alerts are sent.</summary>
        private List<Page> _shown = new List<Page>();

        /// <summary>Sends Appearing to the pages now on screen and Disappearing to those that left it, as the platform does.</summary>
        /// <returns>Whether the shown pages changed.</returns>
        public bool UpdateAppearing()
        {
            var shown = new List<Page>();
            for (Page page = CurrentPage; page != null; page = page.Parent as Page)
                shown.Insert(0, page);
            if (shown.SequenceEqual(_shown)) return false;
            foreach (var page in _shown.Except(shown).Reverse())
                ((IPageController)page).SendDisappearing();
            var appearing = shown.Except(_shown).ToList();
            _shown = shown;
            foreach (var page in appearing)
                ((IPageController)page).SendAppearing();
            return true;
        }

        /// <returns>Whether a page was newly enabled (its waiting alerts are then sent).</returns>
        public bool EnablePages()
        {
            var root = Application.Current?.MainPage;
            if (root == null) return false;
            bool enabled = false;
            foreach (var page in new[] { root }.Concat(root.Navigation.ModalStack).SelectMany(Descend).Where(p => !p.IsPlatformEnabled).ToList())
            {
                typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(page, true);
                enabled = true;
            }
            return enabled;
        }

        private static IEnumerable<Page> Descend(Page page)
        {
            yield return page;
            IEnumerable<Page> children = page is NavigationPage n ? n.Navigation.NavigationStack
                : page is MultiPage<Page> m ? m.Children
                : page is FlyoutPage f ? new[] { f.Flyout, f.Detail }.Where(p => p != null) : Enumerable.Empty<Page>();
            foreach (var child in children.ToList())
                foreach (var p in Descend(child)) yield return p;
        }

        public bool IsBusy
        {
            get
            {
                var page = CurrentPage;
                return page != null && (page.IsBusy || Views(page).Any(v => v is ActivityIndicator a && a.IsRunning || v is ListView l && l.IsRefreshing || v is RefreshView r && r.IsRefreshing));
            }
        }

        public string Render()
        {
            var text = new StringBuilder();
            var page = CurrentPage;
            if (page == null) return "(no page)\n";
            text.AppendLine("== " + page.Title);
            if (Application.Current.MainPage is NavigationPage || page.Parent is NavigationPage)
                foreach (var tabbed in Descend(Application.Current.MainPage).OfType<TabbedPage>().Where(t => t.Children.Contains(page)))
                    text.AppendLine("[Tabs] " + string.Join(" | ", tabbed.Children.Select(c => c == page ? "*" + c.Title : c.Title)));
            foreach (var item in ToolbarItems(page))
                text.AppendLine("[Toolbar] " + item.Text);
            _rows = new List<(ListView, int, object, Cell)>();
            if (page is ContentPage content && content.Content != null)
                Write(content.Content, text, "");
            lock (_alerts)
                foreach (var alert in _alerts)
                {
                    if (alert is AlertArguments a)
                        text.AppendLine($"ALERT {a.Title}: {a.Message} [{a.Accept}] [{a.Cancel}]");
                    else if (alert is ActionSheetArguments s)
                        text.AppendLine($"ALERT {s.Title}: {string.Join(" ", s.Buttons.Select(b => "[" + b + "]"))} [{s.Cancel}]");
                }
            // A toast is printed with exactly one screen and then dropped, unlike a device, where
            // it stays up for a short time and then fades out on its own.
            lock (_toasts)
            {
                foreach (var toast in _toasts) text.AppendLine("TOAST " + toast);
                _toasts.Clear();
            }
            return text.ToString();
        }

        private static IEnumerable<ToolbarItem> ToolbarItems(Page page)
        {
            var items = page.ToolbarItems.ToList();
            for (Element e = page.Parent; e is Page p; e = e.Parent)
                items.AddRange(p.ToolbarItems);
            return items;
        }

        private void Write(View view, StringBuilder text, string indent)
        {
            if (view == null || !view.IsVisible) return;
            switch (view)
            {
                case Label label:
                    var value = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(value)) text.AppendLine(indent + value);
                    break;
                case BoxView box when box.Color != Color.Default:
                    // A coloured box, e.g. a state lamp, by its colour's name.
                    text.AppendLine($"{indent}[Box {ColorName(box.Color)}]");
                    break;
                case Button button:
                    text.AppendLine($"{indent}[Button] {button.Text}{(button.IsEnabled ? "" : " (disabled)")}");
                    break;
                case Entry entry:
                    text.AppendLine($"{indent}[Entry {(string.IsNullOrEmpty(entry.Placeholder) ? NameOf(entry) : entry.Placeholder)}] {entry.Text}");
                    break;
                case SearchBar search:
                    text.AppendLine($"{indent}[Search {search.Placeholder}] {search.Text}");
                    break;
                case Editor editor:
                    text.AppendLine($"{indent}[Editor {editor.Placeholder}] {editor.Text}");
                    break;
                case Switch toggle:
                    text.AppendLine($"{indent}[Switch {NameOf(toggle)}] {(toggle.IsToggled ? "on" : "off")}");
                    break;
                case CheckBox check:
                    text.AppendLine($"{indent}[Check {NameOf(check)}] {(check.IsChecked ? "on" : "off")}{(check.IsEnabled ? "" : " (disabled)")}");
                    break;
                case Picker picker:
                    text.AppendLine($"{indent}[Picker {picker.Title ?? NameOf(picker)}] {ItemText(picker, picker.SelectedItem)} ({string.Join(" | ", PickerItems(picker))})");
                    break;
                case DatePicker date:
                    text.AppendLine($"{indent}[Date] {date.Date:d}");
                    break;
                case ListView list:
                    WriteList(list, text, indent);
                    break;
                case ItemsView items:
                    foreach (var itemView in ItemViews(items))
                    {
                        var parts = new StringBuilder();
                        Write(itemView, parts, "");
                        text.AppendLine(indent + string.Join(" | ", parts.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim())));
                    }
                    break;
                case TableView table:
                    foreach (var section in table.Root)
                    {
                        if (!string.IsNullOrEmpty(section.Title)) text.AppendLine(indent + "-- " + section.Title);
                        foreach (var cell in section)
                            WriteCell(cell, text, indent);
                    }
                    break;
                case ContentView contentView:
                    Write(contentView.Content, text, indent);
                    break;
                case ScrollView scroll:
                    Write(scroll.Content, text, indent);
                    break;
                case Layout layout:
                    foreach (var child in layout.Children.OfType<View>())
                        Write(child, text, indent);
                    break;
            }
        }

        private void WriteCell(Cell cell, StringBuilder text, string indent)
        {
            switch (cell)
            {
                case SwitchCell switchCell: text.AppendLine($"{indent}[Switch {switchCell.Text}] {(switchCell.On ? "on" : "off")}"); break;
                case EntryCell entryCell: text.AppendLine($"{indent}[Entry {entryCell.Label ?? entryCell.Placeholder}] {entryCell.Text}"); break;
                case TextCell textCell: text.AppendLine($"{indent}{textCell.Text} {textCell.Detail}".TrimEnd()); break;
                case ViewCell viewCell: Write(viewCell.View, text, indent); break;
            }
        }

        private void WriteList(ListView list, StringBuilder text, string indent)
        {
            int index = 0;
            var groups = list.IsGroupingEnabled && list.GroupHeaderTemplate != null && list.ItemsSource != null ? list.ItemsSource.Cast<object>().ToList() : new List<object>();
            foreach (var item in Items(list))
            {
                var group = groups.FirstOrDefault(g => g is IEnumerable e && e.Cast<object>().FirstOrDefault() == item);
                if (group != null && CellFor(list, group, list.GroupHeaderTemplate) is ViewCell header)
                {
                    var headerText = new StringBuilder();
                    Write(header.View, headerText, "");
                    text.AppendLine(indent + "-- " + string.Join(" | ", headerText.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim())));
                }
                var cell = CellFor(list, item);
                var parts = new StringBuilder();
                if (cell is TextCell textCell) parts.Append(textCell.Text + " " + textCell.Detail);
                else if (cell is ViewCell viewCell) Write(viewCell.View, parts, "");
                foreach (var menu in cell.ContextActions) parts.AppendLine($"[Menu] {menu.Text}{(menu.IsEnabled ? "" : " (disabled)")}");
                index++;
                _rows.Add((list, index - 1, item, cell));
                text.AppendLine($"{indent}#{_rows.Count} " + string.Join(" | ", parts.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim())));
            }
        }

        private static IEnumerable Items(ListView list)
        {
            if (list.ItemsSource == null) return Enumerable.Empty<object>();
            if (!list.IsGroupingEnabled) return list.ItemsSource.Cast<object>().ToList();
            return list.ItemsSource.Cast<object>().SelectMany(group => (group as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>()).ToList();
        }

        private Cell CellFor(ListView list, object item, DataTemplate template = null)
        {
            if (_cells.TryGetValue((list, item), out var cell)) return cell;
            template = template ?? (list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate);
            cell = template?.CreateContent() as Cell ?? new TextCell { Text = item?.ToString() };
            cell.BindingContext = item;
            cell.Parent = list;
            _cells[(list, item)] = cell;
            return cell;
        }

        /// <summary>A colour by its Xamarin.Forms name where it has one, else as #AARRGGBB.</summary>
        private static string ColorName(Color color) => typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static)
            .FirstOrDefault(f => f.FieldType == typeof(Color) && (Color)f.GetValue(null) == color)?.Name ?? color.ToHex();

        private readonly Dictionary<(ItemsView, object), View> _itemViews = new Dictionary<(ItemsView, object), View>();

        /// <summary>The views a CollectionView shows for its items, made from its item template.</summary>
        private IEnumerable<View> ItemViews(ItemsView items)
        {
            foreach (var item in items.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                if (!_itemViews.TryGetValue((items, item), out var view))
                {
                    var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                    view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    view.BindingContext = item;
                    view.Parent = items;
                    _itemViews[(items, item)] = view;
                }
                yield return view;
            }
        }

        private static string LabelText(Label label)
        {
            if (label.FormattedText != null) return string.Concat(label.FormattedText.Spans.Select(s => s.Text));
            return label.Text;
        }

        private static IEnumerable<string> PickerItems(Picker picker)
        {
            if (picker.ItemsSource != null) return picker.ItemsSource.Cast<object>().Select(i => ItemText(picker, i));
            return picker.Items;
        }

        private static string ItemText(Picker picker, object item)
        {
            if (item == null) return "";
            if (picker.ItemDisplayBinding is Binding binding && !string.IsNullOrEmpty(binding.Path))
            {
                var value = binding.Path == "." ? item : item.GetType().GetProperty(binding.Path)?.GetValue(item);
                if (binding.Converter != null) value = binding.Converter.Convert(value, typeof(string), binding.ConverterParameter, System.Globalization.CultureInfo.CurrentUICulture);
                return value?.ToString();
            }
            return item.ToString();
        }

        /// <summary>The x:Name of an element: the field of its page that holds it.</summary>
        private string NameOf(Element element)
        {
            for (Element e = element.Parent; e != null; e = e.Parent)
            {
                var field = e.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).FirstOrDefault(f => f.GetValue(e) == element);
                if (field != null) return field.Name;
                if (e is Page) break;
            }
            return element.AutomationId ?? "";
        }

        /// <summary>Every visible view of the page, with list cells as they were last shown.</summary>
        private IEnumerable<View> Views(Page page)
        {
            var content = (page as ContentPage)?.Content;
            return content == null ? Enumerable.Empty<View>() : Views(content);
        }

        private IEnumerable<View> Views(View view)
        {
            if (view == null || !view.IsVisible) yield break;
            yield return view;
            IEnumerable<View> children = view is ContentView cv ? new[] { cv.Content }
                : view is ScrollView sv ? new[] { sv.Content }
                : view is Layout layout ? layout.Children.OfType<View>()
                : view is ListView list ? _rows.Where(r => r.List == list).Select(r => (r.Cell as ViewCell)?.View)
                : view is ItemsView items ? ItemViews(items)
                : view is TableView table ? table.Root.SelectMany(section => section).OfType<ViewCell>().Select(c => c.View)
                : Enumerable.Empty<View>();
            foreach (var child in children.ToList())
                foreach (var v in Views(child)) yield return v;
        }

        private static bool Has(string text, string wanted) => text != null && text.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>Carries out one command on the main thread; returns an error text or null.</summary>
        public string Execute(string command)
        {
            var words = command.Trim().Split(' ', 2);
            string verb = words[0].ToLowerInvariant(), rest = words.Length > 1 ? words[1].Trim() : "";
            var page = CurrentPage;
            switch (verb)
            {
                case "tap": return Tap(page, rest);
                case "type": return Type(page, rest);
                case "pick": return Pick(page, rest);
                case "toggle": return Toggle(page, rest);
                case "answer": return Answer(rest);
                case "refresh": return Refresh(page);
                case "back": return Back(page);
                case "swipe": return Swipe(page, rest);
                case "show": case "": return null;
                default: return "unknown command: " + verb;
            }
        }

        private string Tap(Page page, string what)
        {
            if (what.StartsWith("#"))
            {
                var parts = what.Substring(1).Split(' ', 2);
                if (!int.TryParse(parts[0], out int n) || n < 1 || n > _rows.Count) return "no row " + what;
                var row = _rows[n - 1];
                // A menu entry whose whole text is TEXT goes before one that only contains it.
                var menu = parts.Length > 1 ? row.Cell.ContextActions.OrderByDescending(m => string.Equals(m.Text, parts[1], StringComparison.OrdinalIgnoreCase)).FirstOrDefault(m => Has(m.Text, parts[1])) : null;
                // Activates the context action directly, whereas on a device the menu first has to
                // be opened with a long press on the row.
                if (menu != null) { if (!menu.IsEnabled) return "disabled: " + menu.Text; ((IMenuItemController)menu).Activate(); return null; }
                if (parts.Length > 1)
                    return TapIn((row.Cell as ViewCell)?.View is View v ? Views(v) : Enumerable.Empty<View>(), parts[1]) ? null : "nothing to tap: " + what;
                row.List.NotifyRowTapped(row.Index, row.Cell);
                return null;
            }
            var toolbar = ToolbarItems(page).FirstOrDefault(t => Has(t.Text, what));
            if (toolbar != null)
            {
                ((IMenuItemController)toolbar).Activate();
                return null;
            }
            if (TapIn(Views(page), what)) return null;
            foreach (var tabbed in Descend(Application.Current.MainPage).OfType<TabbedPage>())
            {
                var tab = tabbed.Children.FirstOrDefault(c => Has(c.Title, what));
                if (tab != null) { tabbed.CurrentPage = tab; return null; }
            }
            return "nothing to tap: " + what;
        }

        private bool TapIn(IEnumerable<View> views, string what)
        {
            // A button whose whole text is TEXT goes before one that only contains it.
            views = views.ToList();
            var exact = views.OfType<Button>().FirstOrDefault(b => b.IsEnabled && string.Equals(b.Text, what, StringComparison.OrdinalIgnoreCase));
            if (exact != null) { ((IButtonController)exact).SendClicked(); return true; }
            foreach (var view in views)
            {
                if (view is Button button && Has(button.Text, what))
                {
                    if (!button.IsEnabled) continue;
                    ((IButtonController)button).SendClicked();
                    return true;
                }
                if (view is ImageButton imageButton && (string.Equals(NameOf(imageButton), what, StringComparison.OrdinalIgnoreCase) || string.Equals(CommandName(imageButton), what, StringComparison.OrdinalIgnoreCase)))
                {
                    // An image button has no text: it is tapped by its x:Name or the name of its command.
                    if (!imageButton.IsEnabled) continue;
                    ((IButtonController)imageButton).SendClicked();
                    return true;
                }
                // Only the first tap recognizer of the view fires, after a single tap, even where
                // it asks for more taps, as a double-tap recognizer would on a device.
                var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null && (view is Label label && Has(LabelText(label), what) || Views(view).OfType<Label>().Any(l => Has(LabelText(l), what))))
                {
                    typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(tap, new object[] { view });
                    return true;
                }
            }
            return false;
        }

        /// <summary>The name of the binding context's property that holds the button's command, e.g. ToggleScanSearchCommand.</summary>
        private static string CommandName(ImageButton button) => button.Command == null ? null : button.BindingContext?.GetType().GetProperties()
            .FirstOrDefault(p => typeof(System.Windows.Input.ICommand).IsAssignableFrom(p.PropertyType) && p.GetValue(button.BindingContext) == button.Command)?.Name;

        private T Field<T>(IEnumerable<View> views, string name, Func<T, string> label) where T : View
        {
            var all = views.OfType<T>().ToList();
            return all.FirstOrDefault(v => string.Equals(NameOf(v), name, StringComparison.OrdinalIgnoreCase))
                ?? all.FirstOrDefault(v => Has(label(v), name))
                ?? all.FirstOrDefault(v => Has(LabelBefore(v), name));
        }

        /// <summary>The text of the label that stands last before the view among its parent's children.</summary>
        private static string LabelBefore(View view)
        {
            if (!(view.Parent is Layout layout)) return null;
            var children = layout.Children.ToList();
            return children.Take(children.IndexOf(view)).OfType<Label>().Select(LabelText).LastOrDefault();
        }

        /// <summary>The table cells of the page, or with a SECTION those in the sections whose header holds it.</summary>
        private IEnumerable<Cell> TableCells(Page page, string section) => Views(page).OfType<TableView>().SelectMany(t => t.Root).Where(s => section == null || Has(s.Title, section)).SelectMany(s => s);

        /// <summary>The views of the page, or with a SECTION those in its table sections.</summary>
        private List<View> Views(Page page, string section) => (section == null ? Views(page) : TableCells(page, section).OfType<ViewCell>().SelectMany(c => Views(c.View))).ToList();

        private string Type(Page page, string rest)
        {
            var (section, field, text) = Named(rest);
            var (name, value) = field != null ? (field, text) : Split(text);
            var views = Views(page, section);
            var entryCell = TableCells(page, section).OfType<EntryCell>().FirstOrDefault(c => Has(c.Label, name) || Has(c.Placeholder, name));
            // Sets the whole text at once and then sends Completed, unlike typing on a device,
            // which changes Text one key at a time and raises Completed only when the keyboard's
            // action key is pressed; the SearchBar and Editor below are handled the same way.
            if (entryCell != null) { entryCell.Text = value; entryCell.SendCompleted(); return null; }
            var entry = Field<Entry>(views, name, e => e.Placeholder);
            if (entry != null) { entry.Text = value; entry.SendCompleted(); return null; }
            var search = Field<SearchBar>(views, name, s => s.Placeholder);
            if (search != null) { search.Text = value; search.OnSearchButtonPressed(); return null; }
            var editor = Field<Editor>(views, name, e => e.Placeholder);
            if (editor != null) { editor.Text = value; editor.SendCompleted(); return null; }
            return "no field " + name;
        }

        private string Pick(Page page, string rest)
        {
            var (section, field, text) = Named(rest);
            foreach (var (name, item) in field != null ? new[] { (field, text) } : Splits(text))
            {
                var picker = Field<Picker>(Views(page, section), name, p => p.Title);
                if (picker == null) continue;
                var items = PickerItems(picker).ToList();
                int index = items.FindIndex(i => string.Equals(i, item, StringComparison.OrdinalIgnoreCase));
                if (index < 0) index = items.FindIndex(i => Has(i, item));
                if (index < 0) continue;
                picker.SelectedIndex = index;
                return null;
            }
            return "no picker and item for " + rest;
        }

        private string Toggle(Page page, string rest)
        {
            var (section, field, text) = Named(rest);
            string name = field ?? text;
            var views = Views(page, section);
            var switchCell = TableCells(page, section).OfType<SwitchCell>().FirstOrDefault(c => Has(c.Text, name));
            if (switchCell != null) { switchCell.On = !switchCell.On; return null; }
            var toggle = Field<Switch>(views, name, s => null);
            if (toggle != null) { toggle.IsToggled = !toggle.IsToggled; return null; }
            var check = Field<CheckBox>(views, name, s => null)
                ?? views.OfType<CheckBox>().FirstOrDefault(c => c.Parent is Layout l && l.Children.OfType<Label>().Any(b => Has(LabelText(b), name)));
            if (check != null) { if (!check.IsEnabled) return "disabled: " + name; check.IsChecked = !check.IsChecked; return null; }
            return "no switch " + name;
        }

        private string Answer(string button)
        {
            lock (_alerts)
            {
                var alert = _alerts.FirstOrDefault();
                if (alert == null) return "no alert";
                _alerts.Remove(alert);
                if (alert is AlertArguments a)
                    a.SetResult(!Has(a.Cancel, button) || Has(a.Accept, button));
                else if (alert is ActionSheetArguments s)
                    s.SetResult(s.Buttons.FirstOrDefault(b => Has(b, button)) ?? s.Cancel);
            }
            return null;
        }

        private string Refresh(Page page)
        {
            var list = Views(page).OfType<ListView>().FirstOrDefault(l => l.IsPullToRefreshEnabled);
            if (list != null) { list.SendRefreshing(); return null; }
            var refresh = Views(page).OfType<RefreshView>().FirstOrDefault();
            if (refresh != null) { refresh.IsRefreshing = true; return null; }
            return "nothing to refresh";
        }

        /// <summary>Swipes the page LEFT or RIGHT (e.g. to the next or previous list filter).</summary>
        private string Swipe(Page page, string direction)
        {
            if (!Enum.TryParse(direction, true, out SwipeDirection wanted)) return "no direction " + direction;
            foreach (var view in Views(page))
            {
                var swipe = view.GestureRecognizers.OfType<SwipeGestureRecognizer>().FirstOrDefault(g => g.Direction == wanted);
                if (swipe != null) { swipe.SendSwiped(view, wanted); return null; }
            }
            return "nothing to swipe";
        }

        private string Back(Page page)
        {
            // Asks only the shown page first and then pops by itself; where nothing is left to go
            // back to, this returns an error, unlike Android, where a back press that nothing
            // handles finishes the activity.
            if (page.SendBackButtonPressed()) return null;
            var root = Application.Current.MainPage;
            if (root.Navigation.ModalStack.Count > 0) { root.Navigation.PopModalAsync(); return null; }
            if (page.Navigation.NavigationStack.Count > 1) { page.Navigation.PopAsync(); return null; }
            return "nothing to go back to";
        }

        /// <summary>Takes off the front of "FIELD TEXT" a section header in quotes as the screen shows it ("-- HEADER") and a FIELD in quotes, each if there.</summary>
        private static (string Section, string Field, string Text) Named(string rest)
        {
            var match = System.Text.RegularExpressions.Regex.Match(rest, "^(?:\"-- ([^\"]*)\"\\s*)?(?:\"([^\"]*)\"\\s*)?(.*)$", System.Text.RegularExpressions.RegexOptions.Singleline);
            return (match.Groups[1].Success ? match.Groups[1].Value : null, match.Groups[2].Success ? match.Groups[2].Value : null, match.Groups[3].Value);
        }

        /// <summary>Splits "FIELD TEXT" at the first space.</summary>
        private static (string, string) Split(string rest)
        {
            var parts = rest.Split(' ', 2);
            return (parts[0], parts.Length > 1 ? parts[1] : "");
        }

        /// <summary>Each way to split "FIELD ITEM" where both may hold spaces.</summary>
        private static IEnumerable<(string, string)> Splits(string rest)
        {
            for (int i = rest.IndexOf(' '); i > 0; i = rest.IndexOf(' ', i + 1))
                yield return (rest.Substring(0, i), rest.Substring(i + 1));
        }
    }
}
