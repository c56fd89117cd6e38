// Stands in for the phone's touch screen: reads the screen as text and taps, types and picks as a user would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Forms;

namespace Garsania.Phone
{
    // Used by Program's text screen and by tests in-process. Every method runs its UI work on the
    // phone's UI thread and then waits until that thread is idle, so what it reads is settled.
    public sealed class Screen
    {
        int _errorsShown;

        // dataFolder null: PhoneSettings.DataFolder (GARSANIA_DATA or its default).
        public Screen(string dataFolder = null)
        {
            HeadlessForms.Init(dataFolder);
            _errorsShown = Dispatcher.Errors.Count;
        }

        public PhoneDispatcher Dispatcher => HeadlessForms.Dispatcher;

        // How long the UI thread must stay idle before the screen counts as settled (Task.Delay, network replies).
        public int SettleMilliseconds { get; set; } = 300;

        // The longest a command waits for the screen to settle (a page that animates forever never does).
        public int MaxSettleMilliseconds { get; set; } = 15000;

        // Exceptions the app let escape on the UI thread since the process started.
        public IReadOnlyList<Exception> Errors => Dispatcher.Errors;

        // The text of the open alert, action sheet or prompt (the top one), or null.
        public string OpenDialog => PhoneDialogs.Current?.ToString();

        // Creates the app on the UI thread, starts it and waits for its first page to settle.
        public Application Start(Func<Application> createApplication)
        {
            Application app = HeadlessForms.StartApplication(createApplication);
            Settle();
            return app;
        }

        public void Settle()
        {
            Dispatcher.WaitIdle(SettleMilliseconds, MaxSettleMilliseconds);
        }

        // Runs the action on the UI thread, then settles: for commands that need app-specific controls.
        // A ScreenException comes back to the caller; what the app throws is kept in Errors and shown
        // at the top of the next Render, as a crash report would be.
        public void Do(Action action)
        {
            try
            {
                Dispatcher.Invoke(action);
            }
            catch (ScreenException)
            {
                throw;
            }
            catch (Exception e)
            {
                Dispatcher.Report(e);
            }
            Settle();
        }

        // Runs the function on the UI thread and returns what it returns (no settling).
        public T OnUi<T>(Func<T> function)
        {
            return Dispatcher.Invoke(function);
        }

        // The page's title line as rendered.
        public string Title
        {
            get
            {
                Settle();
                return Dispatcher.Invoke(ScreenReader.Read).Title;
            }
        }

        // The numbered items on the screen now.
        public IReadOnlyList<ScreenItem> Items()
        {
            Settle();
            return Dispatcher.Invoke(ScreenReader.Read).Items;
        }

        // The screen as text: new app errors, the open dialogs, the title, then the numbered items.
        public string Render()
        {
            return Compose(true);
        }

        // Whether the screen (dialogs included) shows the text.
        public bool Find(string text)
        {
            return Compose(false).Contains(text ?? string.Empty);
        }

