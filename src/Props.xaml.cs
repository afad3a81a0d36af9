/*
 * A properties page with two tabs. The Application tab holds auto-hide and the cursor options. The
 * Adapter tab holds the adapter name, auto-connect and the firmware upgrade button. The
 * constructor loads the application settings from HomePage.s_HomePage and its agent, and the
 * adapter tab fills itself on its own Loaded event. Edits enable Apply, and Apply or OK writes
 * both tabs: cursor preferences go to the agent, and auto-hide and the auto-connect MAC go to an
 * HKCU registry key. While the page is loaded, s_Properties points at it so that SetTab can switch
 * tabs under a lock on HomePage.s_HomePage.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Navigation;
using Microsoft.Win32;

namespace WiDiApp
{
    /// <summary>
    /// Interaction logic for Properties.xaml
    /// These are the application/adapter properties.  They are accessed by the user and set
    /// via the WiDi GUI.  Upon exiting the user may have done a firmware upgrade or changed
    /// some properties.  This is where all of that stuff is handled.
    /// </summary>
    public partial class Props : Page
    {
        /// <summary>
        /// Set at the end of the constructor and cleared in Page_Unloaded under the same lock that
        /// SetTab takes before using it.
        /// </summary>
        public static Props s_Properties = null;
        /// <summary>
        /// Read only when EntryPoint.s_bAllScreens or s_bHelpScreens is set. In those modes it
        /// alone decides whether the upgrade button shows, and the agent is not asked to compare
        /// versions.
        /// </summary>
        public static bool s_bFWUpdate = false;
        /// <summary>
        /// The values equal the tab indexes in PropertiesTabs (APPLICATION 0, ADAPTER 1).
        /// Page_Loaded and Page_Unloaded cast between the two, so the order must match.
        /// </summary>
        public enum _PropertiesTab
        {
            APPLICATION,
            ADAPTER
        };
        static public _PropertiesTab s_PropertyTab;

        /// <summary>
        /// The adapter name as the adapter tab loaded it. AdapterName_TextChanged compares the box
        /// against it to tell a real edit from the loaded text.
        /// </summary>
        private string m_AdapterName;
        private bool m_bAdapterTabChanged, m_bApplicationTabChanged;
        /// <summary>
        /// A one-shot timer. Each Start hides the invalid-character warning on the first tick,
        /// about a second later, and the tick handler then stops the timer.
        /// </summary>
        private DispatcherTimer m_ClearError;
        /// <summary>
        /// Set when the adapter firmware compares below the fixed version in
        /// AdapterPropertiesLoaded. It stops ShowTheCursor_Click from enabling the context option
        /// again.
        /// </summary>
        private bool m_bDisableContext;

        public Props()
        {
            InitializeComponent();
            m_bApplicationTabChanged = false;
            m_bAdapterTabChanged = false;

            // load the app properties
            if (HomePage.s_HomePage.m_bAutoHide == true)
            {
                AutoHide.IsChecked = true;
            }
            else
            {
                AutoHide.IsChecked = false;
            }

            // adding show cursor starting 12-12-15
            ShowCursorContext.IsEnabled = false;
            // These defaults (cursor shown, context off) are what the checkboxes reflect if
            // get_CursorPrefs throws. Any nonzero value counts as on.
            int nShowCursor = 1;
            int nShowContext = 0;
            
            try
            {
                // A failure is swallowed so that the page still opens.
                HomePage.s_HomePage.m_Agent.get_CursorPrefs(out nShowCursor, out nShowContext);
            }
            catch {}
            
            if (nShowCursor == 0)
            {
                ShowTheCursor.IsChecked = false;
            }
            else
            {
                ShowTheCursor.IsChecked = true;
            }

            if (nShowContext == 0)
            {
                ShowCursorContext.IsChecked = false;
            }
            else
            {
                ShowCursorContext.IsChecked = true;
            }

            // The context option depends on the cursor being shown, so it stays disabled when
            // nShowCursor is 0.
            if (nShowCursor != 0)
            {
                ShowCursorContext.IsEnabled = true;
            }

            m_bAdapterTabChanged = false;
            // The timer is started here too, so the warning is hidden about one second after the
            // page is built, whatever its XAML state.
            m_ClearError = new DispatcherTimer();
            m_ClearError.Interval = TimeSpan.FromSeconds(1);
            m_ClearError.Tick += new EventHandler(HideError);
            m_ClearError.Start();


            s_Properties = this;
        }
        /// <summary>
        /// Stops the timer before hiding the warning, which makes each Start of m_ClearError a
        /// single one-second delay.
        /// </summary>
        private void HideError(object sender, EventArgs e)
        {
            m_ClearError.Stop();
            InvalidCharacterMessage.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Writes the application tab: cursor preferences to the agent, then auto-hide to HomePage
        /// and the registry. Apply and OK both call it before ApplyAdapterProperties.
        /// </summary>
        private void ApplyApplicationProperties()
        {
            // The cursor state is ignored if the link is not "connected".
            // You will also get an exception if you try it.
            try
            {
                // A checked box maps to 1 and any other state maps to 0, including null
                // (indeterminate), because of the == true test. The preferences are stored even
                // while disconnected.
                HomePage.s_HomePage.m_Agent.put_CursorPrefs(ShowTheCursor.IsChecked == true ? 1 : 0, ShowCursorContext.IsChecked == true ? 1 : 0);

                if (HomePage.s_HomePage.m_ConnectState == WiDiClient.ConnectedState.CONNECTED)
                {
                    // Puts the stored preferences into effect on the live link. This only happens
                    // while connected; the comment above notes the call throws otherwise.
                    HomePage.s_HomePage.m_Agent.ExecuteCursorPrefs(1);
                }
            }
            catch
            {
                Utils.logMsg("FAILED to change show cursor state");
            }
        
            if (AutoHide.IsChecked == true)
            {
                HomePage.s_HomePage.m_bAutoHide = true;
            }
            else
            {
                HomePage.s_HomePage.m_bAutoHide = false;
            }
            // CreateSubKey opens the key or creates it under HKCU. Every registry access on this
            // page uses the same Software\company\product path. Auto-hide is stored as the string
            // yes or no.
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\" + MainWindow.s_CompanyName + "\\" + MainWindow.s_RegProductName);
            if (key != null)
            {
                key.SetValue("AutoHide", HomePage.s_HomePage.m_bAutoHide ? "yes" : "no");
            }

        }
         private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            ApplyApplicationProperties();
            ApplyAdapterProperties();
            // Apply disables itself until the next edit enables it again. OK applies the same way
            // and then navigates back.
            ApplyButton.IsEnabled = false;
        }
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            ApplyApplicationProperties();
            ApplyAdapterProperties();
            // NavigationService is null when the page is not hosted by a navigator; OK then
            // applies the settings but the page stays.
            if (this.NavigationService != null)
            {
                this.NavigationService.GoBack();
            }
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (this.NavigationService != null)
            {
                this.NavigationService.GoBack();
            }
        }
        // ********************************************************************* //
        private void AdapterName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text equal to the loaded name clears the changed flag but still enables Apply.
            if (m_AdapterName == AdapterName.Text)
            {
                m_bAdapterTabChanged = false;
                ApplyButton.IsEnabled = true;
            }
            else
            {
                bool bCharReplaced = false;
                // The copy is trimmed, but the trimmed text is written back to the box only if a
                // character is removed or the result is empty.
                string strName = AdapterName.Text.Trim();
                int nCaretIndex = AdapterName.CaretIndex;

                // Walking backward keeps the remaining indexes valid after each Remove. Printable
                // ASCII from space to tilde is kept, except the hyphen; control, non-ASCII and '-'
                // characters are removed. Example: "TV-Room" becomes "TVRoom".
                for (int x = strName.Length - 1; x >= 0; x--)
                {
                    if (' ' > strName[x] || strName[x] > '~' || strName[x] == '-')
                    {
                        strName = strName.Remove(x, 1);
                        bCharReplaced = true;
                    }
                }

                if (bCharReplaced)
                {
                    // Assigning Text raises TextChanged again for the cleaned string, and that
                    // nested pass hides the warning. The warning is therefore made visible only
                    // after the assignment returns.
                    AdapterName.Text = strName;
                    // The caret moves back one position, however many characters were removed; at
                    // index 0, or at or past the new end, it stays. Example: "a-bc" with the caret
                    // at 2 becomes "abc" with the caret at 1.
                    AdapterName.CaretIndex = (0 < nCaretIndex && nCaretIndex < AdapterName.Text.Length) ? (nCaretIndex - 1) : nCaretIndex;
                    InvalidCharacterMessage.Visibility = Visibility.Visible;
                    m_ClearError.Start();
                }
                else
                {
                    InvalidCharacterMessage.Visibility = Visibility.Hidden;
                }

                // An empty result is written back without enabling Apply from this branch.
                if (0 < strName.Length)
                {
                    m_bAdapterTabChanged = true;
                    ApplyButton.IsEnabled = true;
                }
                else
                {
                    AdapterName.Text = strName;
                }
            }
        }

        private void LeavingPage()
        {

        }
        /// <summary>
        /// Writes the adapter tab, but only while connected. It sends the trimmed name through
        /// HomePage, then stores or clears the auto-connect MAC in the registry. It returns at once
        /// when the unconnected panel is showing, because the name in the box was not loaded from
        /// an adapter.
        /// </summary>
        private void ApplyAdapterProperties()
        {
            // this call may be redundant as Availability Sharing settings are configured with the firmware upgrade
            if (UnconnectedAdapterProperties.Visibility == Visibility.Visible)
            {
                // The adapter is unconnected and you should not use the name you loaded.
                return;
            }

            if (HomePage.s_HomePage.m_ConnectState == WiDiClient.ConnectedState.CONNECTED)
            {
                // Get the adapter name and send it away.
                string strName = AdapterName.Text.Trim();
                // A blank name is refused with a message. The auto-hide and auto-connect steps
                // below still run.
                if (strName.Length == 0)
                {
                    MsgBox.ADAPTER_NAME_CANNOT_BE_EMPTY();
                }
                else
                {
                    HomePage.s_HomePage.UpdateConnectedAdapterProperties(AdapterName.Text.Trim());
                    // Re-Bind data context so the desktop icons are updated
                    HomePage.s_HomePage.HomePageGrid.DataContext = null;
                    HomePage.s_HomePage.HomePageGrid.DataContext = HomePage.s_HomePage.m_ConnectedItem;
                }
            
                if (AutoHide.IsChecked == true)
                {
                    HomePage.s_HomePage.m_bAutoHide = true;
                }
                else
                {
                    HomePage.s_HomePage.m_bAutoHide = false;
                }

                RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\" + MainWindow.s_CompanyName + "\\" + MainWindow.s_RegProductName);
                // User wants autoconnect enabled
                if (AutoConnect.IsChecked == true)
                {
                    if (key != null)
                    {
                        MessageBoxResult rsl = MessageBoxResult.OK;
                        // The prompt appears only when a different adapter's MAC is already
                        // stored. An empty store or the same MAC leaves rsl at OK. Any answer
                        // other than OK unchecks the box and keeps the stored MAC.
                        if ((0 != HomePage.s_HomePage.m_strAutoConnect.Length) && (HomePage.s_HomePage.m_strAutoConnect != HomePage.s_HomePage.m_ConnectedItem.MACAddress))
                            rsl = MsgBox.AUTO_CONNECT_ADAPTER_CHANGED();
                        if (MessageBoxResult.OK == rsl)
                        {
                            HomePage.s_HomePage.m_strAutoConnect = HomePage.s_HomePage.m_ConnectedItem.MACAddress;
                            key.SetValue("AutoConnect", HomePage.s_HomePage.m_ConnectedItem.MACAddress);
                        }
                        else
                        {
                            AutoConnect.IsChecked = false;
                        }
                    }
                }
                // User wants to disable autoconnect
                else
                {
                    // Auto-connect is cleared only when the stored MAC belongs to this adapter;
                    // another adapter's setting is left alone.
                    if ((key != null) && (HomePage.s_HomePage.m_strAutoConnect == HomePage.s_HomePage.m_ConnectedItem.MACAddress))
                    {
                        HomePage.s_HomePage.m_strAutoConnect = "";
                        key.SetValue("AutoConnect", "");
                    }
                }
            }
        }

        /// <summary>
        /// Puts the connected adapter's name back into the box and into the m_AdapterName baseline,
        /// and clears the changed flag.
        /// </summary>
        private void RevertAdapterChanges()
        {
            m_bAdapterTabChanged = false;
            m_AdapterName = AdapterName.Text = HomePage.s_HomePage.m_ConnectedItem.AdapterName;
        }

        private void LaunchTvTuningWizard(object sender, RoutedEventArgs e)
        {
            LeavingPage();
            // The return target is set to an empty string before navigating to the overscan page.
            VideoOverscanAdjustment.s_strReturnTo = "";
            if (this.NavigationService != null)
            {
                this.NavigationService.Navigate(new Uri("VideoOverscanAdjustment.xaml", UriKind.Relative));
            }
        }
        private void LaunchAudioTest(object sender, RoutedEventArgs e)
        {
            LeavingPage();
            AudioTest.s_strReturnTo = "";
            if (this.NavigationService != null)
            {
                this.NavigationService.Navigate(new Uri("AudioTest.xaml", UriKind.Relative));
            }
        }
        private void Firmware_Update_Click(object sender, RoutedEventArgs e)
        {
            LeavingPage();
            try
            { 
                // The upgrade page opens only while connected and when no firmware update is
                // already running; otherwise the click does nothing.
                if (HomePage.s_HomePage.m_ConnectState != WiDiClient.ConnectedState.CONNECTED)
                {
                    return;
                }
                if (HomePage.s_bFirmwareUpdateInProgress == true)
                {
                    return;
                }
                if (this.NavigationService != null)
                {
                    this.NavigationService.Navigate(new Uri("FirmwareUpdate.xaml", UriKind.Relative));
                }
            }
            catch (Exception x)
            {
                // Can't Present error message as this is called as a result of uninstall
                Utils.HandleException(x);
                // After Utils.HandleException has the error, the page navigates to the home page
                // instead of staying here.
                if (this.NavigationService != null)
                {
                    this.NavigationService.Navigate(HomePage.s_HomePage);
                }
            }
        }
        private void AutoHide_Click(object sender, RoutedEventArgs e)
        {
            m_bApplicationTabChanged = true;
            ApplyButton.IsEnabled = true;
        }

        /// <summary>
        /// Toggles auto-connect for the connected adapter. It clears the stored MAC if that MAC is
        /// this adapter's. Otherwise it stores this adapter's MAC, first warning when another
        /// adapter held it. Unlike ApplyAdapterProperties, it does not check the answer to that
        /// warning.
        /// </summary>
        private void SetAutoConnect()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\" + MainWindow.s_CompanyName + "\\" + MainWindow.s_RegProductName);
            if (key != null)
            {
                // User wants to turn off autoconnect
                if (HomePage.s_HomePage.m_strAutoConnect == HomePage.s_HomePage.m_ConnectedItem.MACAddress)
                {
                    HomePage.s_HomePage.m_strAutoConnect = "";
                    key.SetValue("AutoConnect", "");
                    return;
                }
                // Inform the user that the autoconnect adapter is being changed
                if (HomePage.s_HomePage.m_strAutoConnect.Length != 0)
                    MsgBox.AUTO_CONNECT_ADAPTER_CHANGED();
                // Record the new adapter for autoconnect
                HomePage.s_HomePage.m_strAutoConnect = HomePage.s_HomePage.m_ConnectedItem.MACAddress;
                key.SetValue("AutoConnect", HomePage.s_HomePage.m_ConnectedItem.MACAddress);
            }
        }

        private void Hyperlink_ClickRegister(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(HomePage.s_HomePage.m_ConnectedItem.AdapterRegistrationUrl);
        }

        private void DisplaySettingsBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process launchProcess = new System.Diagnostics.Process();
            // desk.cpl is the Windows display settings applet, started through the shell.
            launchProcess.StartInfo = new System.Diagnostics.ProcessStartInfo("desk.cpl");
            launchProcess.Start();
        }
        private void ApplicationPropertiesLoaded()
        {
        }
        /// <summary>
        /// Runs on the adapter tab's Loaded event. The connected panel is shown when connected, or
        /// while connecting if RTSP play is on and a firmware version is already known. In any
        /// other state only the unconnected panel shows, and ApplyAdapterProperties then returns
        /// early.
        /// </summary>
        private void AdapterPropertiesLoaded()
        {
            m_bAdapterTabChanged = false;
            if (WiDiClient.ConnectedState.CONNECTED == HomePage.s_HomePage.m_ConnectState
                || ((WiDiClient.ConnectedState.CONNECTING == HomePage.s_HomePage.m_ConnectState)
                && (HomePage.s_HomePage.m_bRTSPPlay)
                && (0 < HomePage.s_HomePage.m_ConnectedItem.AdapterFirmwareVersion.Length)))
            {
                AdapterName.Text = HomePage.s_HomePage.m_ConnectedItem.AdapterName;
                ConnectedAdapterProperties.Visibility = Visibility.Visible;
                UnconnectedAdapterProperties.Visibility = Visibility.Hidden;
                AdapterPropertiesStackPanel_2.DataContext = HomePage.s_HomePage.m_ConnectedItem;
                bool bAllowUpdate = false;
                // OpenSubKey returns null when the key is absent, in which case bAllowUpdate stays
                // false.
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\" + MainWindow.s_CompanyName + "\\" + MainWindow.s_RegProductName);
                if (key != null)
                {
                    // Only the exact string yes makes the upgrade button show regardless of
                    // versions. The screen modes below cancel this override.
                    string strUpdate = (string)key.GetValue("AllowMultipleFWUpdates", "no");
                    if (strUpdate == "yes")
                        bAllowUpdate = true;
                }

                if (HomePage.s_HomePage.m_ConnectedItem.MACAddress == HomePage.s_HomePage.m_strAutoConnect)
                {
                    AutoConnect.IsChecked = true;
                }

                // load the app properties
                if (HomePage.s_HomePage.m_bAutoHide == true)
                {
                    AutoHide.IsChecked = true;
                }
                else
                {
                    AutoHide.IsChecked = false;
                }

                // update and load the firmware properties
                StringBuilder sbIniFW = new StringBuilder(255); // if zeroed out from previous allocation, need to allocate before assigning

                StringBuilder sbIniFile = new StringBuilder(255);

                // The agent fills both builders from the INI named here. The text of sbIniFW is
                // then compared as a version against the adapter's version.
                String szFwUpdateFileKeyval = "FWUpdate.ini";
                String szAdapterVersion = HomePage.s_HomePage.m_ConnectedItem.AdapterFirmwareVersion;

                try
                {
                    int nRetVal = 0;
                    // In these screen modes the agent is not consulted: s_bFWUpdate alone sets
                    // nRetVal to 1 or 0.
                    if (EntryPoint.s_bAllScreens || EntryPoint.s_bHelpScreens)
                    {
                        bAllowUpdate = false;
                        if (s_bFWUpdate == true)
                        {
                            nRetVal = 1;
                        }
                        else
                        {
                            nRetVal = 0;
                        }
                    }
                    else
                    {
                        HomePage.s_HomePage.m_Agent.FWUpdateINIVersions(szFwUpdateFileKeyval, sbIniFW, 256, sbIniFile, 256);
                        String szIniVersion = sbIniFW.ToString();

                        // A negative result disables the context option, and m_bDisableContext
                        // keeps it disabled when the cursor box is clicked later.
                        HomePage.s_HomePage.m_Agent.FWUpdateCompareVersions(szAdapterVersion, "1.1.13.0", out nRetVal);
                        if (nRetVal < 0)
		                {
                            ShowCursorContext.IsEnabled = false;
                            m_bDisableContext = true;
                            ShowTheCursor.IsEnabled = true;
               		    }
                        // nRetVal is reused here. A positive comparison of the INI version against
                        // the adapter version shows the upgrade button.
                        HomePage.s_HomePage.m_Agent.FWUpdateCompareVersions(szIniVersion, szAdapterVersion, out nRetVal);
                    }

                    if (!bAllowUpdate && nRetVal > 0)
                    {
                        bAllowUpdate = true;
                    }

                    // The hidden element's Height is set to 0 because Hidden alone would still
                    // reserve its layout space.
                    if (bAllowUpdate == true)
                    {
                        UpgradeButton.Visibility = Visibility.Visible;
                        UptoDateLabel.Visibility = Visibility.Hidden;
                        UptoDateLabel.Height = 0;
                    }
                    else
                    {
                        UpgradeButton.Visibility = Visibility.Hidden;
                        UptoDateLabel.Visibility = Visibility.Visible;
                        UpgradeButton.Height = 0;
                    }

                   
                }
                catch (Exception x)
                {
                    // An exception carrying this one HRESULT is only logged as missing firmware
                    // files; any other exception goes to Utils.HandleException.
                    Int32 hr = System.Runtime.InteropServices.Marshal.GetHRForException(x);
                    if (hr == unchecked((int)0x8015500B))
                    {
                        Utils.logMsg("Firmware file(s) missing");
                    }
                    else
                    {
                        Utils.HandleException(x);
                    }
                }
            }
            else
            {
                ConnectedAdapterProperties.Visibility = Visibility.Hidden;
                UnconnectedAdapterProperties.Visibility = Visibility.Visible;
            }
            // The baseline is taken after the name is filled in. When unconnected, it is whatever
            // the box already held.
            m_AdapterName = AdapterName.Text;
            AdapterName.Focus();
            AdapterName.SelectAll();

            // In all-screens mode the invalid-character warning is made visible after loading,
            // without any bad character being typed.
            if (EntryPoint.s_bAllScreens)
            {
                InvalidCharacterMessage.Visibility = Visibility.Visible;
            }


        }

        /// <summary>
        /// Restores the tab that was open on the last visit. APPLICATION (0) is the enum default
        /// before any unload has saved one.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            PropertiesTabs.SelectedIndex = (int)s_PropertyTab;
            ApplyButton.IsEnabled = false;
        }

        private void Cursor_Click(object sender, RoutedEventArgs e)
        {
            m_bApplicationTabChanged = true;
            ApplyButton.IsEnabled = true;
        }

        private void AdapterProperties_Loaded(object sender, RoutedEventArgs e)
        {
            AdapterPropertiesLoaded();
            // Apply is disabled after loading because filling in the name raises TextChanged,
            // which enables it.
            ApplyButton.IsEnabled = false;
        }

        private void TvTuningWizardBtn_Loaded(object sender, RoutedEventArgs e)
        {
            // Give both test buttons the width of the wider one
            if (0 < TvTuningWizardBtn.ActualWidth)
            {
                // Both buttons get the larger width. Example: widths of 120 and 95 both become
                // 120. The step is skipped while the wizard button has not been measured and its
                // ActualWidth is 0.
                double dWidth = Math.Max(TvTuningWizardBtn.ActualWidth, AudioTestBtn.ActualWidth);
                TvTuningWizardBtn.Width = AudioTestBtn.Width = dWidth;
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Locks the same HomePage instance as SetTab, so SetTab sees either the live page or
            // null.
            lock (HomePage.s_HomePage)
            {
                s_PropertyTab = (_PropertiesTab)PropertiesTabs.SelectedIndex;
                s_Properties = null;
            }
        }
        /// <summary>
        /// Selects a tab on the open page. It does nothing while no Props page is loaded.
        /// </summary>
        public static void SetTab(int nIndex)
        {
            lock (HomePage.s_HomePage)
            {
                if (s_Properties != null)
                {
                    s_Properties.PropertiesTabs.SelectedIndex = nIndex;
                }
            }
        }
        private void AutoConnect_Click(object sender, RoutedEventArgs e)
        {
            m_bAdapterTabChanged = true;
            ApplyButton.IsEnabled = true;
        }
        /// <summary>
        /// Checking the cursor enables the context option again unless an old firmware locked it.
        /// Unchecking always disables the option but leaves its checked state unchanged.
        /// </summary>
        private void ShowTheCursor_Click(object sender, RoutedEventArgs e)
        {
            m_bApplicationTabChanged = true;
            ApplyButton.IsEnabled = true;

            if (ShowTheCursor.IsChecked == true)
            {
                if (!m_bDisableContext)
                {
                    ShowCursorContext.IsEnabled = true;
                }
            }
            else
            {
                ShowCursorContext.IsEnabled = false;
            }
        }
        private void ShowCursorContext_Click(object sender, RoutedEventArgs e)
        {
            m_bApplicationTabChanged = true;
            ApplyButton.IsEnabled = true;
        }
    }
}
