using System.Windows;

namespace WiDiApp
{
    /// <summary>
    /// Shown when the agent reports that the computer's access point uses the 5 GHz band.
    /// </summary>
    public partial class WirelessAccessPointAMsg : Window
    {
        public WirelessAccessPointAMsg()
        {
            InitializeComponent();

            Title = MainWindow.s_ProductName;
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
