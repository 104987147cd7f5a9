using System.Windows;
using Microsoft.Phone.Controls;

namespace CustomPFD_RegistryEditor
{
    public partial class App : Application
    {
        /// <summary>
        /// The frame that holds the app's pages; it is the root visual.
        /// </summary>
        public static PhoneApplicationFrame RootFrame { get; private set; }

        // Constructor
        public App()
        {
            InitializeComponent();
            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
        }
    }
}
