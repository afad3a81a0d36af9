using System.Windows;
using System.Windows.Controls;

namespace WiDiApp
{
    /// <summary>
    /// Shown when the stream to the adapter could not be started or broke off.
    /// </summary>
    public partial class StreamFailed : Page
    {
        public StreamFailed()
        {
            InitializeComponent();
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            HomePage.s_PageIdFrom = HomePage.PageId.STREAM_FAILED;
            NavigationService?.Navigate(HomePage.s_HomePage);
        }
    }
}
