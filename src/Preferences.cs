/*
 * A WPF settings page that loads streaming and discovery settings from the agent held by
 * HomePage.s_HomePage.m_Agent into its controls and writes them back. The constructor fills the
 * controls and then disables Apply, and every edit handler enables it again. Apply writes only the
 * group on the selected tab, while OK writes both groups, saves, and returns to the home page. OK
 * and Cancel both set the static exit flags and HomePage.s_PageIdFrom before navigating. Each
 * agent read or write method catches its own exceptions and passes them to Utils.HandleException,
 * so a failure skips that method's remaining steps but not the caller's.
 */
namespace WiDiApp
{
    using System;
    using System.Net;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Navigation;

    public partial class Preferences : Page
    {
        /// <summary>
        /// Exit flags shared through static state: OK sets s_bApply true and s_bCancel false, and
        /// Cancel does the reverse, so after either exit exactly one of them is true.
        /// </summary>
        public static bool s_bApply = false;
        public static bool s_bCancel = false;

        public Preferences()
        {
            // The named controls exist only after InitializeComponent, so both loaders must run
            // after it.
            this.InitializeComponent();
            this.GetStreamValuesFromAgent();
            // The general loader runs second so its discovery choice is the final one, because the
            // stream loader also touches the discovery radio buttons.
            this.GetGeneralValuesFromAgent();
            // Filling the controls can raise the change handlers that enable Apply, so it is
            // disabled only after loading.
            this.ApplyButton.IsEnabled = false;
        }

        private void Button_Click_Apply(object sender, RoutedEventArgs e)
        {
            // The tab is identified by the TabItem's ToString text, which depends on its Header
            // and empty Content, so renaming a header makes Apply do nothing for that tab.
            if (this.PrefTabs.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:General Content:")
            {
                // The General branch writes discovery mode only and does not call SaveProperties.
                this.SetGeneralValuesToAgent();
                this.ApplyButton.IsEnabled = false;
            }
            else if (this.PrefTabs.SelectedItem.ToString() == "System.Windows.Controls.TabItem Header:Streamer Content:")
            {
                this.SetStreamValuesToAgent();
                try
                {
                    // SetStreamValuesToAgent swallows its own errors, so SaveProperties still runs
                    // even when a field failed to convert; Apply is disabled only if the save
                    // itself succeeds.
                    HomePage.s_HomePage.m_Agent.SaveProperties();
                    this.ApplyButton.IsEnabled = false;
                }
                catch (Exception exception)
                {
                    Utils.HandleException(exception);
                }
            }
        }

        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            // Cancel does not roll back values already written by an earlier Apply.
            s_bCancel = true;
            s_bApply = false;
            HomePage.s_PageIdFrom = HomePage.PageId.PREFERENCES;
            if (this.NavigationService != null)
            {
                // Navigation happens only when the page is hosted in a navigation container.
                this.NavigationService.Navigate(HomePage.s_HomePage, this);
            }
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            // Both groups are written whatever tab is selected, and each catches its own errors,
            // so a bad stream field does not stop the discovery change, the save, or the
            // navigation.
            this.SetStreamValuesToAgent();
            this.SetGeneralValuesToAgent();
            try
            {
                HomePage.s_HomePage.m_Agent.SaveProperties();
            }
            catch (Exception exception)
            {
                Utils.HandleException(exception);
            }
            s_bApply = true;
            s_bCancel = false;
            HomePage.s_PageIdFrom = HomePage.PageId.PREFERENCES;
            if (this.NavigationService != null)
            {
                this.NavigationService.Navigate(HomePage.s_HomePage, this);
            }
        }

        private void ButtonClicked(object sender, RoutedEventArgs e)
        {
            this.ApplyButton.IsEnabled = true;
        }

        private void Hyperlink_Click_DeleteAllPairings(object sender, RoutedEventArgs e)
        {
            // Deletes the home page's stored profiles, then shows a confirmation message.
            HomePage.s_HomePage.DeleteAllProfiles();
            MsgBox.ADAPTER_PAIRINGS_DELETED();
        }

