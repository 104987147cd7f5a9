using System.Windows;
using Microsoft.Phone.Controls;

namespace CustomPFD_RegistryEditor
{
    public partial class App : Application
    {
        // Constructor: the frame that holds the app's pages is the root visual.
        public App()
        {
            InitializeComponent();
            RootVisual = new PhoneApplicationFrame();
        }
    }
}
