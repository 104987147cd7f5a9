// Stand-in for the phone's own controls and services (Microsoft.Phone.Controls with the phone
// toolkit's ListPicker, ToggleSwitch, ContextMenu and MenuItem, Microsoft.Phone.Shell and
// Microsoft.Phone.Tasks): only the types and members that the app's code and XAML use. A launched
// task prints one line, as the phone host shows it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        public ApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; internal set; }
        public event EventHandler<CancelEventArgs> BackKeyPress;

        internal void RaiseBackKeyPress(CancelEventArgs e) { BackKeyPress?.Invoke(this, e); }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        readonly NavigationService service;

        public PhoneApplicationFrame() { service = new NavigationService(this); }

        public bool Navigate(Uri source) { return service.Navigate(source); }
    }

    public class Pivot : ItemsControl
    {
        public int SelectedIndex { get; set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class LongListSelector : Control
    {
        object selectedItem;

        public IList ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public event SelectionChangedEventHandler SelectionChanged;

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (Equals(value, selectedItem)) return;
                selectedItem = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        /// <summary>The item last scrolled to, which the phone host marks.</summary>
        internal object ScrolledTo { get; private set; }

        public void ScrollTo(object item) { ScrolledTo = item; }
    }

    public class ListPicker : ItemsControl
    {
        public static readonly DependencyProperty ItemCountThresholdProperty = new DependencyProperty();

        /// <summary>
        /// Any index is stored here and no selection event is raised, unlike the toolkit's
        /// ListPicker, which throws for an index outside its items.
        /// </summary>
        public int SelectedIndex { get; set; }
    }

    public class ListPickerItem : ContentControl
    {
    }

    public class ToggleSwitch : ContentControl
    {
        bool? isChecked = false;

        public object Header { get; set; }
        public event EventHandler<RoutedEventArgs> Checked;
        public event EventHandler<RoutedEventArgs> Unchecked;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                // A null value raises Unchecked here, while the toolkit's ToggleSwitch raises
                // Indeterminate for null.
                if (value == isChecked) return;
                isChecked = value;
                (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
            }
        }
    }

    public class ContextMenu : ItemsControl
    {
    }

    public class MenuItem : Control
    {
        public object Header { get; set; }
        public event RoutedEventHandler Click;

        internal void RaiseClick() { Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public static class ContextMenuService
    {
        static readonly DependencyProperty ContextMenuProperty = new DependencyProperty();

        public static ContextMenu GetContextMenu(DependencyObject element) { return (ContextMenu)element.GetValue(ContextMenuProperty); }

        public static void SetContextMenu(DependencyObject element, ContextMenu value) { element.SetValue(ContextMenuProperty, value); }
    }
}

namespace Microsoft.Phone.Shell
{
    [ContentProperty("MenuItems")]
    public class ApplicationBar
    {
        public List<object> MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;

        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }
}

namespace Microsoft.Phone.Tasks
{
    public sealed class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show() { PhoneHost.Phone.Print("browser", Uri.ToString()); }
    }

    public sealed class MarketplaceSearchTask
    {
        public string SearchTerms { get; set; }

        public void Show() { PhoneHost.Phone.Print("marketplace search", SearchTerms); }
    }

    public sealed class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        public void Show() { PhoneHost.Phone.Print("marketplace detail", ContentIdentifier); }
    }
}
