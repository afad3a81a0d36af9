/*
 * Information page whose only action, OK, returns to the previous page.
 */
using System.Windows;
using System.Windows.Controls;

namespace WiDiApp
{
    /// <summary>
    /// Interaction logic for SwitchableGraphics.xaml
    /// </summary>
    public partial class SwitchableGraphics : Page
    {
        public SwitchableGraphics()
        {
            InitializeComponent();
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            // Marks the click handled so it does not route on to parent elements.
            e.Handled = true;
            if (NavigationService != null)
                NavigationService.GoBack();
        }
    }
}
