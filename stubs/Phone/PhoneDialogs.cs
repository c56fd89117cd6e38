// Stands in for the phone's alert, action sheet and prompt dialogs: each stays open until it is answered.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Garsania.Phone
{
    // One open dialog. Answer it by the text of a button, an item, or (for a prompt) the text typed.
    public sealed class PhoneDialog
    {
        readonly AlertArguments _alert;
        readonly ActionSheetArguments _sheet;
        readonly PromptArguments _prompt;

        internal PhoneDialog(AlertArguments alert)
        {
            _alert = alert;
            Kind = "alert";
            Title = alert.Title;
            Message = alert.Message;
            Buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToList();
        }

        internal PhoneDialog(ActionSheetArguments sheet)
        {
            _sheet = sheet;
            Kind = "sheet";
            Title = sheet.Title;
            var buttons = new List<string>();
            if (sheet.Destruction != null)
            {
                buttons.Add(sheet.Destruction);
            }
            buttons.AddRange((sheet.Buttons ?? Enumerable.Empty<string>()).Where(b => b != null));
            if (sheet.Cancel != null)
            {
                buttons.Add(sheet.Cancel);
            }
            Buttons = buttons;
        }

        internal PhoneDialog(PromptArguments prompt)
        {
            _prompt = prompt;
            Kind = "prompt";
            Title = prompt.Title;
            Message = prompt.Message;
            Buttons = new[] { prompt.Accept, prompt.Cancel }.Where(b => b != null).ToList();
        }

        // "alert", "sheet" or "prompt".
        public string Kind { get; }

        public string Title { get; }

        public string Message { get; }

        // The buttons (alert, prompt) or the items and buttons (sheet), in the order shown.
        public IReadOnlyList<string> Buttons { get; }

        public override string ToString()
        {
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(Title))
            {
                parts.Add(Title);
            }
            if (!string.IsNullOrEmpty(Message))
            {
                parts.Add(Message);
            }
            if (_prompt != null)
            {
                string field = "entry";
                if (!string.IsNullOrEmpty(_prompt.InitialValue))
                {
                    field += " \"" + _prompt.InitialValue + "\"";
                }
                if (!string.IsNullOrEmpty(_prompt.Placeholder))
                {
                    field += " placeholder \"" + _prompt.Placeholder + "\"";
                }
                parts.Add(field);
            }
            if (_sheet != null)
            {
                parts.Add(string.Join(" | ", Buttons));
            }
            else
            {
                parts.Add(string.Join(" ", Buttons.Select(b => "[" + b + "]")));
            }
            return "[" + Kind + "] " + string.Join(" / ", parts);
        }

        // Returns null when answered, else why not. Runs on the UI thread.
        internal string Answer(string text)
        {
            text = text ?? string.Empty;
            if (_alert != null)
            {
                if (_alert.Accept != null && Same(text, _alert.Accept))
                {
                    _alert.SetResult(true);
                    return null;
                }
                if (_alert.Cancel != null && Same(text, _alert.Cancel))
                {
                    _alert.SetResult(false);
                    return null;
                }
                return "the alert has no button \"" + text + "\" (buttons: " + string.Join(", ", Buttons) + ")";
            }
            if (_sheet != null)
            {
                string chosen = Buttons.FirstOrDefault(b => Same(text, b)) ?? Buttons.FirstOrDefault(b => b.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
                if (chosen == null)
                {
                    return "the action sheet has no item \"" + text + "\" (items: " + string.Join(", ", Buttons) + ")";
                }
                _sheet.SetResult(chosen);
                return null;
            }
            // A prompt: its Cancel button's text cancels, anything else is typed and accepted.
            if (_prompt.Cancel != null && Same(text, _prompt.Cancel))
            {
                _prompt.SetResult(null);
                return null;
            }
            if (_prompt.MaxLength >= 0 && text.Length > _prompt.MaxLength)
            {
                text = text.Substring(0, _prompt.MaxLength);
            }
            _prompt.SetResult(text);
            return null;
        }

        // The phone's back button dismisses a dialog as its cancel button does.
        internal void Dismiss()
        {
            if (_alert != null)
            {
                _alert.SetResult(false);
            }
            else if (_sheet != null)
            {
                _sheet.SetResult(_sheet.Cancel);
            }
            else
            {
                _prompt.SetResult(null);
            }
        }

        static bool Same(string a, string b)
        {
            return string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }

    // The dialogs the pages opened through MessagingCenter (Page.AlertSignalName and the others), oldest first.
    public static class PhoneDialogs
    {
        static readonly object Gate = new object();
        static readonly object Subscriber = new object();
        static readonly List<PhoneDialog> Open = new List<PhoneDialog>();

        // The dialog on top (the last opened), or null.
        public static PhoneDialog Current
        {
            get
            {
                lock (Gate)
                {
                    return Open.LastOrDefault();
                }
            }
        }

        public static IReadOnlyList<PhoneDialog> All
        {
            get
            {
                lock (Gate)
                {
                    return Open.ToList();
                }
            }
        }

        internal static void Subscribe()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, arguments) => Add(new PhoneDialog(arguments)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, arguments) => Add(new PhoneDialog(arguments)));
            MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName, (page, arguments) => Add(new PhoneDialog(arguments)));
        }

        static void Add(PhoneDialog dialog)
        {
            lock (Gate)
            {
                Open.Add(dialog);
            }
        }

        // Answers the top dialog; returns null when answered, else why not. Runs on the UI thread.
        internal static string Answer(string text)
        {
            PhoneDialog dialog = Current;
            if (dialog == null)
            {
                return "no dialog is open";
            }
            string problem = dialog.Answer(text);
            if (problem == null)
            {
                Remove(dialog);
            }
            return problem;
        }

        internal static bool DismissTop()
        {
            PhoneDialog dialog = Current;
            if (dialog == null)
            {
                return false;
            }
            Remove(dialog);
            dialog.Dismiss();
            return true;
        }

        // A new app starts with no dialog open.
        internal static void Clear()
        {
            lock (Gate)
            {
                Open.Clear();
            }
        }

        static void Remove(PhoneDialog dialog)
        {
            lock (Gate)
            {
                Open.Remove(dialog);
            }
        }
    }
}
