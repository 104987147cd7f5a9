// Stand-in for the phone's Silverlight controls (System.Windows.Controls): only the types and
// members that the app's code and XAML use. A change event is raised, synchronously, only when the
// value really changes, whether code or a touch changed it.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class ScrollViewer : ContentControl
    {
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        public Brush Background { get; set; }
        public UIElement Child { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : Control
    {
        string text = "";

        public event TextChangedEventHandler TextChanged;

        public string Text
        {
            get { return text; }
            set
            {
                if (value == text) return;
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick() { Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public class Slider : Control
    {
        double value;

        public double Minimum { get; set; }
        public double Maximum { get; set; } = 10;

        /// <summary>Kept between Minimum and Maximum.</summary>
        public double Value
        {
            get { return value; }
            // Changing Minimum or Maximum later leaves Value unchanged here, while Silverlight's
            // RangeBase coerces Value into the new range.
            set { this.value = Math.Min(Math.Max(value, Minimum), Maximum); }
        }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public List<object> Items { get; } = new List<object>();
        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
    }
}
