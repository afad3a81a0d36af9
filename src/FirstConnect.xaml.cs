using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace WiDiApp
{
    /// <summary>
    /// Asks for the security code the adapter shows on the TV the first time it is connected.
    /// </summary>
    public partial class FirstConnect : Page
    {
        /// <summary>
        /// Set by HomePage before it navigates here: true after the adapter rejected the code, so
        /// the page shows the wrong-code line.
        /// </summary>
        public static bool s_bWrongPin = false;

        /// <summary>
        /// The frame's navigation, kept past the page's own NavigationService, which is gone once
        /// HomePage is shown.
        /// </summary>
        private NavigationService m_NavigationService;

        public FirstConnect()
        {
            InitializeComponent();

            if (s_bWrongPin)
                WrongPin.Visibility = Visibility.Visible;

            PinBox.Focus();
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            HomePage.s_HomePage.m_ConnectedItem.Pin = PinBox.Text;

            // HomePage handles the agent's answer (Pin_Failed, or the connection going on) with its
            // own NavigationService, which it has only while it is shown. So the frame goes back to
            // HomePage first, and the code is sent once that navigation has completed.
            m_NavigationService = NavigationService;
            if (m_NavigationService != null)
            {
                m_NavigationService.LoadCompleted += new LoadCompletedEventHandler(SendPin);
                m_NavigationService.Navigate(HomePage.s_HomePage);
            }
        }

        private void SendPin(object sender, NavigationEventArgs e)
        {
            m_NavigationService.LoadCompleted -= new LoadCompletedEventHandler(SendPin);
            try
            {
                HomePage.s_HomePage.m_Agent.put_Pin(HomePage.s_HomePage.m_ConnectedItem.Id, HomePage.s_HomePage.m_ConnectedItem.Pin);
            }
            catch (Exception exc)
            {
                Utils.HandleException(exc);
            }
        }

        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            HomePage.s_HomePage.DisconnectPinCancel();
            NavigationService?.Navigate(HomePage.s_HomePage);
        }
    }
}
