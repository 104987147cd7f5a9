// Stand-in for two third-party control libraries that the app's XAML uses: the colour picker of
// Coding4Fun.Toolkit.Controls and ReorderListBox's list whose rows a finger drags into a new order.
// Only the members that the app uses; they hold state and raise events, and draw nothing.
using System.Windows.Controls;
using System.Windows.Media;

namespace Coding4Fun.Toolkit.Controls
{
    public delegate void ColorChangedEventHandler(object sender, Color color);

    public class ColorPicker : Control
    {
        Color color;

        public event ColorChangedEventHandler ColorChanged;

        public Color Color
        {
            get { return color; }
            set
            {
                if (value.Equals(color)) return;
                color = value;
                ColorChanged?.Invoke(this, value);
            }
        }
    }
}

namespace ReorderListBox
{
    /// <summary>A drag moves a row of the bound list in place.</summary>
    public class ReorderListBox : ItemsControl
    {
    }
}
