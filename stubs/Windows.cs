// Stand-in for the phone's Silverlight framework core (System.Windows, System.Windows.Media,
// System.Windows.Input, System.Windows.Navigation): only the types and members that the app's code
// and XAML use. It holds state and raises events as the phone does, and draws nothing.
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Phone.Controls;

namespace System.Windows.Markup
{
    /// <summary>Names the property that a XAML element's children are put in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public sealed class DependencyProperty
    {
        internal DependencyProperty() { }
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public void SetValue(DependencyProperty dp, object value) { values[dp] = value; }

        /// <summary>
        /// An unset property gives null here, where Silverlight gives the property's default value.
        /// </summary>
        internal object GetValue(DependencyProperty dp) { return values.TryGetValue(dp, out object v) ? v : null; }
    }

    public class UIElement : DependencyObject
    {
        public event EventHandler<Input.GestureEventArgs> Tap;
        public event RoutedEventHandler GotFocus;

        /// <summary>
        /// Empty here; in Silverlight this runs a layout pass.
        /// </summary>
        public void UpdateLayout() { }

        internal void RaiseTap() { Tap?.Invoke(this, new Input.GestureEventArgs()); }
        internal void RaiseGotFocus() { GotFocus?.Invoke(this, new RoutedEventArgs()); }
    }

    public class FrameworkElement : UIElement
    {
        object dataContext;
        bool hasDataContext;
        internal readonly List<FrameworkElement> LogicalChildren = new List<FrameworkElement>();
        readonly List<(PropertyInfo Property, string Path)> bindings = new List<(PropertyInfo, string)>();

        public string Name { get; set; }
        public FrameworkElement Parent { get; private set; }
        public event RoutedEventHandler Loaded;

        /// <summary>Inherited from the parent unless set here; setting it updates the bindings below.</summary>
        public object DataContext
        {
            get { return hasDataContext ? dataContext : Parent?.DataContext; }
            set { dataContext = value; hasDataContext = true; UpdateBindings(); }
        }

        public object FindName(string name)
        {
            foreach (FrameworkElement child in LogicalChildren)
            {
                object found = child.Name == name ? child : child.FindName(name);
                if (found != null) return found;
            }
            return null;
        }

        internal void Adopt(FrameworkElement child)
        {
            child.Parent = this;
            LogicalChildren.Add(child);
            child.UpdateBindings();
        }

        internal void Bind(PropertyInfo property, string path)
        {
            bindings.Add((property, path));
            UpdateBindings();
        }

        void UpdateBindings()
        {
            object source = DataContext;
            foreach ((PropertyInfo property, string path) in bindings)
            {
                property.SetValue(this, path == "" ? source : source?.GetType().GetProperty(path)?.GetValue(source));
            }
            foreach (FrameworkElement child in LogicalChildren)
            {
                child.UpdateBindings();
            }
        }

        internal void RaiseLoaded() { Loaded?.Invoke(this, new RoutedEventArgs()); }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class Application
    {
        public Application() { Current = this; }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public UIElement RootVisual { get; set; }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    /// <summary>Kept as XAML and made anew for each item of a list.</summary>
    public class DataTemplate
    {
        internal Xml.Linq.XElement Xaml;
        internal object Component;

        public DependencyObject LoadContent() { return (DependencyObject)XamlLoader.Build(Xaml, Component); }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Prints instead of showing a dialog and returns nothing, where Silverlight's
        /// MessageBox.Show blocks until closed and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText) { PhoneHost.Phone.Print("message", messageBoxText); }
    }

    public static class Clipboard
    {
        public static void SetText(string text) { PhoneHost.Phone.Print("clipboard", text); }
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }

        public override string ToString() { return $"#{A:X2}{R:X2}{G:X2}{B:X2}"; }
    }

    public static class Colors
    {
        public static Color Green { get { return Color.FromArgb(255, 0, 128, 0); } }
        public static Color Orange { get { return Color.FromArgb(255, 255, 165, 0); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
    }

    public class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Navigation
{
    /// <summary>The frame's page stack: a page is made from the x:Class of its XAML.</summary>
    public sealed class NavigationService
    {
        readonly PhoneApplicationFrame frame;
        readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();

        internal NavigationService(PhoneApplicationFrame frame) { this.frame = frame; }

        public bool CanGoBack { get { return backStack.Count > 0; } }

        /// <summary>
        /// Builds and shows the page before returning, where Silverlight navigates asynchronously
        /// and raises Loaded later.
        /// </summary>
        public bool Navigate(Uri source)
        {
            PhoneApplicationPage page = (PhoneApplicationPage)XamlLoader.CreatePage(source);
            page.NavigationService = this;
            if (frame.Content is PhoneApplicationPage current)
            {
                backStack.Push(current);
            }
            Show(page);
            return true;
        }

        public void GoBack() { Show(backStack.Pop()); }

        void Show(PhoneApplicationPage page)
        {
            frame.Content = page;
            page.RaiseLoaded();
        }
    }
}
