using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace WiDiApp
{
    public partial class About : System.Windows.Controls.Page
    {
        public About()
        {
            InitializeComponent();
            Assembly  assembly = Assembly.GetExecutingAssembly();
            // Appends to whatever text AppVersion already holds, so the label's markup text acts
            // as a prefix to the four-part assembly version.
            AppVersion.Text += assembly.GetName().Version.ToString();
            Copyright.Text = MainWindow.s_MsgBoxInst.FindResource("COPYRIGHT_STRING") as string;
            AboutOKButton.Focus();
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            // Records this page as the origin before going back, so HomePage can tell where the
            // user returned from.
            HomePage.s_PageIdFrom = HomePage.PageId.ABOUT;
            if (NavigationService != null)
                NavigationService.GoBack();
        }

        private void Hyperlink_Click_Legal(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(null, MainWindow.s_strHelpFile, "Legal.htm");            
        }

        private void Button_Click_FactorySettings(object sender, RoutedEventArgs e)
        {
            if (NavigationService != null)
                NavigationService.Navigate(new Uri("ConfirmFactoryReset.xaml", UriKind.Relative));
        }

        private void Hyperlink_ClickUpdates(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/go/wirelessdisplayupdate");
        }
    }
}
