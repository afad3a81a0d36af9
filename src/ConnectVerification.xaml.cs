using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Windows.Media.Animation;


namespace WiDiApp
{
  /// <summary>
  /// Interaction logic for ConnectVerification.xaml
  /// </summary>
  public partial class ConnectVerification : Page
  {
    public ConnectVerification()
    {
      InitializeComponent();

      //Initializes data context on page
      ConnectVerificationGrid.DataContext = HomePage.s_HomePage.m_ConnectedItem;
    }

    private void Button_Click_Yes(object sender, RoutedEventArgs e)
    {
      // Records the page of origin so the home page can tell it was reached by confirming a new
      // connection.
      HomePage.s_PageIdFrom = HomePage.PageId.CONNECT_VERIFICATION;
      
      //Go back to the home screen
      NavigationService?.Navigate(HomePage.s_HomePage);
    }

    // User needs help.  Go to the TV Wizard.
    private void Button_Click_TV_Wizard(object sender, RoutedEventArgs e)
    {
      // These return targets chain the wizard: video adjustment, then audio test, then back here.
      // Both must be set before navigating.
      VideoOverscanAdjustment.s_strReturnTo = "AudioTest.xaml"; //Return to Audio Test on OK from video1280
      AudioTest.s_strReturnTo = "ConnectVerification.xaml"; //Return to Audio test from there
      NavigationService?.Navigate(new Uri("VideoOverscanAdjustment.xaml", UriKind.Relative));
    }

    private void Hyperlink_ClickRegister(object sender, RoutedEventArgs e)
    {
      //load default url
      Uri registrationUri;
      // Only an absolute http or https address is opened. Anything else, including null or a
      // relative URL, is ignored without a message, so Process.Start never launches another
      // scheme.
      if (Uri.TryCreate(HomePage.s_HomePage.m_ConnectedItem.AdapterRegistrationUrl, UriKind.Absolute, out registrationUri)
          && (registrationUri.Scheme == Uri.UriSchemeHttp || registrationUri.Scheme == Uri.UriSchemeHttps))
      {
        System.Diagnostics.Process.Start(registrationUri.AbsoluteUri);
      }
    }
  }
}
