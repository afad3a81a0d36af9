/*
 * Shows an unsupported-hardware notice. Its OK button shuts down the whole application, and its
 * link opens a topic in the application's help file.
 */
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;


namespace WiDiApp
{
  /// <summary>
  /// Interaction logic for UnsupportedHardware.xaml
  /// </summary>
  public partial class UnsupportedHardware : Page
  {
    public UnsupportedHardware()
    {
      InitializeComponent();
    }

    private void Button_Click_OK(object sender, RoutedEventArgs e)
    {
      // Marking the event handled stops it from routing any further before the application shuts
      // down.
      e.Handled = true;

      System.Windows.Application.Current.Shutdown();
    }

    private void Hyperlink_Click(object sender, RoutedEventArgs e)
    {
      //Open the hot spot help
      System.Windows.Forms.Help.ShowHelp(null, MainWindow.s_strHelpFile, "What_are_the_Computer_System_Requirements.htm");
    }
  }
}