        private void L2SDDiscovery_Click(object sender, RoutedEventArgs e)
        {
            // Clears the home page list right away, but the discovery mode itself changes only on
            // Apply or OK.
            HomePage.s_HomePage.ResetList();
            this.ApplyButton.IsEnabled = true;
        }

        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ApplyButton.IsEnabled = true;
        }

        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ApplyButton.IsEnabled = true;
        }

        private void VBVBufferSize_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void GetGeneralValuesFromAgent()
        {
            try
            {
                int nDSSim;
                HomePage.s_HomePage.m_Agent.get_DSSim(out nDSSim);
                // A DSSim value of 0 selects L2SD discovery; any other value selects simulated
                // discovery.
                if (nDSSim == 0)
                {
                    this.L2SDDiscovery.IsChecked = true;
                }
                else
                {
                    this.SimDiscovery.IsChecked = true;
                }
            }
            catch (Exception exception)
            {
                Utils.HandleException(exception);
            }
        }

        private void GetStreamValuesFromAgent()
        {
            try
            {
                int nValue;
                // One buffer with capacity 255 is reused for every string getter, and that
                // capacity is passed as the maximum length.
                StringBuilder outStr = new StringBuilder(255);
                HomePage.s_HomePage.m_Agent.get_SessionName(outStr, 255);
                this.SessionName.Text = outStr.ToString();
                HomePage.s_HomePage.m_Agent.get_TargetIP(outStr, 255);
                this.DestIP.Text = outStr.ToString();
                int portNumber = -1;
                HomePage.s_HomePage.m_Agent.get_NetPort(out portNumber);
                this.PortNumber.Text = portNumber.ToString();
                uint bitrates;
                HomePage.s_HomePage.m_Agent.get_EncBitrateMin(out bitrates);
                this.MinBitrate.Text = bitrates.ToString();
                HomePage.s_HomePage.m_Agent.get_EncBitrateMaxAverage(out bitrates);
                this.MaxAvgBitrate.Text = bitrates.ToString();
                uint vbrValue;
                HomePage.s_HomePage.m_Agent.get_EncVBRMode(out vbrValue);
                this.VBRMode.Text = vbrValue.ToString();
                uint vbvValue;
                HomePage.s_HomePage.m_Agent.get_EncVBVBufferSize(out vbvValue);
                this.VBVBufferSize.Text = vbvValue.ToString();
                HomePage.s_HomePage.m_Agent.get_EncBitrateAvg(out bitrates);
                this.AvgBitrate.Text = bitrates.ToString();
                HomePage.s_HomePage.m_Agent.get_EncBitrateMax(out bitrates);
                this.MaxBitrate.Text = bitrates.ToString();
                HomePage.s_HomePage.m_Agent.get_EncFramerate(out nValue);
                // The agent's frame rate is one-based and the combo index is zero-based, so agent
                // value 1 selects the first item; SetStreamValuesToAgent adds the 1 back.
                this.VideoFramerate.SelectedIndex = nValue - 1;
                // An empty host name makes Dns return the local machine's addresses, which become
                // the choices for the outgoing IP.
                IPAddress[] ipAddressList = Dns.GetHostEntry("").AddressList;
                HomePage.s_HomePage.m_Agent.get_OutgoingIP(outStr, 255);
                // itemIndex counts only the addresses that were added, so it matches the combo
                // position; if no address matches the agent's outgoing IP, the first listed one
                // stays selected.
                int nSelectedIndex = 0;
                int itemIndex = 0;
                int index = 0;
                while (index < ipAddressList.Length)
                {
                    if (ipAddressList[index].ToString().Length < 16)
                    {
                        this.HostIP.Items.Add(ipAddressList[index].ToString());
                        if (ipAddressList[index].ToString() == outStr.ToString())
                        {
                            nSelectedIndex = itemIndex;
                        }
                        itemIndex++;
                    }
                    index++;
                }
                this.HostIP.SelectedIndex = nSelectedIndex;
                HomePage.s_HomePage.m_Agent.get_StreamingProtocol(out nValue);
                // Protocol 0 means RTP and any other value means UDP; SetStreamValuesToAgent
                // writes 0 or 1 to match.
                if (nValue == 0)
                {
                    this.UDP.IsChecked = false;
                    this.RTP.IsChecked = true;
                }
                else
                {
                    this.UDP.IsChecked = true;
                    this.RTP.IsChecked = false;
                }
                HomePage.s_HomePage.m_Agent.get_ConnectionlessStream(out nValue);
                if (nValue == 0)
                {
                    this.ConnectionlessStream.IsChecked = false;
                }
                else
                {
                    this.ConnectionlessStream.IsChecked = true;
                }
                // Here a zero value only clears L2SD and a nonzero value only checks Sim;
                // GetGeneralValuesFromAgent runs afterwards and makes the final choice.
                HomePage.s_HomePage.m_Agent.get_DSSim(out nValue);
                if (nValue == 0)
                {
                    this.L2SDDiscovery.IsChecked = false;
                }
                else
                {
                    this.SimDiscovery.IsChecked = true;
                }
                HomePage.s_HomePage.m_Agent.get_ShowStats(out nValue);
                if (nValue == 0)
                {
                    this.ShowStats.IsChecked = false;
                }
                else
                {
                    this.ShowStats.IsChecked = true;
                }
            }
            catch (Exception exception)
            {
                Utils.HandleException(exception);
            }
        }

        private void SetGeneralValuesToAgent()
        {
            try
            {
                // Compares against the cached HomePage.s_nDSSim rather than the agent and acts
                // only on a real mode change; for example, Sim checked with a cached 0 switches
                // the mode to 1.
                if ((this.L2SDDiscovery.IsChecked != true) && (1 != HomePage.s_nDSSim))
                {
                    // Discovery is shut down before the mode changes and started again afterwards,
                    // so it restarts under the new mode.
                    HomePage.s_HomePage.DeinitDnS();
                    HomePage.s_nDSSim = 1;
                    HomePage.s_HomePage.m_Agent.put_DSSim(1);
                    HomePage.s_HomePage.InitDnS();
                }
                else
                {
                    if ((this.L2SDDiscovery.IsChecked == true) && (HomePage.s_nDSSim != 0))
                    {
                        HomePage.s_HomePage.DeinitDnS();
                        HomePage.s_nDSSim = 0;
                        HomePage.s_HomePage.m_Agent.put_DSSim(0);
                        HomePage.s_HomePage.InitDnS();
                    }
                }
            }
            catch (Exception exception)
            {
                Utils.HandleException(exception);
            }
        }

        /// <summary>
        /// Values are written in order and one failure aborts the rest; for example, MinBitrate
        /// "-5" makes Convert.ToUInt32 throw OverflowException after the session name, IPs and port
        /// have already been written, so the frame rate, stats, connectionless and protocol
        /// settings keep their old values.
        /// </summary>
        private void SetStreamValuesToAgent()
        {
            try
            {
                HomePage.s_HomePage.m_Agent.put_SessionName(this.SessionName.Text);
                // With no host IP selected, SelectedIndex is -1 and indexing Items throws, which
                // skips every later write.
                HomePage.s_HomePage.m_Agent.put_OutgoingIP(this.HostIP.Items[this.HostIP.SelectedIndex].ToString());
                HomePage.s_HomePage.m_Agent.put_TargetIP(this.DestIP.Text);
                HomePage.s_HomePage.m_Agent.put_NetPort(Convert.ToInt32(this.PortNumber.Text));
                HomePage.s_HomePage.m_Agent.put_EncBitrateMin(Convert.ToUInt32(this.MinBitrate.Text));
                HomePage.s_HomePage.m_Agent.put_EncVBVBufferSize(Convert.ToUInt32(this.VBVBufferSize.Text));
                HomePage.s_HomePage.m_Agent.put_EncBitrateAvg(Convert.ToUInt32(this.AvgBitrate.Text));
                HomePage.s_HomePage.m_Agent.put_EncBitrateMaxAverage(Convert.ToUInt32(this.MaxAvgBitrate.Text));
                HomePage.s_HomePage.m_Agent.put_EncBitrateMax(Convert.ToUInt32(this.MaxBitrate.Text));
                HomePage.s_HomePage.m_Agent.put_EncFramerate(this.VideoFramerate.SelectedIndex + 1);
                HomePage.s_HomePage.m_Agent.put_EncVBRMode(Convert.ToUInt32(this.VBRMode.Text));
                HomePage.s_HomePage.m_Agent.put_ShowStats(this.ShowStats.IsChecked == true ? 1 : 0);
                if (this.ConnectionlessStream.IsChecked == true)
                {
                    HomePage.s_HomePage.m_Agent.put_ConnectionlessStream(1);
                    // The connectionless choice is also cached on HomePage next to the agent
                    // value.
                    HomePage.s_nConnectionlessStream = 1;
                }
                else
                {
                    HomePage.s_HomePage.m_Agent.put_ConnectionlessStream(0);
                    HomePage.s_nConnectionlessStream = 0;
                }
                if (this.UDP.IsChecked == true)
                {
                    HomePage.s_HomePage.m_Agent.put_StreamingProtocol(1);
                }
                else
                {
                    HomePage.s_HomePage.m_Agent.put_StreamingProtocol(0);
                }
            }
            catch (Exception exception)
            {
                Utils.HandleException(exception);
            }
        }
    }
}