        // Waits until the screen shows the text (true) or the time is up (false).
        public bool WaitFor(string text, double seconds = 10)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                if (Find(text))
                {
                    return true;
                }
                if (DateTime.UtcNow >= end)
                {
                    return false;
                }
                Thread.Sleep(100);
            }
        }

        string Compose(bool markErrorsShown)
        {
            Settle();
            ScreenReader reader = Dispatcher.Invoke(ScreenReader.Read);
            var text = new StringBuilder();
            IReadOnlyList<Exception> errors = Dispatcher.Errors;
            for (int i = _errorsShown; i < errors.Count; i++)
            {
                text.AppendLine("[error] " + errors[i].GetType().Name + ": " + errors[i].Message);
            }
            if (markErrorsShown)
            {
                _errorsShown = errors.Count;
            }
            foreach (PhoneDialog dialog in PhoneDialogs.All)
            {
                text.AppendLine(dialog.ToString());
            }
            text.AppendLine("== " + (string.IsNullOrWhiteSpace(reader.Title) ? "(no title)" : reader.Title) + " ==");
            foreach (ScreenItem item in reader.Items)
            {
                text.AppendLine(item.ToString());
            }
            return text.ToString();
        }

        // Finds an item by its number, or by its text (a label's, button's, row's…, an entry's placeholder,
        // a picker's title): an exact match first, then one that contains the text.
        public ScreenItem Item(string numberOrText, Func<ScreenItem, bool> filter = null, string what = "item")
        {
            return Resolve(Items(), numberOrText, filter ?? (i => true), what, false);
        }

        static ScreenItem Resolve(IReadOnlyList<ScreenItem> items, string numberOrText, Func<ScreenItem, bool> filter, string what, bool preferTappable)
        {
            string target = (numberOrText ?? string.Empty).Trim();
            if (target.Length == 0)
            {
                throw new ScreenException("say which " + what + ": a number or its text");
            }
            if (int.TryParse(target, NumberStyles.None, CultureInfo.InvariantCulture, out int number))
            {
                ScreenItem numbered = items.FirstOrDefault(i => i.Number == number);
                if (numbered == null)
                {
                    throw new ScreenException("there is no item " + number + " (the screen has " + items.Count + ")");
                }
                if (!filter(numbered))
                {
                    throw new ScreenException("item " + numbered.ToString().Trim() + " is not " + Article(what));
                }
                return numbered;
            }
            var candidates = items.Where(filter).ToList();
            var tries = new List<Func<ScreenItem, bool>>
            {
                i => string.Equals(i.Name.Trim(), target, StringComparison.OrdinalIgnoreCase),
                i => i.Name.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0,
                i => i.Text.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0,
            };
            foreach (Func<ScreenItem, bool> match in tries)
            {
                var found = candidates.Where(match).ToList();
                if (found.Count > 0)
                {
                    return (preferTappable ? found.FirstOrDefault(i => i.CanTap) : null) ?? found[0];
                }
            }
            throw new ScreenException("no " + what + " shows \"" + target + "\"");
        }

        static string Article(string what)
        {
            return ("aeiou".IndexOf(what[0]) >= 0 ? "an " : "a ") + what;
        }

        void RefuseUnderDialog()
        {
            PhoneDialog dialog = PhoneDialogs.Current;
            if (dialog != null)
            {
                throw new ScreenException("a dialog is open, answer it first: " + dialog);
            }
        }

        // Taps a button, toolbar item, tab, row, tappable label or image, check box, switch…
        public void Tap(string numberOrText)
        {
            RefuseUnderDialog();
            ScreenItem item = Resolve(Items(), numberOrText, i => true, "item", true);
            TapItem(item);
        }

        public void TapItem(ScreenItem item)
        {
            if (!item.CanTap)
            {
                throw new ScreenException(item.ToString().Trim() + " does nothing when tapped");
            }
            if (!item.IsEnabled)
            {
                throw new ScreenException(item.ToString().Trim() + " is disabled");
            }
            Do(item.TapAction);
        }

        // Types into an entry, editor or search bar (by number or placeholder): focus, the text, the
        // keyboard's Done (Completed, or the search button), unfocus.
        public void Type(string numberOrPlaceholder, string text)
        {
            RefuseUnderDialog();
            ScreenItem item = Resolve(Items(), numberOrPlaceholder, i => i.Target is InputView || i.Target is EntryCell, "entry", false);
            text = text ?? string.Empty;
            Do(() =>
            {
                if (item.Target is EntryCell cell)
                {
                    cell.Text = text;
                    ((IEntryCellController)cell).SendCompleted();
                    return;
                }
                var input = (InputView)item.Target;
                if (!input.IsEnabled || input.IsReadOnly)
                {
                    throw new ScreenException(item.ToString().Trim() + " takes no typing");
                }
                PhoneFocus.FocusOn(input);
                input.Text = input.MaxLength >= 0 && text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text;
                switch (input)
                {
                    case SearchBar searchBar:
                        ((ISearchBarController)searchBar).OnSearchButtonPressed();
                        break;
                    case Entry entry:
                        ((IEntryController)entry).SendCompleted();
                        break;
                    case Editor editor:
                        ((IEditorController)editor).SendCompleted();
                        break;
                }
                PhoneFocus.Unfocus(input);
            });
        }

        // Chooses an item of a picker (by the item's text, else its 1-based place in the list).
        public void Pick(string numberOrTitle, string choice)
        {
            RefuseUnderDialog();
            ScreenItem item = Resolve(Items(), numberOrTitle, i => i.Target is Picker, "picker", false);
            var picker = (Picker)item.Target;
            Do(() =>
            {
                Refuse(picker, item);
                IList<string> options = picker.Items;
                string wanted = (choice ?? string.Empty).Trim();
                int index = IndexOf(options, o => string.Equals(o?.Trim(), wanted, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    index = IndexOf(options, o => o != null && o.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0);
                }
                if (index < 0 && int.TryParse(wanted, out int place) && place >= 1 && place <= options.Count)
                {
                    index = place - 1;
                }
                if (index < 0)
                {
                    throw new ScreenException("the picker has no item \"" + wanted + "\" (items: " + string.Join(", ", options) + ")");
                }
                PhoneFocus.FocusOn(picker);
                picker.SelectedIndex = index;
                PhoneFocus.Unfocus(picker);
            });
        }

        // Sets a date picker to yyyy-MM-dd, as its calendar dialog does.
        public void Date(string numberOrText, string date)
        {
            RefuseUnderDialog();
            if (!DateTime.TryParseExact((date ?? string.Empty).Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime chosen))
            {
                throw new ScreenException("a date is written yyyy-MM-dd, not \"" + date + "\"");
            }
            ScreenItem item = Resolve(Items(), numberOrText, i => i.Target is DatePicker, "date picker", false);
            var picker = (DatePicker)item.Target;
            Do(() =>
            {
                Refuse(picker, item);
                if (chosen < picker.MinimumDate.Date || chosen > picker.MaximumDate.Date)
                {
                    throw new ScreenException("the date picker allows " + picker.MinimumDate.ToString("yyyy-MM-dd") + " to " + picker.MaximumDate.ToString("yyyy-MM-dd"));
                }
                PhoneFocus.FocusOn(picker);
                picker.Date = chosen;
                PhoneFocus.Unfocus(picker);
            });
        }

        // Sets a time picker to HH:mm, as its clock dialog does.
        public void Time(string numberOrText, string time)
        {
            RefuseUnderDialog();
            if (!DateTime.TryParseExact((time ?? string.Empty).Trim(), "H:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime chosen))
            {
                throw new ScreenException("a time is written HH:mm, not \"" + time + "\"");
            }
            ScreenItem item = Resolve(Items(), numberOrText, i => i.Target is TimePicker, "time picker", false);
            var picker = (TimePicker)item.Target;
            Do(() =>
            {
                Refuse(picker, item);
                PhoneFocus.FocusOn(picker);
                picker.Time = chosen.TimeOfDay;
                PhoneFocus.Unfocus(picker);
            });
        }

        // Toggles a check box, switch or switch cell; checks a radio button.
        public void Check(string numberOrText)
        {
            RefuseUnderDialog();
            ScreenItem item = Resolve(Items(), numberOrText, i => i.Target is CheckBox || i.Target is Switch || i.Target is SwitchCell || i.Target is RadioButton, "check box or switch", false);
            TapItem(item);
        }

        // The phone's back button: closes an open dialog or picker, else the top page handles it
        // (a NavigationPage pops), else the top modal page is popped; with nothing left the app would go to the background.
        public void Back()
        {
            Do(() =>
            {
                if (PhoneDialogs.DismissTop())
                {
                    return;
                }
                VisualElement focused = PhoneFocus.Focused;
                if (focused is Picker || focused is DatePicker || focused is TimePicker)
                {
                    PhoneFocus.Unfocus(focused);
                    return;
                }
                Page root = PageTracker.RootPage;
                if (root == null)
                {
                    return;
                }
                if (root.SendBackButtonPressed())
                {
                    return;
                }
                Application app = Application.Current;
                if (app != null && app.NavigationProxy.ModalStack.Count > 0)
                {
                    app.NavigationProxy.PopModalAsync();
                    return;
                }
                Console.WriteLine("[phone] back on the first page: the app would go to the background");
            });
        }

        // Answers the open alert (by button text), action sheet (by item text) or prompt (the text typed;
        // the prompt's cancel button's text cancels it).
        public void Answer(string text)
        {
            string problem = Dispatcher.Invoke(() => PhoneDialogs.Answer(text));
            if (problem != null)
            {
                throw new ScreenException(problem);
            }
            Settle();
        }

        // Lets the app run for a while (timers, delays, network), then settles.
        public void Wait(double seconds)
        {
            if (seconds > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(seconds));
            }
            Settle();
        }

        static void Refuse(VisualElement element, ScreenItem item)
        {
            if (!element.IsEnabled)
            {
                throw new ScreenException(item.ToString().Trim() + " is disabled");
            }
        }

        static int IndexOf(IList<string> options, Func<string, bool> match)
        {
            for (int i = 0; i < options.Count; i++)
            {
                if (match(options[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
