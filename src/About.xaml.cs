using Microsoft.Phone.Controls;

namespace CustomPFD_RegistryEditor
{
    public partial class About : PhoneApplicationPage
    {
        // Constructor
        public About()
        {
            // Loads the page's XAML; its named elements are set only after this call.
            InitializeComponent();
        }
    }
}
