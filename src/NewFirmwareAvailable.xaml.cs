using System.Windows;

namespace WiDiApp
{
    /// <summary>
    /// Asked after connecting when the adapter's firmware is older than the update file's.
    /// </summary>
    public partial class NewFirmwareAvailable : Window
    {
        /// <summary>
        /// Result read by HomePage after the dialog closes: true opens the firmware update page.
        /// </summary>
        public static bool s_bUpgrade = false;

        public NewFirmwareAvailable()
        {
            InitializeComponent();

            Title = MainWindow.s_ProductName;
        }

        private void Button_Click_Yes(object sender, RoutedEventArgs e)
        {
            s_bUpgrade = true;
            this.Close();
        }

        private void Button_Click_No(object sender, RoutedEventArgs e)
        {
            s_bUpgrade = false;
            this.Close();
        }
    }
}
