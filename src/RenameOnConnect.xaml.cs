using System.Windows;
using System.Windows.Controls;

namespace WiDiApp
{
    /// <summary>
    /// Offers to rename the adapter right after its first connection.
    /// </summary>
    public partial class RenameOnConnect : Page
    {
        public RenameOnConnect()
        {
            InitializeComponent();

            AdapterName.Text = HomePage.s_HomePage.m_ConnectedItem.AdapterName;
            AdapterName.Focus();
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            string strName = AdapterName.Text.Trim();
            // An empty name is refused and the page stays, as on the properties page.
            if (strName.Length == 0)
            {
                MsgBox.ADAPTER_NAME_CANNOT_BE_EMPTY();
                return;
            }

            HomePage.s_HomePage.UpdateConnectedAdapterProperties(strName);
            // WiDiClient raises no change notifications, so the home page is re-bound to show the
            // new name.
            HomePage.s_HomePage.HomePageGrid.DataContext = null;
            HomePage.s_HomePage.HomePageGrid.DataContext = HomePage.s_HomePage.m_ConnectedItem;

            // HomePage's Page_Loaded sees where it came from and runs the firmware check.
            HomePage.s_PageIdFrom = HomePage.PageId.RENAME_ON_CONNECT;
            NavigationService?.Navigate(HomePage.s_HomePage);
        }
    }
}
