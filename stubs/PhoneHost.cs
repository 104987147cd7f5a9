// Stand-in for the phone itself: the console phone host. It loads the registry file into the
// registry stand-in, starts the app on the start page of its manifest, then answers typed commands
// (README.md) as a finger would, through the events the app's code handles. A message box, a
// launched task and the clipboard each print one line, e.g. "[message] text".
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using Coding4Fun.Toolkit.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    public static class Phone
    {
        static PhoneApplicationFrame frame;
        static Control focused;

        public static TextWriter Out { get; set; } = Console.Out;

        internal static void Print(string kind, string text) { Out.WriteLine("[" + kind + "] " + text); }

        /// <summary>The app's entry point: args[0] names the registry file; commands come from standard input.</summary>
        public static void Run(Assembly app, string[] args)
        {
            Start(app, args[0]);
            string line;
            while ((line = Console.ReadLine()) != null && Execute(line))
            {
            }
        }

        /// <summary>Loads the registry, creates the app's Application and navigates its frame to the manifest's start page.</summary>
        public static void Start(Assembly app, string registryFile)
        {
            DevProgram.Registry.Load(registryFile);
            focused = null;
            Application application = (Application)Activator.CreateInstance(app.GetTypes().Single(t => t.IsSubclassOf(typeof(Application))));
            XElement manifest;
            using (Stream stream = app.GetManifestResourceStream("Properties/WMAppManifest.xml"))
            {
                manifest = XElement.Load(stream);
            }
            frame = (PhoneApplicationFrame)application.RootVisual;
            frame.Navigate(new Uri("/" + (string)manifest.Descendants("DefaultTask").Single().Attribute("NavigationPage"), UriKind.Relative));
        }

        public static PhoneApplicationPage Page { get { return (PhoneApplicationPage)frame.Content; } }

        /// <summary>Answers one command; false once the app has ended (back on the first page, or a crash).</summary>
        public static bool Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            try
            {
                switch (words[0])
                {
                    case "show": Show(Page, ""); break;
                    case "tap": Tap(rest); break;
                    case "hold": Hold(rest.Split(' ', 3)); break;
                    case "set": Set(rest.Split(' ', 2)); break;
                    case "drag": Drag(rest.Split(' ')); break;
                    case "back": return Back();
                    case "": break;
                    default: Out.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e)
            {
                Print("crash", e.GetType().Name + ": " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>A name anywhere on the page, else a text on the screen or the app bar.</summary>
        static object Find(string what)
        {
            return Page.FindName(what)
                ?? Visible(Page).FirstOrDefault(e => Label(e) == what)
                ?? (object)Page.ApplicationBar?.MenuItems.OfType<ApplicationBarMenuItem>().FirstOrDefault(m => m.Text == what);
        }

        /// <summary>The page's elements, inside a pivot only those of the selected item.</summary>
        static IEnumerable<FrameworkElement> Visible(FrameworkElement element)
        {
            foreach (FrameworkElement child in element.LogicalChildren)
            {
                yield return child;
                if (!(element is Pivot pivot) || pivot.Items.IndexOf(child) == pivot.SelectedIndex)
                {
                    foreach (FrameworkElement inner in Visible(child)) yield return inner;
                }
            }
        }

        static IEnumerable<FrameworkElement> Descendants(FrameworkElement element)
        {
            return new[] { element }.Concat(element.LogicalChildren.SelectMany(Descendants));
        }

        static string Label(object element)
        {
            Type type = element.GetType();
            return (type.GetProperty("Text") ?? type.GetProperty("Header") ?? type.GetProperty("Content"))?.GetValue(element) as string;
        }

        static bool Usable(object target, string what)
        {
            if (target == null) Out.WriteLine("nothing called " + what);
            else if (target is Control { IsEnabled: false }) Out.WriteLine(what + " is disabled");
            else
            {
                if (target is Control control && control != focused)
                {
                    focused = control;
                    control.RaiseGotFocus();
                }
                return true;
            }
            return false;
        }

        static void Tap(string what)
        {
            int row = -1;
            object target = Find(what);
            int space = what.LastIndexOf(' ');
            if (target == null && space > 0 && int.TryParse(what.Substring(space + 1), out row))
            {
                what = what.Substring(0, space);
                target = Find(what);
            }
            if (target is PivotItem header)
            {
                Pivot pivot = (Pivot)header.Parent;
                pivot.SelectedIndex = pivot.Items.IndexOf(header);
            }
            else if (target is ApplicationBarMenuItem item)
            {
                item.RaiseClick();
            }
            else if (Usable(target, what))
            {
                switch (target)
                {
                    case ToggleSwitch toggle: toggle.IsChecked = toggle.IsChecked != true; break;
                    case Button button: button.RaiseClick(); break;
                    case LongListSelector list: if (HasRow(list.ItemsSource, row, what)) list.SelectedItem = list.ItemsSource[row]; break;
                    // One tap picks the row here, while on the phone the first tap opens the
                    // picker and a second tap picks.
                    case ListPicker picker: if (HasRow(picker.Items, row, what)) picker.SelectedIndex = row; break;
                    default: ((UIElement)target).RaiseTap(); break;
                }
            }
        }

        static bool HasRow(IList rows, int row, string what)
        {
            if (row >= 0 && row < (rows?.Count ?? 0)) return true;
            Out.WriteLine(what + " has no row " + row);
            return false;
        }

        /// <summary>hold LIST ROW ITEM: long-presses a row and taps its context menu's item.</summary>
        static void Hold(string[] words)
        {
            object target = Find(words[0]);
            if (!Usable(target, words[0]) || !(target is LongListSelector list) || !HasRow(list.ItemsSource, int.Parse(words[1]), words[0])) return;
            FrameworkElement row = Row(list.ItemTemplate, list.ItemsSource[int.Parse(words[1])]);
            Descendants(row).Select(ContextMenuService.GetContextMenu).First(m => m != null)
                .Items.OfType<MenuItem>().First(m => (string)m.Header == words[2]).RaiseClick();
        }

        /// <summary>set WHAT VALUE: types into a text box ("\n" is a new line), moves a slider, picks a colour #RRGGBB.</summary>
        static void Set(string[] words)
        {
            object target = Find(words[0]);
            string value = words.Length > 1 ? words[1] : "";
            if (!Usable(target, words[0])) return;
            switch (target)
            {
                // The whole text is set in one step, so TextChanged fires once, where typing on
                // the phone raises it after each key.
                case TextBox box: box.Text = value.Replace("\\n", "\n"); break;
                case Slider slider: slider.Value = double.Parse(value, CultureInfo.InvariantCulture); break;
                case ColorPicker picker:
                    byte[] rgb = Convert.FromHexString(value.TrimStart('#'));
                    picker.Color = Color.FromArgb(255, rgb[0], rgb[1], rgb[2]);
                    break;
            }
        }

        /// <summary>drag LIST FROM TO: moves a row of the bound list to position TO.</summary>
        static void Drag(string[] words)
        {
            object target = Find(words[0]);
            int from = int.Parse(words[1]), to = int.Parse(words[2]);
            if (!Usable(target, words[0]) || !(target is ItemsControl { ItemsSource: IList items })
                || !HasRow(items, from, words[0]) || !HasRow(items, to, words[0])) return;
            object item = items[from];
            items.RemoveAt(from);
            items.Insert(to, item);
        }

        static bool Back()
        {
            PhoneApplicationPage page = Page;
            CancelEventArgs e = new CancelEventArgs();
            page.RaiseBackKeyPress(e);
            if (e.Cancel) return true;
            if (!page.NavigationService.CanGoBack) return false;
            focused = null;
            page.NavigationService.GoBack();
            return true;
        }

        static FrameworkElement Row(DataTemplate template, object item)
        {
            FrameworkElement row = (FrameworkElement)template.LoadContent();
            row.DataContext = item;
            return row;
        }

        /// <summary>Prints the screen: each element with its kind and state, a pivot's selected item only, list rows numbered.</summary>
        static void Show(FrameworkElement element, string indent)
        {
            if (element is PhoneApplicationPage page)
            {
                Out.WriteLine("page " + page.GetType().Name);
                if (page.ApplicationBar != null)
                {
                    Out.WriteLine("app bar: " + string.Join(" | ", page.ApplicationBar.MenuItems.OfType<ApplicationBarMenuItem>().Select(m => m.Text)));
                }
            }
            foreach (FrameworkElement child in element.LogicalChildren)
            {
                string line = indent + (child.Name ?? "-") + " " + child.GetType().Name;
                if (child is Pivot pivot)
                {
                    Out.WriteLine(line + ": " + string.Join(" | ", pivot.Items.OfType<PivotItem>().Select((p, i) => i == pivot.SelectedIndex ? "[" + p.Header + "]" : p.Header)));
                    Show((FrameworkElement)pivot.Items[pivot.SelectedIndex], indent + "  ");
                    continue;
                }
                if (child.Name == null && (child is Panel || child is ScrollViewer))
                {
                    Show(child, indent);
                    continue;
                }
                string label = Label(child);
                line += (label == null ? "" : " \"" + label.Replace("\n", "\\n") + "\"") + child switch
                {
                    ToggleSwitch toggle => toggle.IsChecked == true ? " on" : " off",
                    Slider slider => " value " + slider.Value.ToString(CultureInfo.InvariantCulture),
                    ColorPicker picker => " colour " + picker.Color,
                    Border { Background: SolidColorBrush brush } => " background " + brush.Color,
                    ListPicker picker => " selected " + picker.SelectedIndex,
                    _ => ""
                } + (child is Control { IsEnabled: false } ? " disabled" : "");
                Out.WriteLine(line);
                foreach (string row in Rows(child))
                {
                    Out.WriteLine(indent + "  " + row);
                }
                if (!(child is ItemsControl))
                {
                    Show(child, indent + "  ");
                }
            }
        }

        /// <summary>A list's rows, numbered from 0, with their template's texts; "&gt;" marks the row scrolled to.</summary>
        static IEnumerable<string> Rows(FrameworkElement element)
        {
            (IEnumerable items, DataTemplate template, object scrolled) = element switch
            {
                LongListSelector list => (list.ItemsSource, list.ItemTemplate, list.ScrolledTo),
                ItemsControl control => (control.ItemsSource ?? control.Items, control.ItemTemplate, null),
                _ => ((IEnumerable, DataTemplate, object))(null, null, null)
            };
            int index = 0;
            foreach (object item in items ?? new object[0])
            {
                string text = template == null ? Label(item)
                    : string.Join(" | ", Descendants(Row(template, item)).OfType<TextBlock>().Select(t => t.Text));
                yield return (item == scrolled ? "> " : "  ") + index++ + " " + text;
            }
        }
    }
}
