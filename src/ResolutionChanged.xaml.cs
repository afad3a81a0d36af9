using System.Windows;

namespace WiDiApp
{
    /// <summary>
    /// Asked when the display mode changes to one the agent does not report as compatible.
    /// </summary>
    public partial class ResolutionChanged : Window
    {
        /// <summary>
        /// Result read by HomePage after the dialog closes: true keeps the stream going, false
        /// disconnects.
        /// </summary>
        public static bool s_bContinue = true;

        public ResolutionChanged()
        {
            InitializeComponent();

            Title = MainWindow.s_ProductName;
        }

        private void Button_Click_Yes(object sender, RoutedEventArgs e)
        {
            s_bContinue = true;
            this.Close();
        }

        private void Button_Click_No(object sender, RoutedEventArgs e)
        {
            s_bContinue = false;
            this.Close();
        }
    }
}
