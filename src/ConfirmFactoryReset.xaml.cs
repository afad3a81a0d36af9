/*
 * Confirms a factory reset: Yes shuts down the home page, deletes all profiles, resets the agent's
 * properties, tells the user and exits the application; No goes back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Windows.Media.Media3D;
namespace WiDiApp
{
    public partial class ConfirmFactoryReset : System.Windows.Controls.Page
    {
        public ConfirmFactoryReset()
        {
            InitializeComponent();
        }

        private void Button_Click_Yes(object sender, RoutedEventArgs e)
        {
            HomePage.s_HomePage.Shutdown();
            HomePage.s_HomePage.DeleteAllProfiles();
            // A failure here is passed to Utils.HandleException, so the message and the
            // application shutdown still run.
            try
            {
                HomePage.s_HomePage.m_Agent.ResetProperties();
            }
            catch (Exception exp)
            {
                Utils.HandleException(exp);
            }
            MsgBox.APPLICATION_WILL_NOW_BE_SHUTDOWN();
            App.Current.Shutdown();
        }

        private void Button_Click_No(object sender, RoutedEventArgs e)
        {
            if (NavigationService != null)
                NavigationService.GoBack();
        }
    }
}
