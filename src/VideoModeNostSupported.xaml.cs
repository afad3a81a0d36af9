using System.Windows;
using System.Windows.Controls;

namespace WiDiApp
{
    /// <summary>
    /// Shown when the agent reports that the current video mode cannot be sent to the adapter.
    /// </summary>
    public partial class VideoModeNostSupported : Page
    {
        public VideoModeNostSupported()
        {
            InitializeComponent();
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            HomePage.s_PageIdFrom = HomePage.PageId.UNSUPPORTED_VIDEO;
            NavigationService?.Navigate(HomePage.s_HomePage);
        }
    }
}
