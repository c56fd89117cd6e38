// Stands in for the user's fingers: the text commands of the phone stand-in, one a line, and what each does on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xamarin.Forms;

namespace Garsania.Phone
{
    public sealed class ScreenCommand
    {
        // run gets the screen and the rest of the line after the command's name.
        public ScreenCommand(string usage, Action<Screen, string> run, bool showsScreenAfter = true)
        {
            Usage = usage;
            Run = run;
            ShowsScreenAfter = showsScreenAfter;
        }

        public string Usage { get; }

        public Action<Screen, string> Run { get; }

        public bool ShowsScreenAfter { get; }
    }

    public static class ScreenCommands
    {
        // The command table. Commands for app-specific controls (sign N, drag N M, swipe N left|right,
        // network on|off) are added by the parts that bring those controls, e.g.
        //     ScreenCommands.Table["sign"] = new ScreenCommand("sign N", (screen, rest) => screen.Do(...));
        // using Screen.Item to find the control and Screen.Do to act on it on the UI thread.
        public static readonly Dictionary<string, ScreenCommand> Table = new Dictionary<string, ScreenCommand>(StringComparer.OrdinalIgnoreCase)
        {
            ["tap"] = new ScreenCommand("tap N|text", (screen, rest) => screen.Tap(rest)),
            ["type"] = new ScreenCommand("type N|placeholder text…", (screen, rest) =>
            {
                (string target, string text) = SplitTarget(screen, rest, i => i.Target is InputView || i.Target is EntryCell);
                screen.Type(target, text);
            }),
            ["pick"] = new ScreenCommand("pick N|title item", (screen, rest) =>
            {
                (string target, string choice) = SplitTarget(screen, rest, i => i.Target is Picker);
                screen.Pick(target, choice);
            }),
            ["date"] = new ScreenCommand("date N yyyy-MM-dd", (screen, rest) =>
            {
                (string target, string date) = SplitLast(rest);
                screen.Date(target, date);
            }),
            ["time"] = new ScreenCommand("time N HH:mm", (screen, rest) =>
            {
                (string target, string time) = SplitLast(rest);
                screen.Time(target, time);
            }),
            ["check"] = new ScreenCommand("check N|text", (screen, rest) => screen.Check(rest)),
            ["back"] = new ScreenCommand("back", (screen, rest) => screen.Back()),
            ["answer"] = new ScreenCommand("answer text", (screen, rest) => screen.Answer(rest)),
            ["wait"] = new ScreenCommand("wait S", (screen, rest) =>
            {
                if (!double.TryParse(rest.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
                {
                    throw new ScreenException("wait takes seconds, e.g. wait 2");
                }
                screen.Wait(seconds);
            }),
            ["show"] = new ScreenCommand("show", (screen, rest) => { }),
            // Draws one zigzag stroke on the signature pad whose line is N (or shows the text).
            ["sign"] = new ScreenCommand("sign N", (screen, rest) =>
            {
                ScreenItem item = screen.Item(rest, i => SignaturePadOf(i.Target) != null, "signature pad");
                SignaturePad.Forms.SignaturePadView pad = SignaturePadOf(item.Target);
                screen.Do(() => pad.AddStroke(new[] { new Point(10, 40), new Point(40, 10), new Point(70, 40), new Point(100, 10), new Point(130, 40) }));
            }),
            // The phone's home button: the app goes to the background (Application.OnSleep).
            ["background"] = new ScreenCommand("background", (screen, rest) => screen.Do(() => Application.Current.SendSleep())),
            // Swipes the carousel of line N to its next (left) or previous (right) item, as its renderer would.
            ["swipe"] = new ScreenCommand("swipe N left|right", (screen, rest) =>
            {
                (string target, string way) = SplitLast(rest);
                var carousel = (CarouselView)screen.Item(target, i => i.Target is CarouselView, "carousel").Target;
                screen.Do(() =>
                {
                    var members = carousel.ItemsSource.Cast<object>().ToList();
                    int position = Math.Max(0, Math.Min(members.Count - 1, carousel.Position + (way.Equals("left", StringComparison.OrdinalIgnoreCase) ? 1 : -1)));
                    carousel.Position = position;
                    carousel.CurrentItem = members[position];
                });
            }),
            // Drags the picture of line N onto line M and lets go, as Xamarin.Forms' platform drag and drop does:
            // DragStarting on N's DragGestureRecognizer, DragOver on M's DropGestureRecognizer, then Drop if
            // the drop was accepted (else DragLeave), and DropCompleted on N's.
            ["drag"] = new ScreenCommand("drag N M", (screen, rest) =>
            {
                (string from, string to) = SplitLast(rest);
                var source = (View)screen.Item(from, i => i.Target is View v && v.GestureRecognizers.OfType<DragGestureRecognizer>().Any(g => g.CanDrag), "picture to drag").Target;
                ScreenItem target = screen.Item(to, i => i.Target is View v && v.GestureRecognizers.OfType<DropGestureRecognizer>().Any(g => g.AllowDrop), "place to drop on");
                if (!target.IsEnabled)
                {
                    throw new ScreenException(target.ToString().Trim() + " is disabled");
                }
                screen.Do(async () =>
                {
                    DragGestureRecognizer drag = source.GestureRecognizers.OfType<DragGestureRecognizer>().First(g => g.CanDrag);
                    DragStartingEventArgs started = drag.SendDragStarting(source);
                    if (started.Cancel)
                    {
                        return;
                    }
                    foreach (DropGestureRecognizer drop in ((View)target.Target).GestureRecognizers.OfType<DropGestureRecognizer>().Where(g => g.AllowDrop))
                    {
                        var over = new DragEventArgs(started.Data);
                        drop.SendDragOver(over);
                        if (over.AcceptedOperation == DataPackageOperation.None)
                        {
                            drop.SendDragLeave(new DragEventArgs(started.Data));
                        }
                        else
                        {
                            await drop.SendDrop(new DropEventArgs(started.Data.View));
                        }
                    }
                    drag.SendDropCompleted(new DropCompletedEventArgs());
                });
            }),
            // What Xamarin.Essentials' Connectivity reports from now on: Internet (on) or None (off).
            ["network"] = new ScreenCommand("network on|off", (screen, rest) =>
            {
                switch (rest.Trim().ToLowerInvariant())
                {
                    case "on":
                        Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
                        break;
                    case "off":
                        Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                        break;
                    default:
                        throw new ScreenException("network takes on or off, e.g. network off");
                }
            }),
        };

        // Runs one line. Writes the screen after a command that may change it, or what went wrong.
        // Returns false on quit.
        public static bool Execute(Screen screen, string line, TextWriter output)
        {
            line = (line ?? string.Empty).Trim();
            if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
            {
                return true;
            }
            int space = line.IndexOf(' ');
            string name = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            if (name.Equals("quit", StringComparison.OrdinalIgnoreCase) || name.Equals("exit", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (!Table.TryGetValue(name, out ScreenCommand command))
            {
                output.WriteLine("! unknown command \"" + name + "\". Commands: " + string.Join(", ", Table.Values.Select(c => c.Usage)) + ", quit");
                return true;
            }
            try
            {
                command.Run(screen, rest);
            }
            catch (ScreenException e)
            {
                output.WriteLine("! " + e.Message);
                return true;
            }
            catch (Exception e)
            {
                output.WriteLine("! the command failed: " + e);
                return true;
            }
            if (command.ShowsScreenAfter)
            {
                output.Write(screen.Render());
            }
            return true;
        }

        // "3 some text" → ("3", "some text"); "\"Full name\" Ann" → ("Full name", "Ann");
        // "Full name Ann" → the longest leading words that name a matching item, then the rest.
        public static (string Target, string Remainder) SplitTarget(Screen screen, string arguments, Func<ScreenItem, bool> filter)
        {
            arguments = (arguments ?? string.Empty).Trim();
            if (arguments.StartsWith("\"", StringComparison.Ordinal))
            {
                int close = arguments.IndexOf('"', 1);
                if (close > 0)
                {
                    return (arguments.Substring(1, close - 1), arguments.Substring(close + 1).Trim());
                }
            }
            string[] words = arguments.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return (string.Empty, string.Empty);
            }
            if (int.TryParse(words[0], NumberStyles.None, CultureInfo.InvariantCulture, out _))
            {
                return (words[0], string.Join(" ", words.Skip(1)));
            }
            List<string> names = screen.Items().Where(filter).Select(i => i.Name.Trim()).Where(n => n.Length > 0).ToList();
            for (int exact = 1; exact >= 0; exact--)
            {
                for (int count = words.Length; count >= 1; count--)
                {
                    string prefix = string.Join(" ", words.Take(count));
                    bool found = exact == 1
                        ? names.Any(n => string.Equals(n, prefix, StringComparison.OrdinalIgnoreCase))
                        : names.Any(n => n.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) >= 0);
                    if (found)
                    {
                        return (prefix, string.Join(" ", words.Skip(count)));
                    }
                }
            }
            return (words[0], string.Join(" ", words.Skip(1)));
        }

        // The signature pad a screen line belongs to (its "[signature pad: …]" or "Clear" label), or null.
        static SignaturePad.Forms.SignaturePadView SignaturePadOf(object target)
        {
            for (Element element = target as Element; element != null; element = element.Parent)
            {
                if (element is SignaturePad.Forms.SignaturePadView pad)
                {
                    return pad;
                }
            }
            return null;
        }

        // "3 2024-05-01" → ("3", "2024-05-01"); the last word is the value, the words before it the target.
        static (string Target, string Value) SplitLast(string arguments)
        {
            arguments = (arguments ?? string.Empty).Trim();
            int space = arguments.LastIndexOf(' ');
            if (space < 0)
            {
                throw new ScreenException("say which picker and the value, e.g. 3 2024-05-01");
            }
            return (arguments.Substring(0, space).Trim().Trim('"'), arguments.Substring(space + 1));
        }
    }
}
