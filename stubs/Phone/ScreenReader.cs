// Stands in for the phone's display: reads the pages on the screen into numbered text lines (runs on the UI thread).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Garsania.Phone
{
    public sealed class ScreenReader
    {
        // The views a CollectionView/CarouselView would have made for its items (a renderer makes them on a phone).
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> ItemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> GroupViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static readonly ConditionalWeakTable<ItemsView, Dictionary<string, View>> ExtraViews = new ConditionalWeakTable<ItemsView, Dictionary<string, View>>();
        static readonly Regex Tags = new Regex("<[^>]+>");

        readonly List<ScreenItem> _items = new List<ScreenItem>();

        public string Title { get; private set; } = string.Empty;

        public IReadOnlyList<ScreenItem> Items => _items;

        // Reads the screen as it is now. Call on the UI thread.
        public static ScreenReader Read()
        {
            var reader = new ScreenReader();
            reader.ReadScreen();
            for (int i = 0; i < reader._items.Count; i++)
            {
                reader._items[i].Number = i + 1;
            }
            return reader;
        }

        void ReadScreen()
        {
            Page root = PageTracker.RootPage;
            if (root == null)
            {
                Title = "(no page)";
                return;
            }
            List<Page> chain = ShownPath(root);
            Page visible = chain[chain.Count - 1];
            NavigationPage navigationPage = chain.OfType<NavigationPage>().LastOrDefault();
            Page barPage = navigationPage?.CurrentPage ?? visible;
            Title = barPage.Title ?? string.Empty;
            if (visible != barPage && !string.IsNullOrEmpty(visible.Title) && visible.Title != Title)
            {
                Title = string.IsNullOrEmpty(Title) ? visible.Title : Title + " / " + visible.Title;
            }
            if (chain.Any(p => p.IsBusy))
            {
                Title += " (busy)";
            }

            // The navigation bar: the title view and the toolbar items.
            if (navigationPage != null && NavigationPage.GetHasNavigationBar(barPage))
            {
                View titleView = NavigationPage.GetTitleView(barPage);
                if (titleView != null)
                {
                    Walk(titleView, 0, null, false);
                }
                int start = chain.IndexOf(navigationPage);
                var seen = new HashSet<ToolbarItem>();
                foreach (Page page in chain.Skip(start))
                {
                    foreach (ToolbarItem toolbarItem in page.ToolbarItems)
                    {
                        if (seen.Add(toolbarItem))
                        {
                            AddToolbarItem(toolbarItem);
                        }
                    }
                }
            }

            // The flyout's menu button and the tabs.
            foreach (Page page in chain)
            {
                if (page is FlyoutPage flyoutPage && !flyoutPage.IsPresented && flyoutPage.Flyout != null)
                {
                    var item = Add("menu", string.IsNullOrEmpty(flyoutPage.Flyout.Title) ? "open the menu" : flyoutPage.Flyout.Title, "menu", flyoutPage, 0);
                    item.TapAction = () => flyoutPage.IsPresented = true;
                }
                if (page is TabbedPage tabbedPage)
                {
                    foreach (Page tab in tabbedPage.Children)
                    {
                        bool current = tab == tabbedPage.CurrentPage;
                        var item = Add("tab", (tab.Title ?? string.Empty) + (current ? " (current)" : string.Empty), tab.Title, tab, 0);
                        Page chosen = tab;
                        item.TapAction = () => tabbedPage.CurrentPage = chosen;
                    }
                }
            }

            Walk(visible, 0, null, false);
        }

        // The pages from the root down to the one whose content is on the screen.
        static List<Page> ShownPath(Page root)
        {
            var chain = new List<Page>();
            Page page = root;
            while (page != null && !chain.Contains(page))
            {
                chain.Add(page);
                if (page is FlyoutPage flyoutPage)
                {
                    page = flyoutPage.IsPresented && flyoutPage.Flyout != null ? flyoutPage.Flyout : flyoutPage.Detail;
                }
                else if (page is IPageContainer<Page> container)
                {
                    page = container.CurrentPage;
                }
                else
                {
                    page = null;
                }
            }
            return chain;
        }

        ScreenItem Add(string kind, string text, string name, object target, int depth)
        {
            var item = new ScreenItem(kind, text, name, target, depth);
            _items.Add(item);
            return item;
        }

        void AddToolbarItem(ToolbarItem toolbarItem)
        {
            string text = !string.IsNullOrEmpty(toolbarItem.Text) ? toolbarItem.Text : ImageName(toolbarItem.IconImageSource) ?? "(icon)";
            var item = Add("toolbar", text + Disabled(toolbarItem.IsEnabled), text, toolbarItem, 0);
            item.IsEnabled = toolbarItem.IsEnabled;
            item.TapAction = () => ((IMenuItemController)toolbarItem).Activate();
        }

        // Reads an element and what it holds. tapOwner: the nearest view above with a tap gesture.
        // inRow: inside a list row, whose labels are already in the row's line.
        void Walk(Element element, int depth, View tapOwner, bool inRow)
        {
            if (element == null)
            {
                return;
            }
            if (element is VisualElement visualElement)
            {
                PhoneFocus.Watch(visualElement);
                if (!visualElement.IsVisible)
                {
                    WalkHidden(element, depth);
                    return;
                }
            }
            View view = element as View;
            View tapHere = view != null && HasTap(view) ? view : tapOwner;

            switch (element)
            {
                case Label label:
                    AddLabel(label, depth, tapHere, inRow);
                    return;
                case Button button:
                    AddButton(button, string.IsNullOrEmpty(button.Text) ? ImageName(button.ImageSource) ?? "(icon)" : Transform(button.Text, button.TextTransform), depth);
                    return;
                case ImageButton imageButton:
                    AddButton(imageButton, ImageName(imageButton.Source) ?? "(icon)", depth);
                    return;
                case SearchBar searchBar:
                    AddInput("search", searchBar, depth);
                    return;
                case Entry entry:
                    AddInput("entry", entry, depth);
                    return;
                case Editor editor:
                    AddInput("editor", editor, depth);
                    return;
                case Picker picker:
                    AddPicker(picker, depth);
                    return;
                case DatePicker datePicker:
                    AddDatePicker(datePicker, depth);
                    return;
                case TimePicker timePicker:
                    AddTimePicker(timePicker, depth);
                    return;
                case CheckBox checkBox:
                {
                    var item = Add("checkbox", (checkBox.IsChecked ? "[x]" : "[ ]") + Disabled(checkBox.IsEnabled), string.Empty, checkBox, depth);
                    item.IsEnabled = checkBox.IsEnabled;
                    item.TapAction = () => checkBox.IsChecked = !checkBox.IsChecked;
                    return;
                }
                case Switch toggle:
                {
                    var item = Add("switch", (toggle.IsToggled ? "on" : "off") + Disabled(toggle.IsEnabled), string.Empty, toggle, depth);
                    item.IsEnabled = toggle.IsEnabled;
                    item.TapAction = () => toggle.IsToggled = !toggle.IsToggled;
                    return;
                }
                case RadioButton radio:
                {
                    string content = radio.ContentAsString() ?? string.Empty;
                    var item = Add("radio", (radio.IsChecked ? "(o) " : "( ) ") + content + Disabled(radio.IsEnabled), content, radio, depth);
                    item.IsEnabled = radio.IsEnabled;
                    item.TapAction = () => radio.IsChecked = true;
                    return;
                }
                case ActivityIndicator activity:
                    if (activity.IsRunning)
                    {
                        Add("activity", "running", string.Empty, activity, depth);
                    }
                    return;
                case ProgressBar progress:
                    Add("progress", Math.Round(progress.Progress * 100) + "%", string.Empty, progress, depth);
                    return;
                case WebView webView:
                    Add("web", webView.Source is UrlWebViewSource url ? url.Url : webView.Source is HtmlWebViewSource html ? Shorten(StripTags(html.Html)) : string.Empty, string.Empty, webView, depth);
                    return;
                case Image image:
                    if (image == tapHere)
                    {
                        AddTap("image", image, ImageName(image.Source) ?? "(image)", depth);
                    }
                    // A picture to drag, or a place to drop one on (drag N M).
                    else if (image.GestureRecognizers.Any(g => g is DragGestureRecognizer || g is DropGestureRecognizer))
                    {
                        string name = ImageName(image.Source) ?? "(image)";
                        Add("image", name + (image.GestureRecognizers.OfType<DragGestureRecognizer>().Any() ? " (drag)" : " (drop)") + Disabled(image.IsEnabled), name, image, depth).IsEnabled = image.IsEnabled;
                    }
                    return;
                case ListView listView:
                    WalkListView(listView, depth);
                    return;
                case CarouselView carouselView:
                    WalkCarousel(carouselView, depth, inRow);
                    return;
                case StructuredItemsView itemsView:
                    WalkCollection(itemsView, depth);
                    return;
                case TableView tableView:
                    WalkTable(tableView, depth);
                    return;
            }

            // A container with its own tap gesture and no text in it (an icon in a frame): a line of its own.
            if (view != null && tapHere == view && !HasText(view))
            {
                AddTap("tap", view, ImageWithin(view) ?? view.AutomationId ?? view.StyleId ?? view.GetType().Name, depth);
            }
            foreach (Element child in Children(element))
            {
                Walk(child, depth, tapHere, inRow);
            }
        }

        // A hidden part of the page: nothing is shown, but pickers the app opened with Focus() are.
        void WalkHidden(Element element, int depth)
        {
            if (element is VisualElement visualElement)
            {
                PhoneFocus.Watch(visualElement);
                if (visualElement.IsFocused)
                {
                    switch (element)
                    {
                        case Picker picker:
                            AddPicker(picker, depth);
                            return;
                        case DatePicker datePicker:
                            AddDatePicker(datePicker, depth);
                            return;
                        case TimePicker timePicker:
                            AddTimePicker(timePicker, depth);
                            return;
                    }
                }
            }
            if (element is ItemsView || element is ListView)
            {
                return;
            }
            foreach (Element child in Children(element))
            {
                WalkHidden(child, depth);
            }
        }

        static IEnumerable<Element> Children(Element element)
        {
            if (element is Page && !(element is ContentPage) && !(element is TemplatedPage))
            {
                return Enumerable.Empty<Element>();
            }
            return ((IElementController)element).LogicalChildren.ToList();
        }

        void AddLabel(Label label, int depth, View tapOwner, bool inRow)
        {
            string text = LabelText(label);
            if (inRow && tapOwner == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(text) && tapOwner == null)
            {
                return;
            }
            var item = Add("label", text + (tapOwner != null ? " (tap)" : string.Empty), text, label, depth);
            if (tapOwner != null)
            {
                View owner = tapOwner;
                item.IsEnabled = owner.IsEnabled;
                item.TapAction = () => SendTap(owner, label);
            }
            if (label.FormattedText != null && !inRow)
            {
                foreach (Span span in label.FormattedText.Spans)
                {
                    if (span.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    {
                        var link = Add("link", span.Text, span.Text, span, depth + 1);
                        Span tapped = span;
                        link.TapAction = () =>
                        {
                            foreach (TapGestureRecognizer recognizer in tapped.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                            {
                                recognizer.SendTapped(label);
                            }
                        };
                    }
                }
            }
        }

        void AddButton(View button, string text, int depth)
        {
            var item = Add("button", text + Disabled(button.IsEnabled), text, button, depth);
            item.IsEnabled = button.IsEnabled;
            var controller = (IButtonController)button;
            item.TapAction = () =>
            {
                controller.SendPressed();
                controller.SendReleased();
                controller.SendClicked();
            };
        }

        void AddTap(string kind, View view, string text, int depth)
        {
            var item = Add(kind, text + " (tap)", text, view, depth);
            item.IsEnabled = view.IsEnabled;
            item.TapAction = () => SendTap(view, view);
        }

        void AddInput(string kind, InputView input, int depth)
        {
            string text = input.Text ?? string.Empty;
            if (input is Entry entry && entry.IsPassword)
            {
                text = new string('*', text.Length);
            }
            string line = "\"" + text + "\"";
            if (!string.IsNullOrEmpty(input.Placeholder))
            {
                line += " placeholder \"" + input.Placeholder + "\"";
            }
            if (input.IsReadOnly)
            {
                line += " (read-only)";
            }
            line += Disabled(input.IsEnabled);
            var item = Add(kind, line, input.Placeholder, input, depth);
            item.IsEnabled = input.IsEnabled;
            item.TapAction = () => PhoneFocus.FocusOn(input);
        }

        void AddPicker(Picker picker, int depth)
        {
            string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)";
            string items = string.Join("|", picker.Items.Take(12));
            if (picker.Items.Count > 12)
            {
                items += "|… " + picker.Items.Count + " items";
            }
            string line = (string.IsNullOrEmpty(picker.Title) ? string.Empty : picker.Title + " = ") + selected + " [" + items + "]" + Open(picker) + Disabled(picker.IsEnabled);
            var item = Add("picker", line, picker.Title, picker, depth);
            item.IsEnabled = picker.IsEnabled;
            item.TapAction = () => PhoneFocus.FocusOn(picker);
        }

        void AddDatePicker(DatePicker datePicker, int depth)
        {
            string shown = datePicker.Date.ToString(string.IsNullOrEmpty(datePicker.Format) ? "d" : datePicker.Format, CultureInfo.CurrentCulture);
            string line = shown + " (" + datePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ")" + Open(datePicker) + Disabled(datePicker.IsEnabled);
            var item = Add("date", line, shown, datePicker, depth);
            item.IsEnabled = datePicker.IsEnabled;
            item.TapAction = () => PhoneFocus.FocusOn(datePicker);
        }

        void AddTimePicker(TimePicker timePicker, int depth)
        {
            string shown = DateTime.Today.Add(timePicker.Time).ToString(string.IsNullOrEmpty(timePicker.Format) ? "t" : timePicker.Format, CultureInfo.CurrentCulture);
            string line = shown + " (" + timePicker.Time.ToString("hh\\:mm", CultureInfo.InvariantCulture) + ")" + Open(timePicker) + Disabled(timePicker.IsEnabled);
            var item = Add("time", line, shown, timePicker, depth);
            item.IsEnabled = timePicker.IsEnabled;
            item.TapAction = () => PhoneFocus.FocusOn(timePicker);
        }

        void WalkListView(ListView listView, int depth)
        {
            if (listView.HeaderElement is View header)
            {
                Walk(header, depth, null, false);
            }
            else if (listView.Header is string headerText && !string.IsNullOrWhiteSpace(headerText))
            {
                Add("label", headerText, headerText, listView, depth);
            }
            var templated = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            if (listView.IsGroupingEnabled)
            {
                for (int g = 0; g < templated.Count; g++)
                {
                    ITemplatedItemsList<Cell> group = templated.GetGroup(g);
                    Cell headerCell = group.HeaderContent;
                    string groupText = headerCell != null ? CellText(headerCell) : null;
                    if (string.IsNullOrWhiteSpace(groupText))
                    {
                        groupText = listView.GetDisplayTextFromGroup(group.BindingContext) ?? group.Name;
                    }
                    if (!string.IsNullOrWhiteSpace(groupText))
                    {
                        Add("group", groupText, groupText, headerCell, depth);
                    }
                    for (int i = 0; i < group.Count; i++)
                    {
                        AddListRow(listView, g, i, group[i], depth);
                    }
                }
            }
            else
            {
                for (int i = 0; i < templated.Count; i++)
                {
                    AddListRow(listView, -1, i, templated[i], depth);
                }
            }
            if (listView.FooterElement is View footer)
            {
                Walk(footer, depth, null, false);
            }
            else if (listView.Footer is string footerText && !string.IsNullOrWhiteSpace(footerText))
            {
                Add("label", footerText, footerText, listView, depth);
            }
        }

        void AddListRow(ListView listView, int groupIndex, int index, Cell cell, int depth)
        {
            if (cell == null || (cell is ViewCell hiddenCell && hiddenCell.View != null && !hiddenCell.View.IsVisible))
            {
                return;
            }
            string text = CellText(cell);
            object rowItem = cell.BindingContext;
            bool selected = rowItem != null && Equals(listView.SelectedItem, rowItem);
            var row = Add("row", text + (selected ? " (selected)" : string.Empty) + Disabled(cell.IsEnabled && listView.IsEnabled), text, cell, depth);
            row.RowItem = rowItem;
            row.IsEnabled = cell.IsEnabled && listView.IsEnabled;
            View rowView = (cell as ViewCell)?.View;
            if (rowView != null && HasTap(rowView))
            {
                row.TapAction = () => SendTap(rowView, rowView);
            }
            else if (groupIndex >= 0)
            {
                row.TapAction = () => listView.NotifyRowTapped(groupIndex, index, cell);
            }
            else
            {
                row.TapAction = () => listView.NotifyRowTapped(index, cell);
            }
            AddCellParts(cell, depth + 1);
        }

        // The parts of a row that take input of their own: buttons, entries, switches, tappable labels, context actions.
        void AddCellParts(Cell cell, int depth)
        {
            switch (cell)
            {
                case ViewCell viewCell when viewCell.View != null:
                    foreach (Element child in Children(viewCell.View))
                    {
                        Walk(child, depth, null, true);
                    }
                    break;
                case SwitchCell switchCell:
                {
                    var item = Add("switch", (switchCell.On ? "on" : "off"), switchCell.Text, switchCell, depth);
                    item.TapAction = () => switchCell.On = !switchCell.On;
                    break;
                }
                case EntryCell entryCell:
                {
                    string line = "\"" + entryCell.Text + "\"" + (string.IsNullOrEmpty(entryCell.Placeholder) ? string.Empty : " placeholder \"" + entryCell.Placeholder + "\"");
                    Add("entry", line, string.IsNullOrEmpty(entryCell.Placeholder) ? entryCell.Label : entryCell.Placeholder, entryCell, depth);
                    break;
                }
            }
            foreach (MenuItem action in cell.ContextActions)
            {
                var item = Add("action", action.Text + Disabled(action.IsEnabled), action.Text, action, depth);
                item.IsEnabled = action.IsEnabled;
                MenuItem chosen = action;
                item.TapAction = () => ((IMenuItemController)chosen).Activate();
            }
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell textCell:
                    return JoinTexts(new[] { textCell.Text, textCell.Detail });
                case SwitchCell switchCell:
                    return switchCell.Text ?? string.Empty;
                case EntryCell entryCell:
                    return JoinTexts(new[] { entryCell.Label, entryCell.Text });
                case ViewCell viewCell:
                    return viewCell.View != null ? JoinTexts(Texts(viewCell.View)) : string.Empty;
                default:
                    return string.Empty;
            }
        }

        void WalkCollection(StructuredItemsView itemsView, int depth)
        {
            WalkExtra(itemsView, "header", itemsView.Header, itemsView.HeaderTemplate, depth);
            var itemViews = ItemViews.GetOrCreateValue(itemsView);
            var groupViews = GroupViews.GetOrCreateValue(itemsView);
            var usedItems = new HashSet<object>();
            var usedGroups = new HashSet<object>();
            bool any = false;
            var groupable = itemsView as GroupableItemsView;
            if (itemsView.ItemsSource != null)
            {
                if (groupable != null && groupable.IsGrouped)
                {
                    foreach (object group in itemsView.ItemsSource)
                    {
                        if (groupable.GroupHeaderTemplate != null && group != null)
                        {
                            View headerView = ViewFor(itemsView, groupViews, group, groupable.GroupHeaderTemplate);
                            usedGroups.Add(group);
                            string groupText = JoinTexts(Texts(headerView));
                            if (headerView.IsVisible && !string.IsNullOrWhiteSpace(groupText))
                            {
                                Add("group", groupText, groupText, headerView, depth);
                            }
                        }
                        if (group is IEnumerable members)
                        {
                            foreach (object member in members)
                            {
                                any = true;
                                AddCollectionRow(itemsView, itemViews, usedItems, member, depth);
                            }
                        }
                    }
                }
                else
                {
                    foreach (object member in itemsView.ItemsSource)
                    {
                        any = true;
                        AddCollectionRow(itemsView, itemViews, usedItems, member, depth);
                    }
                }
            }
            Forget(itemsView, itemViews, usedItems);
            Forget(itemsView, groupViews, usedGroups);
            if (!any)
            {
                WalkExtra(itemsView, "empty", itemsView.EmptyView, itemsView.EmptyViewTemplate, depth);
            }
            WalkExtra(itemsView, "footer", itemsView.Footer, itemsView.FooterTemplate, depth);
        }

        void AddCollectionRow(StructuredItemsView itemsView, Dictionary<object, View> views, HashSet<object> used, object member, int depth)
        {
            View rowView = ViewFor(itemsView, views, member, itemsView.ItemTemplate);
            if (member != null)
            {
                used.Add(member);
            }
            if (!rowView.IsVisible)
            {
                return;
            }
            PhoneFocus.Watch(rowView);
            string text = JoinTexts(Texts(rowView));
            var selectable = itemsView as SelectableItemsView;
            bool selected = selectable != null && member != null && (Equals(selectable.SelectedItem, member) || (selectable.SelectedItems != null && selectable.SelectedItems.Contains(member)));
            var row = Add("row", text + (selected ? " (selected)" : string.Empty) + Disabled(itemsView.IsEnabled), text, rowView, depth);
            row.RowItem = member;
            row.IsEnabled = itemsView.IsEnabled;
            if (HasTap(rowView))
            {
                row.TapAction = () => SendTap(rowView, rowView);
            }
            else if (selectable != null && selectable.SelectionMode == SelectionMode.Single)
            {
                row.TapAction = () => selectable.SelectedItem = member;
            }
            else if (selectable != null && selectable.SelectionMode == SelectionMode.Multiple)
            {
                row.TapAction = () =>
                {
                    var chosen = (selectable.SelectedItems ?? new List<object>()).ToList();
                    if (!chosen.Remove(member))
                    {
                        chosen.Add(member);
                    }
                    selectable.UpdateSelectedItems(chosen);
                };
            }
            foreach (Element child in Children(rowView))
            {
                Walk(child, depth + 1, null, true);
            }
        }

        void WalkCarousel(CarouselView carouselView, int depth, bool inRow)
        {
            var members = carouselView.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var views = ItemViews.GetOrCreateValue(carouselView);
            if (members.Count == 0)
            {
                WalkExtra(carouselView, "empty", carouselView.EmptyView, carouselView.EmptyViewTemplate, depth);
                return;
            }
            int position = Math.Max(0, Math.Min(carouselView.Position, members.Count - 1));
            Add("carousel", (position + 1) + " of " + members.Count, string.Empty, carouselView, depth);
            object member = members[position];
            View pageView = ViewFor(carouselView, views, member, carouselView.ItemTemplate);
            Forget(carouselView, views, new HashSet<object>(members.Where(m => m != null)));
            Walk(pageView, depth, null, inRow);
        }

        void WalkTable(TableView tableView, int depth)
        {
            ITableModel model = ((ITableViewController)tableView).Model;
            for (int section = 0; section < model.GetSectionCount(); section++)
            {
                string title = model.GetSectionTitle(section);
                if (!string.IsNullOrWhiteSpace(title))
                {
                    Add("group", title, title, tableView, depth);
                }
                for (int row = 0; row < model.GetRowCount(section); row++)
                {
                    Cell cell = model.GetCell(section, row);
                    string text = CellText(cell);
                    var item = Add("row", text + Disabled(cell.IsEnabled), text, cell, depth);
                    item.IsEnabled = cell.IsEnabled && tableView.IsEnabled;
                    int s = section;
                    int r = row;
                    item.TapAction = () => model.RowSelected(s, r);
                    AddCellParts(cell, depth + 1);
                }
            }
        }

        // A header, footer or empty view of a CollectionView: a string, a view, or a template for the value.
        void WalkExtra(ItemsView itemsView, string slot, object value, DataTemplate template, int depth)
        {
            if (value == null && template == null)
            {
                return;
            }
            var extras = ExtraViews.GetOrCreateValue(itemsView);
            View view;
            if (template != null)
            {
                if (!extras.TryGetValue(slot, out view) || view.BindingContext != value)
                {
                    view = Create(template, value, itemsView);
                    view.BindingContext = value;
                    extras[slot] = view;
                    itemsView.AddLogicalChild(view);
                }
            }
            else if (value is View given)
            {
                view = given;
                if (view.Parent == null)
                {
                    itemsView.AddLogicalChild(view);
                }
            }
            else
            {
                string text = value.ToString();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    Add("label", text, text, itemsView, depth);
                }
                return;
            }
            Walk(view, depth, null, false);
        }

        /// <summary>
        /// Unlike a phone renderer, which makes item views only for the items in sight and recycles
        /// them as the list scrolls, this keeps one view per item for as long as the item stays in
        /// the source and reuses it on later reads. So a CollectionView gets a view for every item
        /// and every group header. A null item gets a fresh view on each read, since it cannot be a
        /// dictionary key.
        /// </summary>
        static View ViewFor(ItemsView itemsView, Dictionary<object, View> views, object member, DataTemplate template)
        {
            if (member != null && views.TryGetValue(member, out View existing))
            {
                return existing;
            }
            View view = Create(template, member, itemsView);
            view.BindingContext = member;
            itemsView.AddLogicalChild(view);
            view.BindingContext = member;
            if (member != null)
            {
                views[member] = view;
            }
            return view;
        }

        static View Create(DataTemplate template, object member, BindableObject container)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(member, container);
            }
            object content = template?.CreateContent();
            if (content is View view)
            {
                return view;
            }
            if (content is ViewCell cell && cell.View != null)
            {
                return cell.View;
            }
            return new Label { Text = member?.ToString() };
        }

        static void Forget<TKey>(ItemsView itemsView, Dictionary<TKey, View> views, HashSet<TKey> used)
        {
            foreach (TKey key in views.Keys.Where(k => !used.Contains(k)).ToList())
            {
                itemsView.RemoveLogicalChild(views[key]);
                views.Remove(key);
            }
        }

        // The visible texts of labels (and buttons) in a view, in tree order.
        static List<string> Texts(Element element)
        {
            var texts = new List<string>();
            CollectTexts(element, texts);
            return texts;
        }

        static void CollectTexts(Element element, List<string> texts)
        {
            if (element is VisualElement visualElement && !visualElement.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    texts.Add(LabelText(label));
                    return;
                case Button button:
                    texts.Add(Transform(button.Text, button.TextTransform));
                    return;
                case ListView _:
                case ItemsView _:
                    return;
            }
            foreach (Element child in Children(element))
            {
                CollectTexts(child, texts);
            }
        }

        static bool HasText(View view)
        {
            return Texts(view).Any(t => !string.IsNullOrWhiteSpace(t));
        }

        static string JoinTexts(IEnumerable<string> texts)
        {
            return string.Join(" | ", texts.Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim()));
        }

        public static string LabelText(Label label)
        {
            string text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => Transform(s.Text, s.TextTransform))) : label.Text;
            if (label.TextType == TextType.Html)
            {
                text = StripTags(text);
            }
            return Transform(text, label.TextTransform)?.Replace("\r", string.Empty).Replace("\n", " / ") ?? string.Empty;
        }

        static string StripTags(string html)
        {
            return html == null ? null : System.Net.WebUtility.HtmlDecode(Tags.Replace(html, " ")).Trim();
        }

        static string Transform(string text, TextTransform transform)
        {
            if (text == null)
            {
                return null;
            }
            switch (transform)
            {
                case TextTransform.Uppercase:
                    return text.ToUpper(CultureInfo.CurrentCulture);
                case TextTransform.Lowercase:
                    return text.ToLower(CultureInfo.CurrentCulture);
                default:
                    return text;
            }
        }

        static string Shorten(string text)
        {
            return text == null || text.Length <= 80 ? text : text.Substring(0, 80) + "…";
        }

        static string Disabled(bool enabled)
        {
            return enabled ? string.Empty : " (disabled)";
        }

        static string Open(VisualElement picker)
        {
            return picker.IsFocused ? " (open)" : string.Empty;
        }

        static bool HasTap(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        // What a tap on the view does: its single-tap gesture recognizers fire, as the platform's tap detector does.
        internal static void SendTap(View owner, View tapped)
        {
            // A phone passes no taps to a disabled view, so nothing happens there; here the tap is
            // refused with a ScreenException instead.
            if (!owner.IsEnabled)
            {
                throw new ScreenException("it is disabled");
            }
            var recognizers = owner.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            var single = recognizers.Where(r => r.NumberOfTapsRequired <= 1).ToList();
            // When the view has only recognizers that need two or more taps, one tap here fires
            // them anyway, which a phone's tap detector would not do.
            foreach (TapGestureRecognizer recognizer in single.Count > 0 ? single : recognizers)
            {
                recognizer.SendTapped(owner);
            }
        }

        static string ImageWithin(View view)
        {
            if (view is Image image)
            {
                return ImageName(image.Source);
            }
            if (view is ImageButton imageButton)
            {
                return ImageName(imageButton.Source);
            }
            foreach (Element child in Children(view))
            {
                if (child is View childView && childView.IsVisible)
                {
                    string name = ImageWithin(childView);
                    if (name != null)
                    {
                        return name;
                    }
                }
            }
            return null;
        }

        public static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case null:
                    return null;
                case FileImageSource file:
                    return string.IsNullOrEmpty(file.File) ? null : file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case FontImageSource font:
                    return "font glyph " + font.Glyph;
                default:
                    return source.GetType().Name;
            }
        }
    }

    // Stands in for the phone's keyboard focus: one element at a time; pickers that are focused show as open.
    public static class PhoneFocus
    {
        static readonly ConditionalWeakTable<VisualElement, object> Watched = new ConditionalWeakTable<VisualElement, object>();
        static WeakReference<VisualElement> _focused;

        public static VisualElement Focused
        {
            get
            {
                VisualElement element = null;
                _focused?.TryGetTarget(out element);
                return element;
            }
        }

        // Answers the element's Focus()/Unfocus() requests, and a scroll view's ScrollToAsync (finished at once), from now on, as a renderer does.
        internal static void Watch(VisualElement element)
        {
            if (Watched.TryGetValue(element, out _))
            {
                return;
            }
            Watched.Add(element, null);
            if (element is ScrollView scrollView)
            {
                // A scroll request here moves nothing: ScrollX and ScrollY keep their values and
                // ScrollToAsync completes at once. A renderer scrolls the native view and reports
                // the new position before it finishes.
                scrollView.ScrollToRequested += (sender, arguments) => scrollView.SendScrollFinished();
            }
            element.FocusChangeRequested += (sender, arguments) =>
            {
                if (arguments.Focus)
                {
                    FocusOn(element);
                }
                else
                {
                    Unfocus(element);
                }
                // Every request is reported as done, so Focus() returns true here even for a
                // hidden or disabled element that a phone would not focus, and every Unfocus()
                // request succeeds.
                arguments.Result = true;
            };
        }

        // Focuses the element (its Focused event fires) and unfocuses the one focused before.
        public static void FocusOn(VisualElement element)
        {
            Watch(element);
            VisualElement before = Focused;
            if (before == element && element.IsFocused)
            {
                return;
            }
            if (before != null && before != element)
            {
                Unfocus(before);
            }
            _focused = new WeakReference<VisualElement>(element);
            element.SetValue(VisualElement.IsFocusedPropertyKey, true);
        }

        public static void Unfocus(VisualElement element)
        {
            if (Focused == element)
            {
                _focused = null;
            }
            if (element.IsFocused)
            {
                element.SetValue(VisualElement.IsFocusedPropertyKey, false);
            }
        }
    }
}
