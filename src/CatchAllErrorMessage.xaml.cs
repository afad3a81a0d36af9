using System.Windows;

namespace WiDiApp
{
    /// <summary>
    /// Shown by Utils.HandleException for an error nothing else handles.
    /// </summary>
    public partial class CatchAllErrorMessage : Window
    {
        public CatchAllErrorMessage()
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
