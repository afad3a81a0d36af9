using System.Windows;

namespace WiDiApp
{
    /// <summary>
    /// Shown when the computer's wireless link for the display could not be started.
    /// </summary>
    public partial class UnableToStartMyWiFi : Window
    {
        public UnableToStartMyWiFi()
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
