// Stand-in for Syncfusion's SfComboBox: DataSource shown through a Xamarin.Forms Picker (DisplayMemberPath names the text); picking sets SelectedIndex/SelectedItem and raises SelectionChanged. In a multi-select mode SelectedItem is the list of picked items and each pick adds or removes one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public enum MultiSelectMode
    {
        None,
        Delimiter,
        Token
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object value)
        {
            Value = value;
        }

        // The selected item, or the list of selected items in a multi-select mode.
        public object Value { get; }
    }

    /// <summary>
    /// The box here is a Xamarin.Forms Picker, so the user can only pick from the list; the real
    /// SfComboBox can also take typed text when it is set to be editable.
    /// </summary>
    public class SfComboBox : ContentView
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox), null,
                propertyChanged: (bindable, oldValue, newValue) => ((SfComboBox)bindable).OnDataSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));

        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(SfComboBox), null,
                propertyChanged: (bindable, oldValue, newValue) => ((SfComboBox)bindable).RebuildItems());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((SfComboBox)bindable).OnSelectedItemChanged());

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfComboBox), -1, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((SfComboBox)bindable).OnSelectedIndexChanged());

        public static readonly BindableProperty WatermarkProperty =
            BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfComboBox), null,
                propertyChanged: (bindable, oldValue, newValue) => ((SfComboBox)bindable).ShowSelection());

        readonly Picker picker = new Picker();
        List<object> items = new List<object>();
        bool updating;

        public SfComboBox()
        {
            picker.SelectedIndexChanged += PickerSelectedIndexChanged;
            Content = picker;
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        // The property of each item whose value is shown; the item itself when not set.
        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public MultiSelectMode MultiSelectMode { get; set; }

        // The text the box shows: the selected item's, or the picked items' joined by commas.
        public string Text
        {
            // Read-only here and always worked out from the selection; the real control's Text is
            // a property that can be set.
            get
            {
                if (MultiSelectMode != MultiSelectMode.None)
                {
                    // Delimiter and Token modes both give the same comma-joined text here; the
                    // real Token mode shows each selected item as a separate token in the box.
                    return string.Join(", ", SelectedList().Select(DisplayText));
                }
                return SelectedItem == null ? string.Empty : DisplayText(SelectedItem);
            }
        }

        string DisplayText(object item)
        {
            if (item == null)
            {
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(DisplayMemberPath))
            {
                var property = item.GetType().GetProperty(DisplayMemberPath);
                if (property != null)
                {
                    return Convert.ToString(property.GetValue(item));
                }
            }
            return item.ToString();
        }

        List<object> SelectedList()
        {
            return SelectedItem is IEnumerable list && !(SelectedItem is string) ? list.Cast<object>().ToList() : new List<object>();
        }

        void OnDataSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= DataSourceCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += DataSourceCollectionChanged;
            }
            RebuildItems();
        }

        void DataSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RebuildItems();
        }

        // The picker lists the items' texts.
        void RebuildItems()
        {
            updating = true;
            items = (DataSource ?? new object[0]).Cast<object>().ToList();
            picker.ItemsSource = items.Select(DisplayText).ToList();
            updating = false;
            ShowSelection();
        }

        // The picker shows the selected item; in a multi-select mode its title shows the selection.
        void ShowSelection()
        {
            updating = true;
            if (MultiSelectMode != MultiSelectMode.None)
            {
                picker.SelectedIndex = -1;
                // Here the watermark stays in the title ahead of the picked texts, as in
                // "Watermark: a, b"; the real control shows its watermark only while the box is
                // empty.
                picker.Title = SelectedList().Count == 0 ? Watermark : string.IsNullOrEmpty(Watermark) ? Text : Watermark + ": " + Text;
            }
            else
            {
                picker.Title = Watermark;
                picker.SelectedIndex = SelectedItem == null ? -1 : items.IndexOf(SelectedItem);
                SelectedIndex = picker.SelectedIndex;
            }
            updating = false;
        }

        void OnSelectedItemChanged()
        {
            if (updating)
            {
                return;
            }
            ShowSelection();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(SelectedItem));
        }

        void OnSelectedIndexChanged()
        {
            if (updating)
            {
                return;
            }
            SelectedItem = SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex] : null;
        }

        void PickerSelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating || picker.SelectedIndex < 0 || picker.SelectedIndex >= items.Count)
            {
                return;
            }
            var picked = items[picker.SelectedIndex];
            if (MultiSelectMode == MultiSelectMode.None)
            {
                SelectedIndex = picker.SelectedIndex;
                return;
            }
            // A pick adds the item to the selection, or takes it out when it is there.
            var selection = SelectedList();
            if (!selection.Remove(picked))
            {
                selection.Add(picked);
            }
            updating = true;
            SelectedIndex = items.IndexOf(picked);
            updating = false;
            SelectedItem = new System.Collections.ObjectModel.ObservableCollection<object>(selection);
        }
    }
}
