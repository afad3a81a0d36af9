using System.Windows;
using System.Windows.Controls;

namespace WiDiApp
{
    /// <summary>
    /// A plain yes/no page; nothing reads the answer, so both buttons return to the home page.
    /// </summary>
    public partial class ConfirmYesNo : Page
    {
        public ConfirmYesNo()
        {
            InitializeComponent();
        }

        private void Button_Click_Back(object sender, RoutedEventArgs e)
        {
            NavigationService?.Navigate(HomePage.s_HomePage);
        }
    }
}
