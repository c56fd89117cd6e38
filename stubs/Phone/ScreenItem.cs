// One numbered line of the text screen that stands in for the phone's display: a label, entry, button, row, tab…
using System;

namespace Garsania.Phone
{
    public sealed class ScreenItem
    {
        internal ScreenItem(string kind, string text, string name, object target, int depth)
        {
            Kind = kind;
            Text = text ?? string.Empty;
            Name = name ?? string.Empty;
            Target = target;
            Depth = depth;
        }

        // 1..N in visual tree order.
        public int Number { get; internal set; }

        // label, link, entry, editor, search, button, image, tap, picker, date, time, checkbox, switch, radio,
        // row, group, action, toolbar, tab, menu, activity, progress, web, carousel.
        public string Kind { get; }

        // What the line shows after the kind.
        public string Text { get; }

        // What the item is found by when a command names it by text: the text of a label, button, row,
        // toolbar item or tab; the placeholder of an entry; the title of a picker.
        public string Name { get; }

        // The Xamarin.Forms object behind the line: a View, Cell, ToolbarItem, Span or (for a tab) a Page.
        public object Target { get; }

        // 0 on the page; 1 for the buttons, entries and so on inside a list row.
        public int Depth { get; }

        // For a list row: the item of the list's ItemsSource the row shows.
        public object RowItem { get; internal set; }

        public bool IsEnabled { get; internal set; } = true;

        public bool CanTap => TapAction != null;

        // What a tap does, run on the UI thread; null when a tap does nothing.
        internal Action TapAction { get; set; }

        public override string ToString()
        {
            return new string(' ', Depth * 3) + Number + ". " + Kind + ": " + Text;
        }
    }

    // A command that the screen cannot carry out: no such item, a disabled button, no open dialog…
    public sealed class ScreenException : Exception
    {
        public ScreenException(string message)
            : base(message)
        {
        }
    }
}
