/*
 * Runs the main page that discovers wireless display adapters, connects to one and reacts to
 * radio, pan, audio and video events from the WiDiAgent object, whose failures arrive as
 * exceptions carrying HRESULTs. Agent callbacks enter through AgentCallback, move to the UI thread
 * and are dispatched by performAgentCallback, which updates the static s_list, m_ConnectState and
 * m_ConnectedItem. A connection runs ConnectToClient, then OnConnect, then DelayedConnectState
 * after a timer, and disconnect notifications end in SetAppToUnconnectedState. Button properties
 * return strings that bindings re-read only when RefreshButtonState rebinds. Screenshot flags
 * replace the agent with timer-driven sequences that stage states and render adapter images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Help = System.Windows.Forms.Help;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Input;
using WiDiAgentLib;
using System.Drawing;
using System.Drawing.Imaging;

namespace WiDiApp
{
    /// <summary>
    /// Homepage, main window
    /// </summary>
    public partial class HomePage : Page
    {
        /// <summary>
        /// Every agent call goes through this interface reference, which the constructor points at
        /// m_AgentInstance; when a screenshot flag is set the constructor creates neither, so both
        /// remain unset.
        /// </summary>
        public IWiDiAgent m_Agent;
        public WiDiAgent m_AgentInstance;

        #region Page Attributes
        // Class Members

        private Boolean m_bInitiatedScanning = true;
        private Boolean m_bFirstDiscovery = true;
        /// <summary>
        /// Adapter to connect to once the current connection has ended; ConnectToDisplay stores it
        /// and sets m_bConnectOnDisconnect, and SetAppToUnconnectedState consumes both when the
        /// disconnect notification arrives.
        /// </summary>
        private WiDiClient m_client;
        private Boolean m_bConnectOnDisconnect = false;
        /// <summary>
        /// Chooses what DelayedConnectState does after a connection: true, as set by Pin_Request,
        /// sends the user to the rename or verification page; false, as set by ConnectToDisplay and
        /// AutoConnect, returns to this page and checks for firmware.
        /// </summary>
        private Boolean m_bFirstConnect = true;
        /// <summary>
        /// Its handle and HiddenWindow.c_nAgentMessage are passed to the agent by InitializeHWND in
        /// the constructor as the window and message the agent posts to.
        /// </summary>
        private HiddenWindow m_HiddenWnd;
        /// <summary>
        /// True from a successful StartDiscovery until Discovery_State, a cancel, or a radio or pan
        /// shutdown; Rescan and CancelScan flip it rather than assign it, so they rely on it
        /// matching the agent's actual scan state.
        /// </summary>
        private Boolean m_bScanning = false;
        /// <summary>
        /// Set by StreamText_Failed; the next disconnect-type notification then navigates to the
        /// stream failure page and clears it, and ConnectToClient clears it for each new attempt.
        /// </summary>
        private Boolean m_bStreamFailed = false;
        /// <summary>
        /// Flags read by the visibility getters near the end of the class: m_bPanOn once the
        /// agent's pan has started, m_b80211a after a 5 GHz refusal, m_bNoWPA2 when the current
        /// profile lacks WPA2, m_bUnsupportedHardware from the constructor's catch, and
        /// m_bDnSInited once InitDiscoveryAndSetup has succeeded, which also gates DeinitDnS.
        /// </summary>
        private Boolean m_bPanOn = false;
        private Boolean m_b80211a = false;
        private Boolean m_bNoWPA2 = false;
        private Boolean m_bUnsupportedHardware = false; // Change to True for testing/screenshots
        private Boolean m_bDnSInited = false;

        /// <summary>
        /// Periods in seconds for the timers built further down: 3 before DelayedConnectState marks
        /// a connection CONNECTED, 1 before DelayedScan, 5 between signal readings, and 1 before
        /// the unsupported audio popup.
        /// </summary>
        private const int c_nDelayBeforeEnablingDisconnectButton = 3;
        private const int c_nDelayBeforeStartingScanAfterEnable = 1;
        private const int c_nUpdateSignalQualityPeriod = 5;
        private const int c_nDelayUnsuppFormatPeriod = 1; // Allow continue akg to proceed without discovery
        /// <summary>
        /// Default connection timeout in seconds, replaced by the registry value ConnectionTimeout
        /// when present; InitDnsFunc also reuses it as the count of one-second StartPan retries, so
        /// 20 means up to about 20 seconds of retrying.
        /// </summary>
        private const int c_nConnectionTimeoutPeriod = 20;
        public const int c_nShadow = 2;

        /// <summary>
        /// HRESULTs that agent calls can raise; the handlers below convert a caught exception with
        /// Marshal.GetHRForException and compare the result with these values to choose a reaction.
        /// </summary>
        private const int c_hrRadioOff = -2146086911;
        private const int c_hrSoftRadioOff = -2146086910;
        private const int c_hrCurrentProfileNoWPA2 = -2146086909;
        private const int c_hrNoPanAdapter = -2146086908;
        private const int c_hrUnsupportedHardware = -2146086907;
        private const int c_hrPanStartFailed = -2146086906;
        private const int c_hrPanProfileLoadFailed = -2146086905;
        private const int c_hr5GHzNotSupported = -2146086904;
        private const int c_hrGfxAdapterProperties = -2146086902;
        private const int c_hrGfxAdapterSwitching = -2146086899;

        /// <summary>
        /// Opacity and step for the connecting animation; the value moves by 0.2 per tick and turns
        /// around at bounds beyond 0 and 1, as traced in ConnectingAnimationTimer.
        /// </summary>
        private Double m_dIconOpacity;
        private Double m_dIconOpacityDelta = .2;

        /// <summary>
        /// MAC of the adapter the user last selected while not connected; the constructor loads it
        /// from the LastAdapter registry value, and SetSelection uses it to reselect that adapter
        /// whenever s_list is rebuilt and no index selection survives.
        /// </summary>
        private String m_strSelectedMac = "";
        /// <summary>
        /// MAC of the auto-connect adapter, read from and written to the AutoConnect registry
        /// value; the empty string means none, and WiDiClient.AutoConnect compares every item
        /// against it.
        /// </summary>
        public String m_strAutoConnect = "";
        private String m_strFirmwareVersion;
        private String m_strHardwareVersion;

        /// <summary>
        /// Set from the AutoHide registry value; AutoHide and DelayedAutoHide minimise the window
        /// only when it is true.
        /// </summary>
        public Boolean m_bAutoHide = false;
        /// <summary>
        /// True from AutoConnect until DelayedConnectState; WiDiClient's status getters read it to
        /// show the auto-connecting text instead of the connecting or scanning text, and
        /// TryAutoConnect refuses to start another attempt while it is set.
        /// </summary>
        public Boolean m_bAutoConnecting = false;
        /// <summary>
        /// Reentrancy guard for Video_Mode_Change, whose handling opens a modal dialog; it must be
        /// cleared on every exit from that case, which is why each early break resets it first.
        /// </summary>
        private Boolean m_bInsideVideoNotification = false;

        private Boolean m_bMainShown = false;

        /// <summary>
        /// True between RTSP_Setup and TearDown or any disconnect notification.
        /// </summary>
        public Boolean m_bRTSPPlay = false;
        /// <summary>
        /// Set by CheckForFirmwareUpdate when it offers new firmware, so auto-hide is postponed;
        /// Page_Loaded and DelayedConnectState skip AutoHide while it is set, and DelayedAutoHide
        /// performs the deferred minimise and clears it.
        /// </summary>
        public Boolean m_bDelayHide = false;

        /// <summary>
        /// Audio format captured by CheckAudioMode when an unsupported format is reported, held
        /// until DelayUnsuppFormat passes it to the popup one second later.
        /// </summary>
        private int m_nSamplesPerSec;
        private int m_nBitsPerSample;

        /// <summary>
        /// Adapters found by the last scan, excluding the one being connected or connected, which
        /// ConnectToClient moves to m_ConnectedItem. The ListView is bound to it and
        /// s_nSelectedItem indexes it, so every rebuild, sort or removal is followed by resetting
        /// ItemsSource and restoring the selection; mutations are wrapped in lock(this).
        /// </summary>
        public static List<WiDiClient> s_list;
        /// <summary>
        /// Connection state of the page as a whole, kept separately from each item's State; the
        /// button getters and WiDiClient.ConnectContextMenuEnabled read it.
        /// </summary>
        public WiDiClient.ConnectedState m_ConnectState;
        /// <summary>
        /// Adapter being connected or connected; it stays set after a normal disconnect so
        /// SetAppToUnconnectedState can put it back into s_list, and outside the screenshot steps
        /// only ConnectionTimeout sets it to null.
        /// </summary>
        public WiDiClient m_ConnectedItem;
        /// <summary>
        /// Placeholder item with State NONE bound to HomePageGrid whenever nothing is connected;
        /// its Scanning flag drives the scanning status text.
        /// </summary>
        public WiDiClient m_DisconnectedItem;

        /// <summary>
        /// One-shot timers stop themselves in their Tick handlers; only the animation timer and
        /// m_SignalQuality repeat, and SetAppToUnconnectedState stops those along with the connect
        /// delay and the connection timeout.
        /// </summary>
        private DispatcherTimer m_ConnectingAnimationTimer;
        private DispatcherTimer m_ConnectStateDelay;
        private DispatcherTimer m_ScanAfterEnableDelay;
        private DispatcherTimer m_ScreenShots;
        private DispatcherTimer m_AllScreenShots;
        private DispatcherTimer m_Connect;
        private DispatcherTimer m_InitDnsTimer;
        private DispatcherTimer m_SignalQuality;
        private DispatcherTimer m_DelayUnsuppFormat;
        private DispatcherTimer m_ConnectionTimeout;


        /// <summary>
        /// Six signal images indexed directly by the quality level from GetSignalQuality, so valid
        /// levels are 0 to 5.
        /// </summary>
        private BitmapImage[] m_SignalBars;

        /// <summary>
        /// Header and direction of the last column sort; a repeated click on the same header flips
        /// the direction.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked;
        private ListSortDirection _lastDirection = ListSortDirection.Descending;

        /// <summary>
        /// Only CONNECT_VERIFICATION and RENAME_ON_CONNECT are tested here, through s_PageIdFrom in
        /// Page_Loaded, to run the firmware check when the post-connect pages return to this one.
        /// </summary>
        public enum PageId
        {
            HOME_PAGE,
            FIRST_CONNECT,
            CONNECT,
            CONNECT_VERIFICATION,
            PREFERENCES,
            DEVICE_PROPERTIES,
            ABOUT,
            RENAME_ON_CONNECT,
            VIDEO_OVERSCAN_COMP,
            AUDIO_TEST,
            ADAPTER_PROPERTIES,
            UNSUPPORTED_HARDWARE,
            UNSUPPORTED_VIDEO,
            UNSUPPORTED_AUDIO,
            VIDEO_MODE_CHANGED,
            AUDIO_NOTIFICATION,
            STREAM_FAILED
        };

        /// <summary>
        /// Index into s_list of the selected adapter, or -1 for none; the connect and disconnect
        /// button getters read it, and ConnectToClient resets it to -1 because the chosen item
        /// leaves the list.
        /// </summary>
        public static int s_nSelectedItem = -1;
        public static PageId s_PageIdFrom;
        /// <summary>
        /// Last constructed page; WiDiClient's getters reach the page through it.
        /// </summary>
        public static HomePage s_HomePage;
        /// <summary>
        /// Read from the agent in the constructor; when it is 1 the three streaming methods drive
        /// the agent's graph building, otherwise they return true without any agent call.
        /// </summary>
        public static int s_nConnectionlessStream = 0;
        /// <summary>
        /// Read from the agent in the constructor; any nonzero value makes InitDnsFunc scan at once
        /// and Button_Click_Rescan skip the radio and pan checks, and only the value 1 lets
        /// Wireless_Display_Ready call OnConnect.
        /// </summary>
        public static int s_nDSSim = 0;
        /// <summary>
        /// The first Page_Loaded checks for unsupported hardware and then clears it, so later
        /// navigations back here skip that check.
        /// </summary>
        public static Boolean s_bFirst = true;
        /// <summary>
        /// Radio state as last reported by Topology_Configured or Radio_Off, or cleared by
        /// DeinitDnS; while false the scan button is disabled and Rescan does nothing.
        /// </summary>
        public static Boolean s_bRadioOn = true;
        public static Boolean s_bVideoModeCheck = false;
        /// <summary>
        /// Limits the audio mode check in Page_Loaded to the first load in the process.
        /// </summary>
        public static Boolean s_bAudioModeCheck = false;
        public static Boolean s_bFirmwareUpdateInProgress = false;
        /// <summary>
        /// Window shown by the current screenshot step; the following window step closes it before
        /// opening its own.
        /// </summary>
        private static System.Windows.Window s_Msg;

        [DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
        internal static extern Int64 DwmIsCompositionEnabled(out Boolean fEnabled);

        #endregion Page Attributes

        #region Public Functions

        /// <summary>
        /// Signature used with Dispatcher.Invoke to re-enter AgentCallback on the UI thread.
        /// </summary>
        delegate void AgentCallbackDelegate(IntPtr id, IntPtr value);

        public HomePage()
        {
            InitializeComponent();

            // Set before any binding is refreshed, because WiDiClient getters evaluated by
            // RefreshButtonState dereference s_HomePage.
            s_HomePage = this;
            m_HiddenWnd = new HiddenWindow();

            // The placeholder uses id 0, State NONE and empty strings, which makes its
            // NoConnectionStatusVisiblity getter show the no-connection text.
            HomePageGrid.DataContext = m_DisconnectedItem = new WiDiClient(0, WiDiClient.ConnectedState.NONE, false, 0, 0, "", "", "", "", "", "", "", "");
            ListBoxMessages.DataContext = this;
            RefreshButtonState();

            try
            {
                // Image files 0bars to 5bars match the array indices, so a quality level n shows
                // the file named with n.
                m_SignalBars = new BitmapImage[6];
                m_SignalBars[0] = new BitmapImage(new Uri(@"Resources\0bars.png", UriKind.Relative));
                m_SignalBars[1] = new BitmapImage(new Uri(@"Resources\1bars.png", UriKind.Relative));
                m_SignalBars[2] = new BitmapImage(new Uri(@"Resources\2bars.png", UriKind.Relative));
                m_SignalBars[3] = new BitmapImage(new Uri(@"Resources\3bars.png", UriKind.Relative));
                m_SignalBars[4] = new BitmapImage(new Uri(@"Resources\4bars.png", UriKind.Relative));
                m_SignalBars[5] = new BitmapImage(new Uri(@"Resources\5bars.png", UriKind.Relative));

                // In screenshot modes no agent is created and m_bMainShown is set, so the catch
                // below does not reposition or show the window.
                if (EntryPoint.s_bHelpScreens || EntryPoint.s_bAdapterScreens || EntryPoint.s_bAllScreens)
                {
                    m_bMainShown = true;
                }
                else
                {
                    m_AgentInstance = new WiDiAgent();
                    m_Agent = m_AgentInstance;
                    // Any exception from these agent calls jumps to the catch, skipping the
                    // registry restore, the help file lookup and the start of InitDnS.
                    m_Agent.InitializeHWND("Intel Corporation", MainWindow.s_RegProductName, m_HiddenWnd.Handle, HiddenWindow.c_nAgentMessage);
                    Utils.logMsg("InitializeHWND succeeded");
                    // Both values are read once here and kept in statics for the rest of the run.
                    m_Agent.get_ConnectionlessStream(out s_nConnectionlessStream);
                    m_Agent.get_DSSim(out s_nDSSim);
                }

                // Setup context menus for list items
                ConnectedClient.ContextMenu = null;
                ClientList.Focus();

                // Restore our saved unconnected selection
                m_strSelectedMac = "";
                // The registry path is built from MainWindow.s_CompanyName and s_RegProductName
                // under HKEY_CURRENT_USER; OpenSubKey returns null when the key does not exist,
                // which leaves the defaults in place.
                RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\" + MainWindow.s_CompanyName + @"\" + MainWindow.s_RegProductName);
                if (regkey != null)
                {
                    try
                    {
                        // The stored MAC seeds the selection restored after the first scan, and
                        // the auto-connect MAC is matched against each adapter found during
                        // startup discovery.
                        m_strSelectedMac = (string)regkey.GetValue("LastAdapter", "");
                        m_strAutoConnect = (string)regkey.GetValue("AutoConnect", "");

                        String strAutoHide = (string)regkey.GetValue("AutoHide", "no");
                        // Ordinal, case-sensitive comparison, so only the exact text "yes" turns
                        // auto-hide on.
                        if (String.Compare(strAutoHide, "yes") == 0)
                            m_bAutoHide = true;
                        else
                            m_bAutoHide = false;
                    }
                    catch (Exception ex)
                    {
                        Utils.HandleException(ex);
                    }
                }

                // Check our language for help file
                String strPath = Assembly.GetExecutingAssembly().Location;
                // Splitting on backslashes and dropping the last token's length leaves the
                // directory with its trailing backslash, for example "C:\App\" from
                // "C:\App\WiDiApp.exe".
                String[] tokens = strPath.Split('\\');
                strPath = strPath.Substring(0, strPath.Length - tokens[tokens.Length - 1].Length);
                // The help file is looked up in a subfolder named by the UI culture tag, then by
                // the parent culture's tag, then by the text before the first dash of the culture
                // name; for "de-DE" that is "de-DE", then "de", then "de" again. When none exists,
                // s_strHelpFile keeps the last candidate and a message is shown unless a
                // screenshot flag is set.
                MainWindow.s_strHelpFile = strPath + "" + Thread.CurrentThread.CurrentUICulture.IetfLanguageTag + "\\" + "WiDiApp.chm";
                if (!File.Exists(MainWindow.s_strHelpFile))
                {
                    MainWindow.s_strHelpFile = strPath + "" + Thread.CurrentThread.CurrentUICulture.Parent.IetfLanguageTag + "\\" + "WiDiApp.chm";
                    if (!File.Exists(MainWindow.s_strHelpFile))
                    {
                        String currentCulture = Thread.CurrentThread.CurrentUICulture.Name;
                        String[] langTokens = currentCulture.Split('-');
                        MainWindow.s_strHelpFile = strPath + "" + langTokens[0] + "\\" + "WiDiApp.chm";
                        if (!File.Exists(MainWindow.s_strHelpFile))
                        {
                            if(!EntryPoint.s_bAdapterScreens && !EntryPoint.s_bAllScreens && !EntryPoint.s_bHelpScreens)
                                MsgBox.UNABLE_TO_LOCATE_HELP_FILE(MainWindow.s_strHelpFile);
                        }
                    }
                }

                if (!EntryPoint.s_bHelpScreens && !EntryPoint.s_bAdapterScreens && !EntryPoint.s_bAllScreens)
                {
                    // Cleared before InitDnsFunc reports the actual security and band state of the
                    // pan.
                    m_bNoWPA2 = false;
                    m_b80211a = false;

                    // InitDnS will be invoked async so we can show the GUI ASAP
                    m_InitDnsTimer = new DispatcherTimer();
                    m_InitDnsTimer.Interval = TimeSpan.FromSeconds(0);
                    m_InitDnsTimer.Tick += new EventHandler(InitDnsFunc);
                    m_InitDnsTimer.Start();
                }
            }
            catch (Exception exc)
            {
                // Performs the same window presentation as InitDnsFunc, centred on the primary
                // screen with the splash closing over one second, so the window still appears when
                // agent setup fails; it is skipped when already shown or while the EULA is
                // pending.
                if (!m_bMainShown && !MainWindow.s_bEula)
                {
                    MainWindow.s_MainWnd.Top = (SystemParameters.PrimaryScreenHeight - MainWindow.s_MainWnd.Height) / 2;
                    MainWindow.s_MainWnd.Left = (SystemParameters.PrimaryScreenWidth - MainWindow.s_MainWnd.Width) / 2;
                    MainWindow.s_MainWnd.Visibility = Visibility.Visible;
                    MainWindow.s_MainWnd.Show();
                    MainWindow.s_splashScreen.Close(new TimeSpan(0, 0, 0, 0, 1 * 1000));
                }

                // Unsupported hardware only sets the flag; Page_Loaded navigates to the
                // unsupported hardware page on the first load.
                int hr = Marshal.GetHRForException(exc);
                if (hr == c_hrUnsupportedHardware)
                {
                    m_bUnsupportedHardware = true;
                }
                else
                {
                    Utils.HandleException(exc);
                }
            }
        }
        /// <summary>
        /// Runs once from the zero-interval timer after the constructor has returned; it maps the
        /// InitDnS result to flags, a prompt or an application shutdown, then presents the main
        /// window and, with simulation enabled, starts a scan. A hard radio-off result changes
        /// nothing here.
        /// </summary>
        private void InitDnsFunc(object sender, EventArgs e)
        {
            // Stopping first makes this handler a one-shot; the message boxes below pump messages,
            // and a running timer could tick again during them.
            m_InitDnsTimer.Stop();

            InitDnsRet ret = InitDnS();
            if (InitDnsRet.hardradio_off != ret)
            {
                if (InitDnsRet.softradio_off == ret)
                {
                    try
                    {
                        try
                        {
                            // The user may turn the radio on; a Yes switches it on and starts the
                            // pan, while a No leaves the pan off.
                            if (MessageBoxResult.Yes == MsgBox.MYWIFI_TURNED_OFF())
                            {
                                m_Agent.put_RadioState(1);
                                m_Agent.StartPan(0);
                            }
                        }
                        catch (Exception exc)
                        {
                            // After a failed switch-on, StartPan is retried up to
                            // c_nConnectionTimeoutPeriod times with a one-second Thread.Sleep
                            // before each attempt, all on the dispatcher thread, so the window
                            // does not respond during the retries; the first success ends the
                            // loop.
                            Boolean bStarted = false;
                            for (int i = 0; i < c_nConnectionTimeoutPeriod; i++)
                            {
                                Thread.Sleep(1000);

                                try
                                {
                                    m_Agent.StartPan(0);
                                }
                                catch (Exception excRetry)
                                {
                                    exc = excRetry;
                                    continue;
                                }

                                bStarted = true;
                                break;
                            }

                            // If every attempt failed, the last exception is reported unless it
                            // still says the soft radio is off.
                            if (!bStarted)
                            {
                                int hr = Marshal.GetHRForException(exc);
                                if (hr != c_hrSoftRadioOff)
                                    Utils.HandleException(exc);
                            }
                        }
                    }
                    catch (Exception excOuter)
                    {
                        Utils.HandleException(excOuter);
                    }
                }
                else if (InitDnsRet.current_profile_no_wpa2 == ret)
                {
                    // A profile without WPA2 is shown as a running pan with invalid security,
                    // which shows InvalidSecurityVisibility and disables scanning.
                    m_bNoWPA2 = true;
                    m_bPanOn = true;
                }
                else if (InitDnsRet.get_pan_adapter == ret)
                {
                    // No pan adapter, a failed pan start and a failed profile load each show their
                    // message and then shut the application down.
                    MsgBox.MYWIFI_NOT_ENABLED();
                    System.Windows.Application.Current.Shutdown();
                }
                else if (InitDnsRet.start_pan == ret)
                {
                    MsgBox.UNABLE_TO_START_MYWIFI();
                    m_bPanOn = false;
                    System.Windows.Application.Current.Shutdown();
                }
                else if (InitDnsRet.load_pan == ret)
                {
                    MsgBox.UNABLE_TO_LOAD_MYWIFI();
                    System.Windows.Application.Current.Shutdown();
                }
                else if (InitDnsRet.e_5GHz == ret)
                {
                    // m_b80211a keeps the pan-off message hidden and allows the no-adapters
                    // message even though the pan is off.
                    m_bPanOn = false;
                    m_b80211a = true;
                }
                else if (InitDnsRet.fatal_error == ret)
                {
                    // fatal_error shuts down without a message of its own, since InitDnS has
                    // already reported any unrecognised exception.
                    System.Windows.Application.Current.Shutdown();
                }
            }

            // The window is positioned and shown only when no EULA is pending; the splash closes
            // over 100 ms here.
            if (!MainWindow.s_bEula)
            {
                MainWindow.s_MainWnd.Top = (SystemParameters.PrimaryScreenHeight - MainWindow.s_MainWnd.Height) / 2;
                MainWindow.s_MainWnd.Left = (SystemParameters.PrimaryScreenWidth - MainWindow.s_MainWnd.Width) / 2;
                MainWindow.s_MainWnd.Visibility = Visibility.Visible;
                MainWindow.s_MainWnd.Show();
                MainWindow.s_splashScreen.Close(new TimeSpan(0, 0, 0, 0, 100));
                m_bMainShown = true;
            }

            // With simulation on, discovery starts at once; otherwise a scan starts from a
            // Pan_State notification through DelayedScan, or from the scan button.
            if (0 != s_nDSSim)
            {
                Rescan();
            }
        }
        /// <summary>
        /// Outcome of InitDnS: besides no_error and fatal_error there is one value for each
        /// recognised HRESULT.
        /// </summary>
        public enum InitDnsRet
        {
            no_error,
            hardradio_off,
            softradio_off,
            current_profile_no_wpa2,
            get_pan_adapter,
            start_pan,
            load_pan,
            e_5GHz,
            fatal_error
        };

        /// <summary>
        /// Initialises discovery and setup, then starts the pan; m_bDnSInited is set between the
        /// two calls, so a StartPan failure still leaves discovery marked initialised for
        /// DeinitDnS. Recognised HRESULTs return their InitDnsRet without a report, and any other
        /// failure is reported and ends as fatal_error, which makes InitDnsFunc shut the
        /// application down.
        /// </summary>
        public InitDnsRet InitDnS()
        {
            try
            {
                m_Agent.InitDiscoveryAndSetup();
                m_bDnSInited = true;
                m_Agent.StartPan(0);
                return InitDnsRet.no_error;
            }
            catch (Exception excDnS)
            {
                int hr = Marshal.GetHRForException(excDnS);
                if (hr == c_hrSoftRadioOff)
                {
                   return InitDnsRet.softradio_off;
                }
                else if (hr == c_hrRadioOff)
                {
                   return InitDnsRet.hardradio_off;
                }
                else if (hr == c_hrCurrentProfileNoWPA2)
                {
                   return InitDnsRet.current_profile_no_wpa2;
                }
                else if (hr == c_hrNoPanAdapter)
                {
                   return InitDnsRet.get_pan_adapter;
                }
                else if (hr == c_hrPanStartFailed)
                {
                   return InitDnsRet.start_pan;
                }
                else if (hr == c_hrPanProfileLoadFailed)
                {
                   return InitDnsRet.load_pan;
                }
                else if (hr == c_hr5GHzNotSupported)
                {
                   return InitDnsRet.e_5GHz;
                }
                else
                {
                    Utils.HandleException(excDnS);
                }
            }

            return InitDnsRet.fatal_error;
        }

        /// <summary>
        /// Sends the overscan value for the connected adapter and mirrors it into the item only
        /// after the agent accepted it; any failure, including no connected item, is reported and
        /// returns false.
        /// </summary>
        public bool SendOverscanComp(int nValue)
        {
            try
            {
                m_Agent.put_AdapterOverscanCompensation(m_ConnectedItem.Id, nValue);
                m_ConnectedItem.OverscanCompensation = nValue;
                return true;
            }
            catch (Exception exc)
            {
                Utils.HandleException(exc);
            }

            return false;
        }

        /// <summary>
        /// s_bRadioOn is cleared before anything else, even if the agent call then fails, so
        /// scanning stays disabled; m_bDnSInited makes a second call skip the agent.
        /// </summary>
        public bool DeinitDnS()
        {
            s_bRadioOn = false;
            try
            {
                if (m_bDnSInited)
                {
                    m_Agent.DeinitDiscoveryAndSetup();
                    m_bDnSInited = false;
                }
                return true;
            }
            catch (Exception exc)
            {
                Utils.HandleException(exc);
            }

            return false;
        }

        /// <summary>
        /// Draws the foreground image centred on the background and saves the result through
        /// Utils.Save; each offset uses integer division, so a 400-pixel-wide image on a 1280-pixel
        /// background lands at x = 640 - 200 = 440. Any failure, such as an absent input file,
        /// prints the exception details to the console and returns false.
        /// </summary>
        private bool RenderImageCenteredOnAnother(String background, String foreground, String outfile, System.Drawing.Imaging.ImageFormat fmt, int quality)
        {
            Bitmap backbmp;
            Bitmap forebmp;
            Graphics graphics;


            try
            {
                // Relative paths resolve against the current directory.
                backbmp = new Bitmap(background);
                forebmp = new Bitmap(foreground);

                graphics = Graphics.FromImage(backbmp);

                graphics.DrawImage(forebmp,
                    backbmp.Width / 2 - forebmp.Width / 2,
                    backbmp.Height / 2 - forebmp.Height / 2); 

                Utils.Save(backbmp, outfile, fmt, quality);
            }
            catch (Exception e)
            {
                // The exception text, including any inner exception, goes only to the console; the
                // caller sees just false.
                String exceptionStr = "ExceptionMsg: " + e.Message + "\n" +
                                      "ExceptionString: " + e.ToString() + "\n" +
                                      "" + ((e.InnerException != null) ? "InnerExceptionMsg: " + e.InnerException.Message + "\n" : "No Inner exception msg\n") +
                                      "" + ((e.InnerException != null) ? "InnerExceptionString: " + e.InnerException.ToString() + "\n" : "No Inner exception string\n") +
                                      "Source: " + e.Source + "\n" +
                                      "StackTrace: " + e.StackTrace;
                System.Console.WriteLine(exceptionStr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a status screen on the given background: an optional brand banner at the top, a
        /// localised status message with a shadow, and the adapter name and id at fixed positions.
        /// Text, font name and weight are resource keys resolved through MainWindow.s_MsgBoxInst,
        /// so the keys passed in must exist there. Returns false when the font is not installed or
        /// anything throws.
        /// </summary>
        private bool CreateReadyToStartScreen(String background, bool bIncludeBrandBanner, String fontnameid, String statusid, String adaptername, String adapterid, String outfile, System.Drawing.Imaging.ImageFormat fmt, int quality)
        {
            Bitmap backbmp;
            Graphics graphics;
            try
            {
                backbmp = new Bitmap(background);

                graphics = Graphics.FromImage(backbmp);

                if (bIncludeBrandBanner)
                {
                    // Brand banner
                    Bitmap brandbmp = new Bitmap(MainWindow.s_MsgBoxInst.FindResource("ADAPTER_BRAND_BANNER") as String);
                    // The banner x uses integer division before the float conversion, so a
                    // 1280-wide background and a 301-wide banner give 489; y is fixed at 40.
                    float x = (backbmp.Width - brandbmp.Width) / 2;
                    graphics.DrawImage(brandbmp, x, (float)(40), brandbmp.Width, brandbmp.Height);
                }

                // Font name
                String fontname = MainWindow.s_MsgBoxInst.FindResource(fontnameid) as String;
                Font font;
                // ADAPTER_FONT_WEIGHT equal to "bold" in any letter case selects bold 24-point
                // text; any other value gives regular.
                String weight = MainWindow.s_MsgBoxInst.FindResource("ADAPTER_FONT_WEIGHT") as String;
                if (String.Compare(weight, "bold", true) == 0)
                    font = new Font(fontname, 24, System.Drawing.FontStyle.Bold);
                else
                    font = new Font(fontname, 24);
                // GDI+ substitutes another family when the requested font is not installed, so a
                // differing Name means the font is absent and no image is produced.
                if (font.Name != fontname)
                {
                    System.Console.WriteLine("Unable to find font '{0}', while generating '{1}'",
                        fontname, outfile);
                    return false;
                }

                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                // The message box starts 80 pixels in from each side; the shadow copy is the same
                // box moved 2 pixels right and down, drawn first in half-transparent black (alpha
                // 128) and then overdrawn in white.
                RectangleF textPosition = new RectangleF(
                    80,
                    400,
                    backbmp.Width - 160,
                    180);
                RectangleF textPositionLight = new RectangleF(
                    82,
                    402,
                    backbmp.Width - 160,
                    180);
                StringFormat strFormatTxt = new StringFormat();
                strFormatTxt.Alignment = StringAlignment.Center;
                strFormatTxt.LineAlignment = StringAlignment.Center;
                // Right-to-left layout follows the page's FlowDirection for the status message
                // only; the flag is removed again before the name and id are drawn.
                if (FlowDirection == FlowDirection.RightToLeft)
                    strFormatTxt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                System.Drawing.Color colorShadow = System.Drawing.Color.FromArgb(128, System.Drawing.Color.Black);
                SolidBrush brushShadow = new SolidBrush(colorShadow);
                String msg = MainWindow.s_MsgBoxInst.FindResource(statusid) as String;
                // Resource strings carry a literal backslash followed by n, turned into a real
                // line break here.
                msg = msg.Replace("\\n", "\n");
                graphics.DrawString(msg, font, brushShadow, textPositionLight, strFormatTxt);
                graphics.DrawString(msg, font, System.Drawing.Brushes.White, textPosition, strFormatTxt);

                // The name and id use a 16-point regular face of the same family, which is not
                // checked for substitution.
                font = new Font(fontname, 16);

                // The name and id boxes sit at fixed pixel coordinates, which assume a background
                // of the expected size.
                textPosition = new RectangleF(
                    345, 604,
                    500,
                    font.Height);
                strFormatTxt.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;
                strFormatTxt.LineAlignment = StringAlignment.Center;
                strFormatTxt.Alignment = StringAlignment.Near;
                graphics.DrawString(adaptername, font, System.Drawing.Brushes.White, textPosition, strFormatTxt);

                // Adapter id
                textPosition = new RectangleF(
                    1012, 604,
                    100,
                    font.Height);
                graphics.DrawString(adapterid, font, System.Drawing.Brushes.White, textPosition, strFormatTxt);

                Utils.Save(backbmp, outfile, fmt, quality);
            }

            catch (Exception e)
            {
                String exceptionStr = "ExceptionMsg: " + e.Message + "\n" +
                                      "ExceptionString: " + e.ToString() + "\n" +
                                      "" + ((e.InnerException != null) ? "InnerExceptionMsg: " + e.InnerException.Message + "\n" : "No Inner exception msg\n") +
                                      "" + ((e.InnerException != null) ? "InnerExceptionString: " + e.InnerException.ToString() + "\n" : "No Inner exception string\n") +
                                      "Source: " + e.Source + "\n" +
                                      "StackTrace: " + e.StackTrace;
                System.Console.WriteLine(exceptionStr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the security code screen on tv_status_background.jpg, loaded from the current
        /// directory rather than the save path: the localised prompt near the top and the sample
        /// code centred in a 520 by 100 box. Resource lookup, font check, shadow and save follow
        /// CreateReadyToStartScreen.
        /// </summary>
        private bool CreateSecurityCodeScreen(bool bIncludeBrandBanner, String fontnameid, String sample, String outfile, System.Drawing.Imaging.ImageFormat fmt, int quality)
        {
            Bitmap backbmp;

            try
            {
                backbmp = new Bitmap("tv_status_background.jpg");
                String fontname = MainWindow.s_MsgBoxInst.FindResource(fontnameid) as String;
                Graphics graphics = Graphics.FromImage(backbmp);

                if (bIncludeBrandBanner)
                {
                    // Brand banner
                    Bitmap brandbmp = new Bitmap(MainWindow.s_MsgBoxInst.FindResource("ADAPTER_BRAND_BANNER") as String);
                    float x = (backbmp.Width - brandbmp.Width) / 2;
                    graphics.DrawImage(brandbmp, x, (float)(40), brandbmp.Width, brandbmp.Height);
                }

                // Font name
                Font font;
                String weight = MainWindow.s_MsgBoxInst.FindResource("ADAPTER_FONT_WEIGHT") as String;
                if (String.Compare(weight, "bold", true) == 0)
                    font = new Font(fontname, 24, System.Drawing.FontStyle.Bold);
                else
                    font = new Font(fontname, 24);
                if (font.Name != fontname)
                {
                    System.Console.WriteLine("Unable to find font '{0}', while generating '{1}'",
                        fontname, outfile);
                    return false;
                }

                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                RectangleF textPosition = new RectangleF(
                    80,
                    270,
                    backbmp.Width - 160,
                    font.Height);
                RectangleF textPositionLight = new RectangleF(
                    82,
                    272,
                    backbmp.Width - 160,
                    font.Height);
                StringFormat strFormatTxt = new StringFormat();
                strFormatTxt.Alignment = StringAlignment.Center;
                if (FlowDirection == FlowDirection.RightToLeft)
                    strFormatTxt.FormatFlags |=StringFormatFlags.DirectionRightToLeft;
                System.Drawing.Color colorShadow = System.Drawing.Color.FromArgb(128, System.Drawing.Color.Black);
                SolidBrush brushShadow = new SolidBrush(colorShadow);
                String msg = MainWindow.s_MsgBoxInst.FindResource("ADAPTER_ENTER_SECURITY_CODE") as String;
                msg = msg.Replace("\\n", "\n");
                graphics.DrawString(msg, font, brushShadow, textPositionLight, strFormatTxt);
                graphics.DrawString(msg, font, System.Drawing.Brushes.White, textPosition, strFormatTxt);

                textPosition = new RectangleF(
                    380,
                    412,
                    520,
                    100);
                strFormatTxt.LineAlignment = StringAlignment.Center;
                strFormatTxt.Alignment = StringAlignment.Center;
                graphics.DrawString(sample, font, System.Drawing.Brushes.White, textPosition, strFormatTxt);

                Utils.Save(backbmp, outfile, fmt, quality);
            }

            catch (Exception e)
            {
                String exceptionStr = "ExceptionMsg: " + e.Message + "\n" +
                                      "ExceptionString: " + e.ToString() + "\n" +
                                      "" + ((e.InnerException != null) ? "InnerExceptionMsg: " + e.InnerException.Message + "\n" : "No Inner exception msg\n") +
                                      "" + ((e.InnerException != null) ? "InnerExceptionString: " + e.InnerException.ToString() + "\n" : "No Inner exception string\n") +
                                      "Source: " + e.Source + "\n" +
                                      "StackTrace: " + e.StackTrace;
                System.Console.WriteLine(exceptionStr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a full-screen message image on tv_error_background.png from the current
        /// directory, with the same banner option, font check, shadow and save as the other screen
        /// builders.
        /// </summary>
        private bool CreateCenteredMessageScreen(bool bIncludeBrandBanner, String fontnameid, String messageid, String outfile, System.Drawing.Imaging.ImageFormat fmt, int quality)
        {
            Bitmap backbmp;

            try
            {
                backbmp = new Bitmap("tv_error_background.png");
                String fontname = MainWindow.s_MsgBoxInst.FindResource(fontnameid) as String;
                Graphics graphics = Graphics.FromImage(backbmp);

                if (bIncludeBrandBanner)
                {
                    // Brand banner
                    Bitmap brandbmp = new Bitmap(MainWindow.s_MsgBoxInst.FindResource("ADAPTER_BRAND_BANNER") as String);
                    float x = (backbmp.Width - brandbmp.Width) / 2;
                    graphics.DrawImage(brandbmp, x, (float)(40), brandbmp.Width, brandbmp.Height);
                }

                // Font name
                Font font;
                String weight = MainWindow.s_MsgBoxInst.FindResource("ADAPTER_FONT_WEIGHT") as String;
                if (String.Compare(weight, "bold", true) == 0)
                    font = new Font(fontname, 24, System.Drawing.FontStyle.Bold);
                else
                    font = new Font(fontname, 24);
                if (font.Name != fontname)
                {
                    System.Console.WriteLine("Unable to find font '{0}', while generating '{1}'",
                        fontname, outfile);
                    return false;
                }

                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                // The message is centred both ways in the background inset by 80 pixels on every
                // side; a 1280 by 720 background gives a 1120 by 560 text area.
                RectangleF textPosition = new RectangleF(
                    80,
                    80,
                    backbmp.Width - 160,
                    backbmp.Height - 160);
                RectangleF textPositionLight = new RectangleF(
                    82,
                    82,
                    backbmp.Width - 160,
                    backbmp.Height - 160);
                StringFormat strFormatTxt = new StringFormat();
                strFormatTxt.Alignment = StringAlignment.Center;
                strFormatTxt.LineAlignment = StringAlignment.Center;
                if (FlowDirection == FlowDirection.RightToLeft)
                    strFormatTxt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                System.Drawing.Color colorShadow = System.Drawing.Color.FromArgb(128, System.Drawing.Color.Black);
                SolidBrush brushShadow = new SolidBrush(colorShadow);
                String msg = MainWindow.s_MsgBoxInst.FindResource(messageid) as String;
                msg = msg.Replace("\\n", "\n");
                graphics.DrawString(msg, font, brushShadow, textPositionLight, strFormatTxt);
                graphics.DrawString(msg, font, System.Drawing.Brushes.White, textPosition, strFormatTxt);

                Utils.Save(backbmp, outfile, fmt, quality);
            }

            catch (Exception e)
            {
                String exceptionStr = "ExceptionMsg: " + e.Message + "\n" +
                                      "ExceptionString: " + e.ToString() + "\n" +
                                      "" + ((e.InnerException != null) ? "InnerExceptionMsg: " + e.InnerException.Message + "\n" : "No Inner exception msg\n") +
                                      "" + ((e.InnerException != null) ? "InnerExceptionString: " + e.InnerException.ToString() + "\n" : "No Inner exception string\n") +
                                      "Source: " + e.Source + "\n" +
                                      "StackTrace: " + e.StackTrace;
                System.Console.WriteLine(exceptionStr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Second screenshot sequence, run in all-screens mode after ScreenShots hands over; each
        /// tick stages one UI state for EntryPoint.s_nScreenShotNumber, asks MainWindow.Snapshot to
        /// capture it after the given delay in milliseconds, and advances the number. The timer is
        /// stopped on entry and handed to Snapshot, so the next step runs only when that timer
        /// ticks again.
        /// </summary>
        private void AllScreenShots(object sender, EventArgs e)
        {
            m_AllScreenShots.Stop();
            switch (EntryPoint.s_nScreenShotNumber)
            {
                // Disconnected, pan off, radio on and m_bDnSInited true are exactly the conditions
                // PanOffVisibility needs, so this capture shows the pan-off message.
                case 9:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(this);
                    m_ConnectedItem = null;
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_DisconnectedItem;
                    m_ConnectState = WiDiClient.ConnectedState.DISCONNECTED;
                    m_bPanOn = false;
                    s_bRadioOn = true;
                    m_b80211a = false;
                    m_bDnSInited = true;
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "MyWiFi_off.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 10:
                    m_ConnectedItem = null;
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_DisconnectedItem;
                    m_ConnectState = WiDiClient.ConnectedState.DISCONNECTED;
                    s_bRadioOn = true;
                    m_bPanOn = true;
                    // Pan on with no WPA2 makes InvalidSecurityVisibility visible and disables the
                    // scan button.
                    m_bNoWPA2 = true;
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Invalid_Security.png", 100, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 11:
                    m_bNoWPA2 = false;
                    // With no sort column chosen both fake adapters are paired, so the default
                    // order puts the 100-strength entry before the 70-strength one.
                    s_list = new List<WiDiClient>();
                    s_list.Add(new WiDiClient(0, WiDiClient.ConnectedState.DISCONNECTED, true, 100, 0, "My Living Room", "", "ZENTAVEL",
                        "192.168.0.100", "00-00-00-00-12-34", "1.0.56.0", "1.0.56.0", ""));
                    s_list.Add(new WiDiClient(1, WiDiClient.ConnectedState.DISCONNECTED, true, 70, 0, "My Bed Room", "", "ZENTAVEL",
                        "192.168.0.101", "00-00-00-00-56-78", "1.0.56.0", "1.0.56.0", ""));
                    SortList();
                    m_bScanning = false;
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Scan_with_Multiple_Adapters.png", 100, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 12:
                    // In this mode ConnectToClient skips the agent and only moves the first entry
                    // into the connecting state, leaving one entry in the list.
                    ConnectToClient(s_list[0]);
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Connecting_with_Multiple_Adapters.png", 100, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 13:
                    // Reproduces what DelayedConnectState does on success, without agent calls or
                    // navigation.
                    if (m_ConnectingAnimationTimer != null)
                        m_ConnectingAnimationTimer.Stop();

                    m_ConnectedItem.Paired = true;
                    TVIconOverlay.Opacity = 1;
                    m_ConnectState = m_ConnectedItem.State = WiDiClient.ConnectedState.CONNECTED;
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_ConnectedItem;
                    ConnectedClient.ContextMenu = ConnectedMenu;
                    MainWindow.s_MainWnd.SetConnectedIcon();
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Connected_with_Multiple_Adapters.png", 100, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 14:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("VideoOverscanAdjustment.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Video_Overscan_Adjustment.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 15:
                    AudioTest.s_bPlay = true;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("AudioTest.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Audio_Test_with_play.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 16:
                    Props.s_bFWUpdate = false;
                    // Static settings on the target page class are chosen before navigating to it,
                    // here the adapter tab without the firmware update option.
                    Props.s_PropertyTab = Props._PropertiesTab.ADAPTER;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("Properties.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Adapter_Properties_without_fwupdate.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 17:
                    AudioTest.s_bPlay = false;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("AudioTest.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Audio_Test_wtih_stop.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 18:

                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("FirmwareUpdate.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Firmware_Update.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 19:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("About.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "About.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 20:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(this);
                    FirmwareUpdate.s_nScreenState = 1;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("FirmwareUpdate.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Firmware_Update_In_Progress.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 21:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("ConfirmFactoryReset.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Confirm_Factory_Reset.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 22:
                    FirmwareUpdate.s_nScreenState = 2;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("FirmwareUpdate.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Firmware_Update_Complete.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 23:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("FirstConnect.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Pin_Screen.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 24:
                    FirmwareUpdate.s_nScreenState = 3;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("FirmwareUpdate.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Firmware_Update_Successful.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;
                case 25:
                    FirstConnect.s_bWrongPin = true;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("FirstConnect.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Pin_Screen.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 26:
                    FirmwareUpdate.s_nScreenState = 4;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("FirmwareUpdate.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Firmware_Update_Start_Failed.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 27:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("UnsupportedHardware.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Unsupported_Hardware.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 28:
                    FirmwareUpdate.s_nScreenState = 5;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("FirmwareUpdate.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Firmware_Update_Failed.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 29:
                    UnsupportedAudioMode.s_nSampleSize = 16;
                    UnsupportedAudioMode.s_nSampleRate = 96000;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("UnsupportedAudioMode.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "UnsupportedAudioMode(Studio-Quality).png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 30:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("StreamFailed.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Stream_Setup_Failed.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 31:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("SwitchableGraphics.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Switchable_Graphics.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 32:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("ConfirmYesNo.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Confirm_Yes_No.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                // Each following window step closes s_Msg before replacing it, so s_Msg must hold
                // an open window when that step runs.
                case 33:
                    s_Msg = new CatchAllErrorMessage();
                    s_Msg.Show();

                    MainWindow.s_MainWnd.Snapshot(s_Msg, "Catch_All_Error.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 34:
                    s_Msg.Close();
                    s_Msg = null;

                    s_Msg = new ResolutionChanged();
                    s_Msg.Show();

                    MainWindow.s_MainWnd.Snapshot(s_Msg, "Resolution_Changed.png", 1500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 35:
                    s_Msg.Close();
                    s_Msg = null;

                    s_Msg = new UnableToStartMyWiFi();
                    s_Msg.Show();

                    MainWindow.s_MainWnd.Snapshot(s_Msg, "Unable_To_Start_My_WiFi.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 36:
                    s_Msg.Close();
                    s_Msg = null;

                    s_Msg = new WirelessAccessPointAMsg();
                    s_Msg.Show();

                    MainWindow.s_MainWnd.Snapshot(s_Msg, "5_GHz_Access_Point.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 37:
                    s_Msg.Close();
                    s_Msg = null;

                    // Snapshot is requested before MessageBox.Show because that call blocks this
                    // handler until the box is dismissed; the MsgBox steps that follow use the
                    // same order.
                    MainWindow.s_MainWnd.Snapshot(s_Msg, "Guest_Account_Not_Supported.png", 500, m_AllScreenShots);

                    GuestAccountNotSupported msg = new GuestAccountNotSupported();
                    System.Windows.MessageBox.Show(msg.Msg.Text, msg.Title, MessageBoxButton.OK, MessageBoxImage.None, System.Windows.MessageBoxResult.OK, msg.FlowDirection == System.Windows.FlowDirection.LeftToRight ? System.Windows.MessageBoxOptions.None : System.Windows.MessageBoxOptions.RightAlign | System.Windows.MessageBoxOptions.RtlReading);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 38:
                    MainWindow.s_MainWnd.Snapshot(null, "ADAPTER_NAME_CANNOT_BE_EMPTY.png", 500, m_AllScreenShots);
                    MsgBox.ADAPTER_NAME_CANNOT_BE_EMPTY();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 39:
                    MainWindow.s_MainWnd.Snapshot(null, "ADAPTER_PROPERTIES_OPTIONS_CHANGED.png", 500, m_AllScreenShots);
                    MsgBox.ADAPTER_PROPERTIES_OPTIONS_CHANGED();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 40:
                    MainWindow.s_MainWnd.Snapshot(null, "APPLICATION_WILL_NOW_BE_SHUTDOWN.png", 500, m_AllScreenShots);
                    MsgBox.APPLICATION_WILL_NOW_BE_SHUTDOWN();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 41:
                    MainWindow.s_MainWnd.Snapshot(null, "ADAPTER_PAIRINGS_DELETED.png", 500, m_AllScreenShots);
                    MsgBox.ADAPTER_PAIRINGS_DELETED();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 42:
                    MainWindow.s_MainWnd.Snapshot(null, "MYWIFI_TURNED_OFF.png", 500, m_AllScreenShots);
                    MsgBox.MYWIFI_TURNED_OFF();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 43:
                    MainWindow.s_MainWnd.Snapshot(null, "MYWIFI_NOT_ENABLED.png", 500, m_AllScreenShots);
                    MsgBox.MYWIFI_NOT_ENABLED();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 44:
                    MainWindow.s_MainWnd.Snapshot(null, "UNABLE_TO_START_MYWIFI.png", 500, m_AllScreenShots);
                    MsgBox.UNABLE_TO_START_MYWIFI();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 45:
                    MainWindow.s_MainWnd.Snapshot(null, "UNABLE_TO_LOAD_MYWIFI.png", 500, m_AllScreenShots);
                    MsgBox.UNABLE_TO_LOAD_MYWIFI();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 46:
                    MainWindow.s_MainWnd.Snapshot(null, "CONNECTING_WILL_DISCONNECT_CURRENT.png", 500, m_AllScreenShots);
                    MsgBox.CONNECTING_WILL_DISCONNECT_CURRENT();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 47:
                    MainWindow.s_MainWnd.Snapshot(null, "NO_AUDIO_DEVICE_DETECTED.png", 500, m_AllScreenShots);
                    MsgBox.NO_AUDIO_DEVICE_DETECTED();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 48:
                    MainWindow.s_MainWnd.Snapshot(null, "AUDIO_DEVICE_OPEN_FAILED.png", 500, m_AllScreenShots);
                    MsgBox.AUDIO_DEVICE_OPEN_FAILED();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 49:
                    MainWindow.s_MainWnd.Snapshot(null, "AUDIO_REQUIREMENTS.png", 500, m_AllScreenShots);
                    MsgBox.AUDIO_REQUIREMENTS(3200, 16);

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 50:
                    MainWindow.s_MainWnd.Snapshot(null, "AUDIO_ISSUE_ENCOUNTERED.png", 500, m_AllScreenShots);
                    MsgBox.AUDIO_ISSUE_ENCOUNTERED();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 51:
                    MainWindow.s_MainWnd.Snapshot(null, "AUDIO_SETTINGS_CHANGED.png", 500, m_AllScreenShots);
                    MsgBox.AUDIO_SETTINGS_CHANGED();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 52:
                    MainWindow.s_MainWnd.Snapshot(null, "AUDIO_MODE_CHANGE_EXCEPTION.png", 500, m_AllScreenShots);
                    MsgBox.AUDIO_MODE_CHANGE_EXCEPTION();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 53:
                    MainWindow.s_MainWnd.Snapshot(null, "AUDIO_MODE_CHECK_EXCEPTION.png", 500, m_AllScreenShots);
                    MsgBox.AUDIO_MODE_CHECK_EXCEPTION();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 54:
                    MainWindow.s_MainWnd.Snapshot(null, "AUDIO_MUTE_TAMPERING.png", 500, m_AllScreenShots);
                    MsgBox.AUDIO_MUTE_TAMPERING();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 55:
                    MainWindow.s_MainWnd.Snapshot(null, "AUDIO_VOLUME_TAMPERING.png", 500, m_AllScreenShots);
                    MsgBox.AUDIO_VOLUME_TAMPERING();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 56:
                    MainWindow.s_MainWnd.Snapshot(null, "UNEXPECTED_AUDIO_ERROR.png", 500, m_AllScreenShots);
                    MsgBox.UNEXPECTED_AUDIO_ERROR();

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 57:
                    MainWindow.s_MainWnd.Snapshot(null, "UNABLE_TO_LOCATE_HELP_FILE.png", 500, m_AllScreenShots);
                    MsgBox.UNABLE_TO_LOCATE_HELP_FILE(MainWindow.s_strHelpFile);

                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 58:
                    // An empty list, radio and pan on, no scan and no invalid security satisfy
                    // every condition of DiscoveryNoDevicesVisibility, so the no-adapters message
                    // is captured.
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(this);
                    m_ConnectedItem = null;
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_DisconnectedItem;
                    m_ConnectState = WiDiClient.ConnectedState.DISCONNECTED;
                    s_bRadioOn = m_bPanOn = true;
                    m_bNoWPA2 = m_bScanning = m_bInitiatedScanning = false;
                    s_list = new List<WiDiClient>();
                    SortList();
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "No_Adapter_Detected.png", 200, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 59:
                    s_list = new List<WiDiClient>();
                    s_list.Add(new WiDiClient(0, WiDiClient.ConnectedState.DISCONNECTED, true, 100, 0, "My Living Room", "", "ZENTAVEL",
                        "192.168.0.100", "00-00-00-00-12-34", "1.0.56.0", "1.0.56.0", ""));
                    SortList();
                    // m_bAutoConnecting switches the connecting item's status to the
                    // auto-connecting text. This step and the next five hand m_ScreenShots to
                    // Snapshot; when that timer ticks, ScreenShots sees a number above 8 and, in
                    // all-screens mode, starts a new m_AllScreenShots timer that brings control
                    // back here.
                    m_bAutoConnecting = true;
                    ConnectToClient(s_list[0]);
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Status_Auto_Connecting.png", 100, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 60:
                    // Full-screen screen shots
                    MainWindow.ShowFullScreen();
                    MainWindow.s_MainWnd.Cursor = System.Windows.Input.Cursors.Arrow;
                    m_DisconnectedItem.Scanning = false;
                    s_list = new List<WiDiClient>();
                    s_list.Add(new WiDiClient(0, WiDiClient.ConnectedState.DISCONNECTED, true, 100, 0, "My Living Room", "", "ZENTAVEL",
                        "192.168.0.100", "00-00-00-00-12-34", "1.0.56.0", "1.0.56.0", ""));
                    s_list.Add(new WiDiClient(1, WiDiClient.ConnectedState.DISCONNECTED, true, 70, 0, "My Bed Room", "", "ZENTAVEL",
                        "192.168.0.101", "00-00-00-00-56-78", "1.0.56.0", "1.0.56.0", ""));
                    SortList();
                    // Column widths are doubled for the full-screen capture and halved again in
                    // the next step.
                    GidColumnType.Width = GidColumnType.Width * 2;
                    GidColumnName.Width = GidColumnName.Width * 2;
                    GidColumnID.Width = GidColumnID.Width * 2;
                    GidColumnBrand.Width = GidColumnBrand.Width * 2;
                    GidColumnSig.Width = GidColumnSig.Width * 2;

                    m_bScanning = false;
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_DisconnectedItem;
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Home_Screen_With_Expanded_Columns.png", 100, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 61:
                    MainWindow.ShowNormal();
                    GidColumnType.Width = GidColumnType.Width / 2;
                    GidColumnName.Width = GidColumnName.Width / 2;
                    GidColumnID.Width = GidColumnID.Width / 2;
                    GidColumnBrand.Width = GidColumnBrand.Width / 2;
                    GidColumnSig.Width = GidColumnSig.Width / 2;


                    MainWindow.s_MainWnd.ShowHelpMenu();

                    MainWindow.s_MainWnd.Snapshot(null, "Help_Menu.png", 600, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 62:
                    MainWindow.ShowNormal();
                    MainWindow.s_MainWnd.ShowPropertiesMenu();

                    MainWindow.s_MainWnd.Snapshot(null, "Properties_Menu.png", 600, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 63:
                    ConnectedClient.Visibility = Visibility.Visible;
                    // Opens the connected item's menu at an absolute position so it appears
                    // without a mouse click.
                    ConnectedMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
                    ConnectedMenu.IsOpen = true;

                    MainWindow.s_MainWnd.Snapshot(null, "Connected_Item_Menu.png", 200, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 64:
                    // Selects the first row so the list item menu opens for it, placed above the
                    // list.
                    ClientList.SelectedIndex = 0;
                    ContextMenu cm = ClientList.FindResource("ItemContextMenu") as ContextMenu;
                    cm.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
                    cm.IsOpen = true;

                    MainWindow.s_MainWnd.Snapshot(null, "List_Item_Menu.png", 200, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 65:
                    UnsupportedAudioMode.s_nSampleSize = 16;
                    UnsupportedAudioMode.s_nSampleRate = 44100;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("UnsupportedAudioMode.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "UnsupportedAudioMode(CD-Quality).png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 66:
                    VideoOverscanAdjustment.s_strReturnTo = " ";
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("VideoOverscanAdjustment.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Video_Overscan_Adjustment_Continue.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 67:
                    MainWindow.s_MainWnd.Snapshot(null, "AUTO_CONNECT_ADAPTER_CHANGED.png", 500, m_AllScreenShots);
                    MsgBox.AUTO_CONNECT_ADAPTER_CHANGED();

                    EntryPoint.s_nScreenShotNumber++;
                    return;
                case 68:
                    UnsupportedAudioMode.s_nSampleSize = 16;
                    UnsupportedAudioMode.s_nSampleRate = 48000;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("UnsupportedAudioMode.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "UnsupportedAudioMode(DVD-Quality).png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 69:
                    AudioNotification.s_nNotification = (int)_tagAudioNotifications.AUDIO_IN_USE;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("AudioNotification.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Audio_Src_Filter_Warn_No_Audio.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 70:
                    s_Msg = null;

                    s_Msg = new CanYouSeeTheRemoteDisplay();
                    s_Msg.Show();

                    MainWindow.s_MainWnd.Snapshot(s_Msg, "CanYouSeeTheRemoteDisplay.png", 2000, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 71:
                    s_Msg.Close();
                    s_Msg = null;

                    s_Msg = new NewFirmwareAvailable();
                    s_Msg.Show();

                    MainWindow.s_MainWnd.Snapshot(s_Msg, "NewFirmwareAvailable.png", 2000, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 72:
                    s_Msg.Close();
                    s_Msg = null;

                    // Clearing ItemsSource and marking radio and pan off makes RadioOffVisibility
                    // visible and disables scanning for the capture.
                    ClientList.ItemsSource = null;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("UnsupportedAudioMode.xaml", UriKind.Relative));
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(this);
                    m_ConnectedItem = null;
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_DisconnectedItem;
                    m_ConnectState = WiDiClient.ConnectedState.DISCONNECTED;
                    m_bPanOn = false;
                    s_bRadioOn = false;
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Wireless_off.png", 200, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 73:
                    Props.s_bFWUpdate = false;
                    Props.s_PropertyTab = Props._PropertiesTab.ADAPTER;
                    s_HomePage.m_ConnectState = WiDiClient.ConnectedState.NONE;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("Properties.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Adapter_Properties_not_connected.png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 74:
                    s_Msg = null;

                    s_Msg = new UnsupportedAudioModePopup(96000, 16);
                    s_Msg.Show();

                    MainWindow.s_MainWnd.Snapshot(s_Msg, "UnsupportedAudioModePopup(Studio-Quality).png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 75:
                    s_Msg = null;

                    s_Msg = new UnsupportedAudioModePopup(48000, 16);
                    s_Msg.Show();

                    MainWindow.s_MainWnd.Snapshot(s_Msg, "UnsupportedAudioModePopup(DVD-Quality).png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 76:
                    s_Msg = null;

                    s_Msg = new UnsupportedAudioModePopup(44100, 16);
                    s_Msg.Show();

                    MainWindow.s_MainWnd.Snapshot(s_Msg, "UnsupportedAudioModePopup(CD-Quality).png", 500, m_AllScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                // After the last numbered step the remaining popup is closed, the window is
                // restored, the adapter screen images are written, and the application exits with
                // code 0 whatever CreateAdapterScreens returned.
                default:
                    s_Msg.Close();

                    MainWindow.ShowNormal();

                    CreateAdapterScreens();
                    m_ConnectState = WiDiClient.ConnectedState.DISCONNECTED;
                    System.Windows.Application.Current.Shutdown(0);
                    return;
            }
        }

        /// <summary>
        /// First screenshot sequence, started from Page_Loaded: steps 0 to 8 stage scanning,
        /// connecting, connected and several pages for capture. Afterwards it either hands over to
        /// AllScreenShots in all-screens mode or composites the captures into the final images and
        /// exits.
        /// </summary>
        private void ScreenShots(object sender, EventArgs e)
        {
            m_ScreenShots.Stop();
            String strAdapterBrand = "";
            // Only all-screens mode shows the hard-coded brand; help-screens mode leaves it empty.
            if (EntryPoint.s_bAllScreens)
                strAdapterBrand = "ZENTAVEL";
            switch (EntryPoint.s_nScreenShotNumber)
            {
                case 0:
                    // Mirrors the list reset that Rescan performs, without calling the agent, so
                    // the scanning status is captured.
                    MainWindow.ShowNormal();
                    m_bInitiatedScanning = true;

                    s_nSelectedItem = ClientList.SelectedIndex;
                    if (s_nSelectedItem >= 0)
                    {
                        m_strSelectedMac = s_list[s_nSelectedItem].MACAddress;
                    }
                    ClientList.ItemsSource = null;
                    m_DisconnectedItem.Scanning = true;
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_DisconnectedItem;
                    s_list = new List<WiDiClient>();
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_DisconnectedItem;
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Scanning_for_adapters.png", 200, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;
                case 1:
                    m_DisconnectedItem.Scanning = false;
                    s_list = new List<WiDiClient>();
                    s_list.Add(new WiDiClient(0, WiDiClient.ConnectedState.DISCONNECTED, true, 100, 0, "My Living Room", "", strAdapterBrand,
                        "192.168.0.100", "00-00-00-00-12-34", "1.0.56.0", "1.0.56.0", ""));
                    SortList();
                    m_bScanning = false;
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_DisconnectedItem;
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Status_No_Adapter_Connected.png", 200, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 2:
                    // Same staging as the connecting and connected steps of the second sequence,
                    // with longer capture delays.
                    ConnectToClient(s_list[0]);
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Status_Connecting.png", 200, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 3:
                    if (m_ConnectingAnimationTimer != null)
                        m_ConnectingAnimationTimer.Stop();

                    m_ConnectedItem.Paired = true;
                    TVIconOverlay.Opacity = 1;
                    m_ConnectState = m_ConnectedItem.State = WiDiClient.ConnectedState.CONNECTED;
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_ConnectedItem;
                    ConnectedClient.ContextMenu = ConnectedMenu;
                    MainWindow.s_MainWnd.SetConnectedIcon();
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Connected.png", 200, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 4:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("FirstConnect.xaml", UriKind.Relative));
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Security_Code.png", 200, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 5:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("RenameOnConnect.xaml", UriKind.Relative));
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Rename_Adapter.png", 200, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 6:
                    Props.s_bFWUpdate = false;
                    Props.s_PropertyTab = Props._PropertiesTab.APPLICATION;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("Properties.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Application_Properties.png", 1000, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 7:
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("ConnectVerification.xaml", UriKind.Relative));
                    RefreshButtonState();

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Finished_Connection.png", 200, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                case 8:
                    Props.s_bFWUpdate = true;
                    Props.s_PropertyTab = Props._PropertiesTab.ADAPTER;
                    MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("Properties.xaml", UriKind.Relative));

                    MainWindow.s_MainWnd.Snapshot(MainWindow.s_MainWnd, "Adapter_Properties_with_fwupdate.png", 1000, m_ScreenShots);
                    EntryPoint.s_nScreenShotNumber++;
                    return;

                default:
                    if (EntryPoint.s_bAllScreens)
                    {
                        // A fresh timer is built each time this branch runs, because earlier
                        // AllScreenShots steps may return here through m_ScreenShots.
                        m_AllScreenShots = new DispatcherTimer();
                        m_AllScreenShots.Interval = new TimeSpan(0, 0, 0, 0, 100);
                        m_AllScreenShots.Tick += new EventHandler(AllScreenShots);
                        m_AllScreenShots.Start();
                        return;
                    }

                    // The steps form one else-if chain, so each image is produced only if every
                    // earlier one succeeded, and the first failure is logged and ends the chain.
                    // The first two place the earlier captures Connected.png and
                    // Finished_Connection.png onto desktop.png two folders above the save path.
                    if (!RenderImageCenteredOnAnother(
                        EntryPoint.s_strSaveScreenPath + @"\..\..\" + "desktop.png",
                        EntryPoint.s_strSaveScreenPath + @"\" + "Connected.png",
                        EntryPoint.s_strSaveScreenPath + @"\" + "Wireless_Display_Connected_with_Windows_Desktop.jpg",
                        System.Drawing.Imaging.ImageFormat.Jpeg, 80))
                        Utils.logMsg("Failed creating Wireless_Display_Connected_with_Windows_Desktop.jpg");
                    else if (!RenderImageCenteredOnAnother(
                        EntryPoint.s_strSaveScreenPath + @"\..\..\" + "desktop.png",
                        EntryPoint.s_strSaveScreenPath + @"\" + "Finished_Connection.png",
                        EntryPoint.s_strSaveScreenPath + @"\" + "Successful_Connection_With_Windows_Desktop.jpg",
                        System.Drawing.Imaging.ImageFormat.Jpeg, 80))
                        Utils.logMsg("Failed creating Successful_Connection_With_Windows_Desktop.jpg");
                    else if (!CreateReadyToStartScreen(
                        EntryPoint.s_strSaveScreenPath + @"\..\..\" + "tv_welcome_background.png",
                        false, //bIncludeBrandBanner
                        "ADAPTER_FONT_NAME",
                        "ADAPTER_STATUS_READY",
                        "My Living Room",
                        "1234",
                        EntryPoint.s_strSaveScreenPath + @"\" + "Status_Ready_for_Connection.jpg",
                        System.Drawing.Imaging.ImageFormat.Jpeg, 80))
                        Utils.logMsg("Failed creating Status_Ready_for_Connection.jpg");

                    else if (!CreateReadyToStartScreen(
                        EntryPoint.s_strSaveScreenPath + @"\..\..\" + "tv_welcome_background2.png",
                        false, //bIncludeBrandBanner
                        "ADAPTER_FONT_NAME",
                        "ADAPTER_STATUS_CONNECTING",
                        "",
                        "",
                        EntryPoint.s_strSaveScreenPath + @"\" + "Status_Connecting.jpg",
                        System.Drawing.Imaging.ImageFormat.Jpeg, 80))
                        Utils.logMsg("Failed creating Status_Connecting.jpg");

                    else if (!CreateReadyToStartScreen(
                        EntryPoint.s_strSaveScreenPath + @"\..\..\" + "tv_welcome_background2.png",
                        false, //bIncludeBrandBanner
                        "ADAPTER_FONT_NAME",
                        "ADAPTER_STATUS_CONNECTED",
                        "",
                        "",
                        EntryPoint.s_strSaveScreenPath + @"\" + "Status_Connected_Please_Wait.jpg",
                        System.Drawing.Imaging.ImageFormat.Jpeg, 80))
                        Utils.logMsg("Failed creating Status_Connected_Please_Wait.jpg");

                    else if (!CreateSecurityCodeScreen(
                        false, //bIncludeBrandBanner
                        "ADAPTER_FONT_NAME",
                        "5555",
                        EntryPoint.s_strSaveScreenPath + @"\" + "Security_Code.jpg",
                        System.Drawing.Imaging.ImageFormat.Jpeg, 80))
                        Utils.logMsg("Failed creating Security_Code.jpg");

                    else if (!CreateReadyToStartScreen(
                        EntryPoint.s_strSaveScreenPath + @"\..\..\" + "tv_welcome_background2.png",
                        true, //bIncludeBrandBanner
                        "ADAPTER_FONT_NAME",
                        "ADAPTER_SECURITY_SUCCESFUL",
                        "",
                        "",
                        EntryPoint.s_strSaveScreenPath + @"\" + "Security_Configuration_Successful.jpg",
                        System.Drawing.Imaging.ImageFormat.Jpeg, 80))
                        Utils.logMsg("Failed creating Security_Configuration_Successful.jpg");

                    // Exits with code 0 even when a step in the chain failed.
                    m_ConnectState = WiDiClient.ConnectedState.DISCONNECTED;
                    System.Windows.Application.Current.Shutdown(0);
                    return;
            }
        }

        /// <summary>
        /// Writes the adapter screen images: a bitmap splash in the parent of the save path and a
        /// set of JPEGs in it, from backgrounds in the current directory. It stops at the first
        /// failure, logs which file failed and returns false; Page_Loaded passes -1 to Shutdown in
        /// that case.
        /// </summary>
        private bool CreateAdapterScreens()
        {
            if (!RenderImageCenteredOnAnother(
                "tv_background.jpg",
                MainWindow.s_MsgBoxInst.FindResource("ADAPTER_BRAND_BANNER") as String,
                EntryPoint.s_strSaveScreenPath + @"\..\" + "splash.bmp",
                System.Drawing.Imaging.ImageFormat.Bmp, 0))
            {
                Utils.logMsg("Failed creating splash.bmp");
                return false;
            }
            if (!CreateReadyToStartScreen(
                "tv_welcome_background.png",
                true, //bIncludeBrandBanner
                "ADAPTER_FONT_NAME",
                "ADAPTER_STATUS_READY",
                "",
                "",
                EntryPoint.s_strSaveScreenPath + @"\" + "tv_default.jpg",
                System.Drawing.Imaging.ImageFormat.Jpeg, 90))
            {
                Utils.logMsg("Failed creating tv_default.jpg");
                return false;
            }
            if (!CreateReadyToStartScreen(
                "tv_welcome_background2.png",
                true, //bIncludeBrandBanner
                "ADAPTER_FONT_NAME",
                "ADAPTER_STATUS_CONNECTING",
                "",
                "",
                EntryPoint.s_strSaveScreenPath + @"\" + "tv_connecting.jpg",
                System.Drawing.Imaging.ImageFormat.Jpeg, 80))
            {
                Utils.logMsg("Failed creating tv_connecting.jpg");
                return false;
            }
            if (!CreateReadyToStartScreen(
                "tv_welcome_background2.png",
                true, //bIncludeBrandBanner
                "ADAPTER_FONT_NAME",
                "ADAPTER_STATUS_CONNECTED",
                "",
                "",
                EntryPoint.s_strSaveScreenPath + @"\" + "tv_connected.jpg",
                System.Drawing.Imaging.ImageFormat.Jpeg, 80))
            {
                Utils.logMsg("Failed creating tv_connected.jpg");
                return false;
            }
            if (!CreateSecurityCodeScreen(
                true, //bIncludeBrandBanner
                "ADAPTER_FONT_NAME",
                "",
                EntryPoint.s_strSaveScreenPath + @"\" + "tv_pincode.jpg",
                System.Drawing.Imaging.ImageFormat.Jpeg, 80))
            {
                Utils.logMsg("Failed creating tv_pincode.jpg");
                return false;
            }
            if (!CreateReadyToStartScreen(
                "tv_welcome_background2.png",
                true, //bIncludeBrandBanner
                "ADAPTER_FONT_NAME",
                "ADAPTER_SECURITY_SUCCESFUL",
                "",
                "",
                EntryPoint.s_strSaveScreenPath + @"\" + "tv_securitysuccessful.jpg",
                System.Drawing.Imaging.ImageFormat.Jpeg, 80))
            {
                Utils.logMsg("Failed creating tv_securitysuccessful.jpg");
                return false;
            }
            // The error screens use no banner and JPEG quality 70, against 80 or 90 for the status
            // screens.
            if (!CreateCenteredMessageScreen(
                false, //bIncludeBrandBanner
                "ADAPTER_FONT_NAME",
                "ADAPTER_CONNECTION_FAILED",
                EntryPoint.s_strSaveScreenPath + @"\" + "tv_connection_attempt_failed.jpg",
                System.Drawing.Imaging.ImageFormat.Jpeg, 70))
            {
                Utils.logMsg("Failed creating tv_connection_attempt_failed.png");
                return false;
            }
            if (!CreateCenteredMessageScreen(
                false, //bIncludeBrandBanner
                "ADAPTER_FONT_NAME",
                "ADAPTER_UPDATING_ADAPTER",
                EntryPoint.s_strSaveScreenPath + @"\" + "tv_update.jpg",
                System.Drawing.Imaging.ImageFormat.Jpeg, 70))
            {
                Utils.logMsg("Failed creating tv_update.png");
                return false;
            }
            if (!CreateCenteredMessageScreen(
                false, //bIncludeBrandBanner
                "ADAPTER_FONT_NAME",
                "ADAPTER_DHCP_FAILED",
                EntryPoint.s_strSaveScreenPath + @"\" + "tv_dhcpipfailure.jpg",
                System.Drawing.Imaging.ImageFormat.Jpeg, 70))
            {
                Utils.logMsg("Failed creating tv_dhcpipfailure.png");
                return false;
            }
            if (!CreateCenteredMessageScreen(
                false, //bIncludeBrandBanner
                "ADAPTER_FONT_NAME",
                "ADAPTER_STARTUP_FAILED",
                EntryPoint.s_strSaveScreenPath + @"\" + "tv_error.jpg",
                System.Drawing.Imaging.ImageFormat.Jpeg, 70))
            {
                Utils.logMsg("Failed creating tv_error.png");
                return false;
            }
            if (!CreateCenteredMessageScreen(
                false, //bIncludeBrandBanner
                "ADAPTER_FONT_NAME",
                "ADAPTER_UPDATE_FAILED",
                EntryPoint.s_strSaveScreenPath + @"\" + "tv_updatefailed.jpg",
                System.Drawing.Imaging.ImageFormat.Jpeg, 70))
            {
                Utils.logMsg("Failed creating tv_updatefailed.png");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on every navigation back to this page, not only the first, and takes one path:
        /// finishing a first connection, starting a screenshot sequence, writing adapter screens
        /// and exiting, or the normal startup checks.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Coming back from the verification or rename page ends the first-connection flow: the
            // firmware check runs now, and auto-hide waits if that check offered an update.
            if (s_PageIdFrom == PageId.CONNECT_VERIFICATION || s_PageIdFrom == PageId.RENAME_ON_CONNECT)
            {
                s_PageIdFrom = PageId.HOME_PAGE;
                CheckForFirmwareUpdate();
                if (!m_bDelayHide) 
                    AutoHide();
            }
            else if (EntryPoint.s_bHelpScreens || EntryPoint.s_bAllScreens)
            {
                // Only the first load starts the sequence; later navigations back here during it
                // must not start another timer.
                if (EntryPoint.s_nScreenShotNumber == 0)
                {
                    m_bPanOn = true;
                    m_ScreenShots = new DispatcherTimer();
                    m_ScreenShots.Interval = new TimeSpan(0, 0, 0, 0, 100);
                    m_ScreenShots.Tick += new EventHandler(ScreenShots);
                    m_ScreenShots.Start();
                }
            }
            else if (EntryPoint.s_bAdapterScreens)
            {
                if (!CreateAdapterScreens())
                    System.Windows.Application.Current.Shutdown(-1);
                System.Windows.Application.Current.Shutdown(0);
            }
            else
            {
                if (s_bFirst)
                {
                    // Either source of unsupported hardware, the constructor's HRESULT or an
                    // InvalidHardware registry value of "yes", sends the user to that page, and
                    // both may navigate.
                    if (m_bUnsupportedHardware && NavigationService != null)
                    {
                        NavigationService.Navigate(new Uri("UnsupportedHardware.xaml", UriKind.Relative));
                    }

                    RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\" + MainWindow.s_CompanyName + @"\" + MainWindow.s_RegProductName);
                    if (regkey != null)
                    {
                        String str = (string)regkey.GetValue("InvalidHardware", "no");
                        if (str == "yes")
                        {
                            if (NavigationService != null)
                            {
                                NavigationService.Navigate(new Uri("UnsupportedHardware.xaml", UriKind.Relative));
                            }
                        }
                    }

                    s_bFirst = false;
                }

                // The audio check runs once per process; a format flag of 0 opens the unsupported
                // audio page with the reported rate and sample size, and any exception is treated
                // as audio in use.
                if (!s_bAudioModeCheck)
                {
                    s_bAudioModeCheck = true;
                    try
                    {
                        int fNewFormat = 0;

                        int nSampleRate, nNumberOfChannels, nSampleSize;
                        m_Agent.CheckAudioMode(out fNewFormat, out nSampleRate, out nNumberOfChannels, out nSampleSize);
                        if (fNewFormat == 0)
                        {
                                UnsupportedAudioMode.s_nSampleRate = nSampleRate;
                                UnsupportedAudioMode.s_nSampleSize = nSampleSize;
                                if (NavigationService != null)
                                {
                                    NavigationService.Navigate(new Uri("UnsupportedAudioMode.xaml", UriKind.Relative));
                                }
                        }
                    }
                    catch
                    {
                        AudioNotification.s_nNotification = (int)_tagAudioNotifications.AUDIO_IN_USE;
                        if (NavigationService != null)
                        {
                            NavigationService.Navigate(new Uri("AudioNotification.xaml", UriKind.Relative));
                        }
                    }
                }
            }

            RefreshButtonState();
        }

        /// <summary>
        /// Counts a connection in progress as connected.
        /// </summary>
        public Boolean IsConnected()
        {
            if (WiDiClient.ConnectedState.CONNECTED == m_ConnectState || WiDiClient.ConnectedState.CONNECTING == m_ConnectState)
                return true;

            return false;
        }

        public void Shutdown()
        {
            EntryPoint.s_bShuttingDown = true; // to prevent re-entry back into this page

            // Only while connected or connecting, the list is unbound and the agent is asked to
            // disconnect the current adapter and shut down synchronously; errors are reported.
            if (WiDiClient.ConnectedState.CONNECTED == m_ConnectState || WiDiClient.ConnectedState.CONNECTING == m_ConnectState)
            {
                ClientList.ItemsSource = null;

                try
                {
                    m_Agent.SyncDisconnectAndShutdown(m_ConnectedItem.Id);
                }
                catch (Exception exc)
                {
                    Utils.HandleException(exc);
                }
            }
        }

        /// <summary>
        /// The list is emptied only after the agent deleted every profile; the ListView is unbound
        /// rather than rebound, so it shows nothing until the next rebind.
        /// </summary>
        public void DeleteAllProfiles()
        {
            try
            {
                m_Agent.DeleteAllProfiles();
                ClientList.ItemsSource = null;
                lock (this)
                {
                    s_list = new List<WiDiClient>();
                }
            }
            catch (Exception exc)
            {
                Utils.HandleException(exc);
            }
        }

        /// <summary>
        /// Deletes the selected adapter's profile and marks the item unpaired; the list shows the
        /// change only on its next rebind, because WiDiClient raises no change notifications.
        /// </summary>
        public void DeleteCurrentProfile()
        {
            if (s_nSelectedItem < s_list.Count)
            {
                try
                {
                    m_Agent.DeleteProfile(s_list[s_nSelectedItem].Id);
                    s_list[s_nSelectedItem].Paired = false;
                }
                catch (Exception exc)
                {
                    Utils.HandleException(exc);
                }
            }
        }

        /// <summary>
        /// Sends the name only when it differs from the current one; the local name is updated
        /// before the agent call, so after a failed call the item keeps the new name.
        /// </summary>
        public void UpdateConnectedAdapterProperties(String strName)
        {
            try
            {
                Boolean fChanged = false;

                if (m_ConnectedItem.AdapterName != strName)
                {
                    m_ConnectedItem.AdapterName = strName;
                    fChanged = true;
                }

                if (fChanged)
                {
                    m_Agent.put_AdapterName(m_ConnectedItem.Id, m_ConnectedItem.AdapterName);
                }
            }
            catch (Exception exc)
            {
                Utils.HandleException(exc);
            }
        }

        /// <summary>
        /// Unbinds the ListView and replaces s_list, discarding all entries.
        /// </summary>
        public void ResetList()
        {
            ClientList.ItemsSource = null;
            lock (this)
            {
                s_list = new List<WiDiClient>();
            }
        }

        /// <summary>
        /// Both ignore their arguments and only refresh the bindings.
        /// </summary>
        private void Show(ref System.Windows.Controls.Button show, Boolean bEnable)
        {
            RefreshButtonState();
        }

        private void Hide(ref System.Windows.Controls.Button hide)
        {
            RefreshButtonState();
        }

        /// <summary>
        /// Scans s_list for the MAC and selects it; without a break the last match wins if a MAC
        /// appears twice. An empty MAC or no match leaves the selection unchanged, and setting
        /// SelectedIndex raises ClientList_SelectionChanged.
        /// </summary>
        private void SetSelection(String mac)
        {
            if (0 < mac.Length)
            {
                for (int i = 0; i < s_list.Count; ++i)
                {
                    if (s_list[i].MACAddress == mac)
                    {
                        s_nSelectedItem = i;
                        ClientList.SelectedIndex = s_nSelectedItem;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the page to the disconnected state after the agent reports a disconnect: timers
        /// stop, the former connected item goes back into s_list and is sorted and reselected, the
        /// placeholder is rebound and SetUnconnectedIcon runs. A switch requested by
        /// ConnectToDisplay is then started with m_client. Its caller skips it once m_ConnectState
        /// is already DISCONNECTED, which keeps the item from being added twice.
        /// </summary>
        private void SetAppToUnconnectedState()
        {
            m_ConnectState = WiDiClient.ConnectedState.DISCONNECTED;
            if (m_ConnectedItem != null)
                m_ConnectedItem.State = m_ConnectState;
            if(m_ConnectingAnimationTimer != null)
                m_ConnectingAnimationTimer.Stop();
            if(m_ConnectStateDelay != null)
                m_ConnectStateDelay.Stop();
            if(m_SignalQuality != null)
                m_SignalQuality.Stop();
            if(m_ConnectionTimeout != null)
                m_ConnectionTimeout.Stop();

            string mac = "";
            if (m_ConnectedItem != null)
            {
                mac = m_ConnectedItem.MACAddress;

                lock (this)
                {
                    s_list.Add(m_ConnectedItem);
                }
                SortList();
            }

            ClientList.ItemsSource = null;
            ClientList.ItemsSource = s_list;
            SetSelection(mac);
            HomePageGrid.DataContext = null;
            HomePageGrid.DataContext = m_DisconnectedItem;
            ConnectedClient.ContextMenu = null;
            MainWindow.s_MainWnd.SetUnconnectedIcon();
            RefreshButtonState();

            if (m_bConnectOnDisconnect)
            {
                m_bConnectOnDisconnect = false;

                ConnectToClient(m_client);
            }
        }

        /// <summary>
        /// May be called on any thread; Dispatcher.Invoke runs the same method on the UI thread and
        /// blocks the caller until the notification has been handled.
        /// </summary>
        public void AgentCallback(IntPtr id, IntPtr value)
        {
            if (this.CheckAccess())
                performAgentCallback(id, value);
            else
                this.Dispatcher.Invoke(new AgentCallbackDelegate(AgentCallback), new Object[] { id, value });
        }

        /// <summary>
        /// Turns an audio notification code into the matching message box; unknown codes show the
        /// unexpected error.
        /// </summary>
        private void AudioNotifications(IntPtr value)
        {
            switch ((_tagAudioNotifications)(int)value)
            {
                case _tagAudioNotifications.AUDIO_IN_USE:
                    MsgBox.NO_AUDIO_DEVICE_DETECTED();
                    break;
                case _tagAudioNotifications.AUDIO_DEVICE_TRANSITION:
                    MsgBox.AUDIO_DEVICE_OPEN_FAILED();
                    break;
                case _tagAudioNotifications.UNSUPPORTED_AUDIO_FORMAT:
                    try
                    {
                        int fNewFormat, nNumberOfChannels;
                        // The reported rate and bits go into fields for DelayUnsuppFormat; s_bUp
                        // is set before the timer starts, so further notifications within the
                        // one-second delay do not start a second popup.
                        s_HomePage.m_Agent.CheckAudioMode(out fNewFormat, out m_nSamplesPerSec, out nNumberOfChannels, out m_nBitsPerSample);
                        if (fNewFormat == 0)
                        {
                            if (!UnsupportedAudioModePopup.s_bUp)
                            {
                                UnsupportedAudioModePopup.s_bUp = true;
                                m_DelayUnsuppFormat = new DispatcherTimer();
                                m_DelayUnsuppFormat.Interval = TimeSpan.FromSeconds(c_nDelayUnsuppFormatPeriod);
                                m_DelayUnsuppFormat.Tick += new EventHandler(DelayUnsuppFormat);
                                m_DelayUnsuppFormat.Start();
                            }
                        }
                        else
                            MsgBox.AUDIO_ISSUE_ENCOUNTERED();
                    }
                    catch
                    {
                        MsgBox.AUDIO_MODE_CHANGE_EXCEPTION();
                    }

                    break;
                case _tagAudioNotifications.AUDIO_MODE_CHANGED:
                    try
                    {
                        int fNewFormat, nSampleRate, nNumberOfChannels, nSampleSize;
                        s_HomePage.m_Agent.CheckAudioMode(out fNewFormat, out nSampleRate, out nNumberOfChannels, out nSampleSize);
                        // Only a supported format of 44100 or 48000 Hz, two channels and 16 or 32
                        // bits shows the settings-changed message; any other supported
                        // combination, such as 48000 Hz with 24 bits, shows nothing, and an
                        // unsupported one shows the audio issue message.
                        if (fNewFormat == 1) // supported
                        {
                            if (nSampleRate == 48000 || nSampleRate == 44100)
                            {
                                if (nNumberOfChannels == 2)
                                {
                                    if (nSampleSize == 32 || nSampleSize == 16)
                                    {
                                        MsgBox.AUDIO_SETTINGS_CHANGED();
                                        break;
                                    }
                                }
                            }
                        }
                        else
                            MsgBox.AUDIO_ISSUE_ENCOUNTERED();
                    }
                    catch
                    {
                        MsgBox.AUDIO_MODE_CHECK_EXCEPTION();
                    }
                    break;
                case _tagAudioNotifications.AUDIO_MUTE_TAMPERING:
                    MsgBox.AUDIO_MUTE_TAMPERING();
                    break;
                case _tagAudioNotifications.AUDIO_VOLUME_TAMPERING:
                    MsgBox.AUDIO_VOLUME_TAMPERING();
                    break;
                default:
                    MsgBox.UNEXPECTED_AUDIO_ERROR();
                    break;
            }
        }

        /// <summary>
        /// Dispatches one agent notification on the UI thread, updating the flags, s_list and the
        /// connection state, and ends with RefreshButtonState; cases that return instead of break
        /// skip that refresh.
        /// </summary>
        protected void performAgentCallback(IntPtr id, IntPtr value)
        {
            switch ((Notify_Ids)(int)id)
            {
                case Notify_Ids.Device_Failed:
                    // A nonzero value leads to the unsupported hardware page; zero is ignored.
                    if (value != System.IntPtr.Zero) // Pan prevented installation
                    {
                        if (NavigationService != null)
                        {
                            NavigationService.Navigate(new Uri("UnsupportedHardware.xaml", UriKind.Relative));
                        }
                    }
                    break;

                case Notify_Ids.Topology_Configured:
                    // A nonzero value means radio on, and a repeat of the known state returns at
                    // once. Turning on changes nothing else here, while turning off clears any
                    // scan state, marks the pan off and empties the list.
                    bool bRadioOn = value.ToInt32() != 0;
                    if (bRadioOn == s_bRadioOn)
                        return;
                    s_bRadioOn = bRadioOn;
                    if (bRadioOn)
                    {
                    }
                    else
                    {
                        if (m_bScanning)
                        {
                            MainWindow.s_MainWnd.Cursor = System.Windows.Input.Cursors.Arrow;
                            m_DisconnectedItem.Scanning = false;
                            m_bScanning = false;
                        }
                        m_bPanOn = false;
                        ResetList();
                    }
                    break;

                case Notify_Ids.Pan_State:
                    // Value 0 means the pan stopped: scanning state, the list and the grid are
                    // reset to disconnected, while m_ConnectState is left unchanged.
                    if ((int)value == 0)
                    {
                        if (m_bScanning)
                        {
                            MainWindow.s_MainWnd.Cursor = System.Windows.Input.Cursors.Arrow;
                            m_DisconnectedItem.Scanning = false;
                            m_bScanning = false;
                        }
                        m_bPanOn = false;
                        ClientList.ItemsSource = null;
                        HomePageGrid.DataContext = null;
                        HomePageGrid.DataContext = m_DisconnectedItem;
                        lock (this)
                        {
                            s_list = new List<WiDiClient>();
                        }
                        break;
                    }

                    // A start notification while the pan is already marked on is ignored, so
                    // StartPan is not called again until the pan is marked off.
                    if (m_bPanOn)
                        break;

                    m_bNoWPA2 = false;
                    try
                    {
                        // Several HRESULTs simply return with the pan still marked off; no WPA2
                        // marks the pan on with invalid security, and 5 GHz shows a modal dialog.
                        // Any other failure is reported and falls through, so the pan is then
                        // marked on and a scan is scheduled.
                        m_Agent.StartPan(1);
                    }
                    catch (Exception exc)
                    {
                        int hr = Marshal.GetHRForException(exc);
                        if (hr == c_hrSoftRadioOff)
                            return;
                        else if (hr == c_hrRadioOff)
                            return;
                        else if (hr == c_hrCurrentProfileNoWPA2)
                        {
                            m_bPanOn = true;
                            m_bNoWPA2 = true;
                            RefreshButtonState();
                            return;
                        }
                        else if (hr == c_hrPanProfileLoadFailed)
                            return;
                        else if (hr == c_hrNoPanAdapter)
                            return;
                        else if (hr == c_hr5GHzNotSupported)
                        {
                            WirelessAccessPointAMsg msg = new WirelessAccessPointAMsg();
                            msg.ShowDialog();
                            m_bPanOn = false;
                            m_b80211a = true;
                            return;
                        }
                        else
                            Utils.HandleException(exc);
                    }
                    m_bPanOn = true;
                    // At most one delayed scan is pending; DelayedScan sets the field back to null
                    // when it fires.
                    if (null == m_ScanAfterEnableDelay)
                    {
                        m_ScanAfterEnableDelay = new DispatcherTimer();
                        m_ScanAfterEnableDelay.Interval = TimeSpan.FromSeconds(c_nDelayBeforeStartingScanAfterEnable);
                        m_ScanAfterEnableDelay.Tick += new EventHandler(DelayedScan);
                        m_ScanAfterEnableDelay.Start();
                    }
                    break;

                case Notify_Ids.Radio_Off:
                    if (!s_bRadioOn)
                        return;
                    s_bRadioOn = false;
                    m_bPanOn = false;
                    ResetList();
                    break;

                case Notify_Ids.QOS_Failed:
                    Utils.logMsg("Setting QOS options failed");
                    break;

                case Notify_Ids.Audio_Notification:
                    // The window is restored before any message box and made not topmost
                    // afterwards.
                    MainWindow.RestoreWindow();
                    AudioNotifications(value);
                    MainWindow.SetNotTopmost();
                    break;

                case Notify_Ids.Audio_Notification_End:
                    MainWindow.RestoreWindow();
                    // At the end of a mode change the agent thread is restarted; after an
                    // unsupported format it is restarted only when no popup is up.
                    // AudioNotifications then runs again for the same code.
                    switch ((_tagAudioNotifications)(int)value)
                    {
                        case _tagAudioNotifications.AUDIO_MODE_CHANGED:
                            try
                            {
                                m_Agent.RestartThread();
                            }
                            catch (Exception exc)
                            {
                                Utils.HandleException(exc);
                            }
                            break;
                        case _tagAudioNotifications.UNSUPPORTED_AUDIO_FORMAT:
                            if(!UnsupportedAudioModePopup.s_bUp)
                            {
                                try
                                {
                                    m_Agent.RestartThread();
                                }
                                catch (Exception exc)
                                {
                                    Utils.HandleException(exc);
                                }
                            }
                            break;
                    }

                    AudioNotifications(value);
                    MainWindow.SetNotTopmost();
                    break;

                case Notify_Ids.Stream_Firmware_Initializing:
                case Notify_Ids.Stream_Start:
                    // A nonzero value reports a failed stream start and opens the stream failure
                    // page.
                    if ((int)value != 0)
                    {
                        MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("StreamFailed.xaml", UriKind.Relative));
                    }
                    break;

                case Notify_Ids.Stream_Stop:
                    break;

                case Notify_Ids.Discovery_Results:
                    // The value is the adapter id; results arriving when no scan is running are
                    // dropped. Each string attribute is read into the same 255-character builder
                    // with a size argument of 256, and is converted to a string before the next
                    // call overwrites it.
                    if (m_bScanning)
                    {
                        try
                        {
                            StringBuilder strBuff = new StringBuilder(255);
                            int valuePaired;
                            m_Agent.get_Paired((uint)(int)value, out valuePaired);
                            m_Agent.get_AdapterName((uint)(int)value, strBuff, (uint)strBuff.Capacity + 1);
                            String name = strBuff.ToString();
                            m_Agent.get_AdapterModel((uint)(int)value, strBuff, (uint)strBuff.Capacity + 1);
                            String model = strBuff.ToString();
                            m_Agent.get_AdapterIPAddr((uint)(int)value, strBuff, (uint)strBuff.Capacity + 1);
                            String ipaddr = strBuff.ToString();
                            m_Agent.get_AdapterMACAddr((uint)(int)value, strBuff, (uint)strBuff.Capacity + 1);
                            string mac = strBuff.ToString();
                            m_Agent.get_TVId((uint)(int)value, strBuff, (uint)strBuff.Capacity + 1);
                            String strTVId = strBuff.ToString();
                            int nSignalLevel;
                            m_Agent.get_AdapterSignalStrength((uint)(int)value, out nSignalLevel);
                            int nOverscanComp;
                            m_Agent.get_AdapterOverscanCompensation((uint)(int)value, out nOverscanComp);

                            // The AdapterBrand registry value replaces the default only when the
                            // key exists, and an existing key without the value gives an empty
                            // brand.
                            String strAdapterBrand = "ZENTAVEL";
                            RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\" + MainWindow.s_CompanyName + @"\" + MainWindow.s_RegProductName);
                            if (regkey != null)
                            {
                                strAdapterBrand = (string)regkey.GetValue("AdapterBrand", "");
                            }

                            lock (this)
                            {
                                // New entries always start DISCONNECTED and count as paired only
                                // when the agent reports exactly 1.
                                s_list.Add(new WiDiClient((uint)(int)value, WiDiClient.ConnectedState.DISCONNECTED, 1 == valuePaired, nSignalLevel, nOverscanComp,
                                    name, model, strAdapterBrand, ipaddr, mac, "", "", strTVId));
                            }

                            // The previous index is restored if there was one; otherwise
                            // SetSelection looks for m_strSelectedMac, so the adapter chosen
                            // before the scan is reselected when it reappears.
                            s_nSelectedItem = ClientList.SelectedIndex;
                            ClientList.ItemsSource = null;
                            ClientList.ItemsSource = s_list;
                            if (0 <= s_nSelectedItem)
                            {
                                Utils.logMsg(string.Format("==========>Set selection to {0} {1}", ClientList.SelectedIndex, name));
                                ClientList.SelectedIndex = s_nSelectedItem;
                            }
                            else
                            {
                                Utils.logMsg(string.Format("==========>Set selection to {0} {1}", m_strSelectedMac, name));
                                SetSelection(m_strSelectedMac);
                            }
                            // Auto-connect is tried only while MainWindow.s_bStartup is set;
                            // Discovery_State and AutoConnect clear it, so later results trigger
                            // it only if it is set again.
                            if (MainWindow.s_bStartup && m_strAutoConnect.Length > 0)
                            {
                                TryAutoConnect();
                            }
                        }
                        catch (Exception exc)
                        {
                            Utils.HandleException(exc);
                        }
                    }
                    break;

                case Notify_Ids.Discovery_State:
                    // Discovery ended, whatever the outcome: the wait cursor and scanning status
                    // are cleared, the list is sorted only on completion, and the grid shows the
                    // placeholder unless a connection is in progress.
                    MainWindow.s_bStartup = false;
                    if (!m_bScanning)
                    {
                        MainWindow.s_MainWnd.Cursor = System.Windows.Input.Cursors.Arrow;
                        m_DisconnectedItem.Scanning = false;
                        m_bScanning = false;
                    }
                    if (m_bFirstDiscovery)
                    {
                        m_bFirstDiscovery = false;
                    }

                    MainWindow.s_MainWnd.Cursor = System.Windows.Input.Cursors.Arrow;
                    m_DisconnectedItem.Scanning = false;

                    switch((_tagDiscoveryStateValues)(int)value)
                    { 
                        case _tagDiscoveryStateValues.DISCOVERY_COMPLETE:
                            if ((int)value == (int)_tagDiscoveryStateValues.DISCOVERY_COMPLETE)
                            {
                                SortList();
                            }
                            break;

                        case _tagDiscoveryStateValues.CANCELLED:
                            Utils.logMsg("Discovery FAILED");
                            break;
                        case _tagDiscoveryStateValues.FAILED:
                            Utils.logMsg("Discovery FAILED with unexpected error");
                            break;
                    }

                    if (m_ConnectState != WiDiClient.ConnectedState.CONNECTING)
                    {
                        HomePageGrid.DataContext = null;
                        HomePageGrid.DataContext = m_DisconnectedItem;
                    }

                    m_bScanning = false;
                    RefreshButtonState();
                    break;

                case Notify_Ids.Wireless_Display_Ready:
                    // Stops the connection timeout; only when the simulation value is 1 does this
                    // also call OnConnect, otherwise RTSP_Setup does.
                    if (null != m_ConnectionTimeout)
                        m_ConnectionTimeout.Stop();
                    if (1 != s_nDSSim)
                        break;
                    OnConnect();
                    break;

                case Notify_Ids.IP_Address_Assigned:
                    try
                    {
                        StringBuilder strBuff = new StringBuilder(255);
                        // Refreshes the address of the connected item only; m_ConnectedItem must
                        // be set, otherwise the failure is reported.
                        m_Agent.get_AdapterIPAddr(m_ConnectedItem.Id, strBuff, (uint)strBuff.Capacity + 1);
                        String ipaddr = strBuff.ToString();
                        m_ConnectedItem.IPAddress = ipaddr;
                    }
                    catch (Exception exc)
                    {
                        Utils.HandleException(exc);
                    }
                    break;

                case Notify_Ids.StreamText_Failed:
                    m_bStreamFailed = true;
                    break;

                case Notify_Ids.RTSP_Setup:
                    m_bRTSPPlay = true;
                    OnConnect();
                    break;

                case Notify_Ids.TearDown:
                    m_bRTSPPlay = false;
                    break;

                case Notify_Ids.Explicit_Disconnect:
                    // Clear us off the list
                    m_bRTSPPlay = false;
                    // The connected item is removed from the list and the state set to
                    // DISCONNECTED before any later disconnect notification, which then stops
                    // early, so an explicitly disconnected adapter is not put back into the list.
                    lock (this)
                    {
                        s_list.Remove(m_ConnectedItem);
                    }
                    ClientList.ItemsSource = null;
                    ClientList.ItemsSource = s_list;
                    m_ConnectState = m_ConnectedItem.State = WiDiClient.ConnectedState.DISCONNECTED;
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_DisconnectedItem;
                    RefreshButtonState();
                    break;

                case Notify_Ids.Device_Lost:
                case Notify_Ids.Connect_Timeout:
                case Notify_Ids.Disconnected:
                case Notify_Ids.Connect_Failed:
                    // A pending stream failure is shown first; a state already DISCONNECTED means
                    // the disconnect has been handled and nothing more happens. Otherwise the
                    // window is restored and SetAppToUnconnectedState runs; after
                    // ConnectionTimeout has cleared m_ConnectedItem, that path runs without
                    // putting the adapter back into the list.
                    m_bRTSPPlay = false;

                    if (m_bStreamFailed)
                    {
                        m_bStreamFailed = false;
                        MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("StreamFailed.xaml", UriKind.Relative));
                    }

                    if (m_ConnectState == WiDiClient.ConnectedState.DISCONNECTED)
                    {
                        break;
                    }

                    MainWindow.RestoreWindow();
                    MainWindow.SetNotTopmost();
                    SetAppToUnconnectedState();
                    break;

                case Notify_Ids.Pin_Request:
                    // The PIN page waits on the user, so the timeout is stopped; m_bFirstConnect
                    // makes DelayedConnectState go on to the rename or verification page.
                    if (null != m_ConnectionTimeout)
                        m_ConnectionTimeout.Stop();
                    FirstConnect.s_bWrongPin = false;
                    m_bFirstConnect = true;
                    if (NavigationService != null)
                    {
                        NavigationService.Navigate(new Uri("FirstConnect.xaml", UriKind.Relative));
                    }
                    break;

                case Notify_Ids.Pin_Failed:
                    // Clears the stored PIN and reopens the PIN page in wrong-PIN mode.
                    FirstConnect.s_bWrongPin = true;
                    m_ConnectedItem.Pin = "";
                    if (NavigationService != null)
                    {
                        NavigationService.Navigate(new Uri("FirstConnect.xaml", UriKind.Relative));
                    }
                    break;

                case Notify_Ids.Video_Notification:
                    // A value of 0 opens the unsupported video mode page; other values are
                    // ignored.
                    if ((int)value == 0 && NavigationService != null)
                    {
                        NavigationService.Navigate(new Uri("VideoModeNostSupported.xaml", UriKind.Relative));
                    }
                    break;

                case Notify_Ids.Video_Composition:
                    switch ((_tagVideoFilterExecutingNotifications)(int)value)
                    {
                        case _tagVideoFilterExecutingNotifications.VIDEO_COMPOSITION_ACTIVATED:
                            break;
                        case _tagVideoFilterExecutingNotifications.VIDEO_COMPOSITION_DEACTIVATED:
                            break;
                        case _tagVideoFilterExecutingNotifications.VIDEO_NOT_SUPPORTED:
                            // Video that cannot be mirrored ends the connection and opens the
                            // switchable graphics page.
                            DisconnectAll();
                            RefreshButtonState();
                            MainWindow.SetNotTopmost();
                            if (NavigationService != null)
                            {
                                NavigationService.Navigate(new Uri("SwitchableGraphics.xaml", UriKind.Relative));
                            }
                        break;
                    }
                    break;

                case Notify_Ids.Video_Mode_Change:
                    // The modal ResolutionChanged dialog runs a nested message loop, so another
                    // mode change can arrive while it is open; the flag drops such nested
                    // notifications.
                    if (m_bInsideVideoNotification)
                        break;
                    {
                        int fNewFormat = 1;
                        m_bInsideVideoNotification = true;
                        try
                        {
                            m_Agent.ExecuteCursorPrefs(0);

                            int nTopology;
                            m_Agent.get_DisplayTopology(out nTopology);

                            m_Agent.IsModeCompatible(out fNewFormat);

                            // Topology value 4 ends the handling here; the flag is cleared first
                            // because this break skips the reset at the end.
                            if (nTopology == 4)
                            {
                                m_bInsideVideoNotification = false;
                                break;
                            }
                        }
                        catch (Exception exc)
                        {
                            // The graphics adapter properties HRESULT is ignored; any other
                            // failure is treated as an incompatible mode.
                            int hr = Marshal.GetHRForException(exc);
                            if (hr == c_hrGfxAdapterProperties)
                            {
                                m_bInsideVideoNotification = false;
                                break;
                            }

                            fNewFormat = 0;
                        }

                        // A compatible mode only restarts the agent thread; an incompatible one
                        // asks the user, restarting on continue and disconnecting otherwise.
                        if (fNewFormat != 0) // supported
                        {
                            try
                            {
                                m_Agent.RestartThread();
                            }
                            catch (Exception exc)
                            {
                                Utils.HandleException(exc);
                            }
                        }
                        else
                        {
                            MainWindow.RestoreWindow();

                            ResolutionChanged resolutionChanged = new ResolutionChanged();
                            resolutionChanged.ShowDialog();

                            if (ResolutionChanged.s_bContinue)
                            {
                                m_Agent.RestartThread();
                            }
                            else
                            {
                                DisconnectAll();
                                RefreshButtonState();
                            }
                            MainWindow.SetNotTopmost();
                        }
                        m_bInsideVideoNotification = false;
                    }
                    break;

                case Notify_Ids.Close_Mirror:
                    // Value 1 marks the connection ended and unbinds the list without returning
                    // the connected item to it.
                    if (1 == (int)value) // user terminates the application when extended desktop
                    {
                        ClientList.ItemsSource = null;
                        m_ConnectState = WiDiClient.ConnectedState.DISCONNECTED;
                        if (m_ConnectedItem != null)
                            m_ConnectedItem.State = WiDiClient.ConnectedState.DISCONNECTED;
                        HomePageGrid.DataContext = null;
                        HomePageGrid.DataContext = m_DisconnectedItem;
                        RefreshButtonState();
                    }
                    break;

                case Notify_Ids.Discovery_Stop:
                    break;
            }

            RefreshButtonState();
        }

        /// <summary>
        /// Schedules AutoConnect when the saved MAC is in the list, no attempt or timer is pending,
        /// and nothing is connecting or connected; the 100 ms timer moves the connect out of the
        /// discovery notification.
        /// </summary>
        public void TryAutoConnect()
        {
            if (!m_bAutoConnecting && null == m_Connect &&
                WiDiClient.ConnectedState.CONNECTING != m_ConnectState &&
               WiDiClient.ConnectedState.CONNECTED != m_ConnectState)
            {
                lock (this)
                {
                    for (int i = 0; i < s_list.Count; ++i)
                    {
                        if (s_list[i].MACAddress == m_strAutoConnect)
                        {
                            m_Connect = new DispatcherTimer();
                            m_Connect.Interval = TimeSpan.FromMilliseconds(100);
                            m_Connect.Tick += new EventHandler(AutoConnect);
                            m_Connect.Start();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs once: the timer is stopped and cleared so TryAutoConnect can schedule again. The
        /// list is searched again because it may have changed meanwhile; the match is connected
        /// with m_bFirstConnect false, so DelayedConnectState returns here and checks firmware
        /// instead of opening the rename page.
        /// </summary>
        private void AutoConnect(object sender, EventArgs e)
        {
            m_Connect.Stop();
            m_Connect = null;
            lock (this)
            {
                for (int i = 0; i < s_list.Count; ++i)
                {
                    if (s_list[i].MACAddress == m_strAutoConnect)
                    {
                        MainWindow.s_bStartup = false;
                        m_bFirstConnect = false;
                        m_bAutoConnecting = true;
                        ConnectToClient(s_list[i]);
                        RefreshButtonState();
                    }
                }
            }
        }

        private void Button_Click_AutoConnect(object sender, RoutedEventArgs e)
        {
            SelectAutoConnect();
        }

        /// <summary>
        /// Toggles auto-connect for the selected adapter: selecting the current target clears it,
        /// and a new target replaces an old one only after the user confirms, while the first
        /// target needs no confirmation. CreateSubKey creates the registry key when absent.
        /// </summary>
        private void SelectAutoConnect()
        {
            s_nSelectedItem = ClientList.SelectedIndex;
            if (s_nSelectedItem >= 0)
            {
                WiDiClient dev = s_list[s_nSelectedItem];
                RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\" + MainWindow.s_CompanyName + @"\" + MainWindow.s_RegProductName);
                if (regkey != null)
                {
                    if (m_strAutoConnect == dev.MACAddress)
                    {
                        m_strAutoConnect = "";
                        regkey.SetValue("AutoConnect", "");
                    }
                    else
                    {
                        // OK is the default so that assigning a target when none exists skips the
                        // prompt.
                        MessageBoxResult res = MessageBoxResult.OK;

                        // Allow switching without bug
                        if(0 != m_strAutoConnect.Length)
                            res = MsgBox.AUTO_CONNECT_ADAPTER_CHANGED();

                        if (MessageBoxResult.OK == res)
                        {
                            m_strAutoConnect = dev.MACAddress;
                            regkey.SetValue("AutoConnect", dev.MACAddress);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The three streaming methods call the agent's graph building only in connectionless mode
        /// and return false only when that call throws, after reporting it.
        /// </summary>
        public Boolean PrepareForStreaming()
        {
            if (1 == s_nConnectionlessStream)
            {
                try
                {
                    m_Agent.StartBuildingGraph();
                }
                catch (Exception exc)
                {
                    Utils.HandleException(exc);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Called from RTSP_Setup, and from Wireless_Display_Ready when the simulation value is 1:
        /// reads the signal once, reads firmware and hardware versions into fields that
        /// DelayedConnectState later copies to the item, starts five-second signal polling and the
        /// three-second delay to CONNECTED, and saves the adapter as LastAdapter.
        /// </summary>
        private void OnConnect()
        {
            UpdateSignalQuality();
            m_strFirmwareVersion = m_strHardwareVersion = "";
            StringBuilder strBuff = new StringBuilder(255);
            try
            {
                m_Agent.get_AdapterFirmwareVersion(strBuff, (uint)strBuff.Capacity + 1);
                m_strFirmwareVersion = strBuff.ToString();
                m_Agent.get_AdapterHardwareVersion(strBuff, (uint)strBuff.Capacity + 1);
                m_strHardwareVersion = strBuff.ToString();
            }
            catch (Exception exc)
            {
                Utils.HandleException(exc);
            }

            m_SignalQuality = new DispatcherTimer();
            m_SignalQuality.Interval = TimeSpan.FromSeconds(c_nUpdateSignalQualityPeriod);
            m_SignalQuality.Tick += new EventHandler(UpdateSignalQuality);
            m_SignalQuality.Start();


            m_ConnectStateDelay = new DispatcherTimer();
            m_ConnectStateDelay.Interval = TimeSpan.FromSeconds(c_nDelayBeforeEnablingDisconnectButton);
            m_ConnectStateDelay.Tick += new EventHandler(DelayedConnectState);
            m_ConnectStateDelay.Start();

            SaveLast();
        }

        public Boolean StartStreaming()
        {
            if (1 == s_nConnectionlessStream)
            {
                try
                {
                    m_Agent.ContinueBuildingGraph();
                }
                catch (Exception exc)
                {
                    Utils.HandleException(exc);
                    return false;
                }
            }

            return true;
        }


        public Boolean AbortStreaming()
        {
            if (1 == s_nConnectionlessStream)
            {
                try
                {
                    m_Agent.AbortBuildingGraph();
                }
                catch (Exception exc)
                {
                    Utils.HandleException(exc);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sorts s_list by the chosen column or the default order, rebinds it and reselects the
        /// previously selected adapter by MAC, falling back to m_strSelectedMac. Setting the
        /// selection raises ClientList_SelectionChanged, which locks the same object; Monitor locks
        /// are reentrant on one thread, so this does not block.
        /// </summary>
        private void SortList()
        {
            String mac = "";
            lock (this)
            {
                if (s_list.Count > ClientList.SelectedIndex && ClientList.SelectedIndex >= 0)
                {
                    mac = s_list[ClientList.SelectedIndex].MACAddress;
                }
                if (WiDiClient.SortColumn.NO_COLUMN == WiDiClient.s_SortColumn)
                {
                    s_list.Sort(WiDiClient.DefaultCompare);
                }
                else
                {
                    s_list.Sort(WiDiClient.ColumnBasedCompare);
                    s_list.Sort(WiDiClient.ColumnBasedCompare);
                }
                ClientList.ItemsSource = null;
                ClientList.ItemsSource = s_list;
                if (0 < mac.Length)
                {
                    SetSelection(mac);
                }
                else
                {
                    SetSelection(m_strSelectedMac);
                }
            }
        }

        /// <summary>
        /// Sorts on a header click: a new column starts Descending, and clicking the same column
        /// again alternates. The clicked header gets the arrow template and the previous column's
        /// arrow is removed; the padding header beyond the last column is ignored.
        /// </summary>
        void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                ListSortDirection direction;

                //if 1st time of clicking column header, set direction to default
                if (headerClicked != _lastHeaderClicked)
                {
                    direction = ListSortDirection.Descending;
                }
                else
                {
                    if (_lastDirection == ListSortDirection.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        direction = ListSortDirection.Ascending;
                    }
                }
                var columnBinding = headerClicked.Column.Header.ToString();
                Sort(columnBinding, direction);

                //Set header arrow to appropriate direction
                if (direction == ListSortDirection.Ascending)
                {
                    headerClicked.Column.HeaderTemplate = this.Resources["HeaderTemplateArrowUp"] as DataTemplate;
                }
                else
                {
                    headerClicked.Column.HeaderTemplate = this.Resources["HeaderTemplateArrowDown"] as DataTemplate;
                }

                // hide last column arrow when a different column is now selected
                if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
                {
                    _lastHeaderClicked.Column.HeaderTemplate = null;
                }

                _lastHeaderClicked = headerClicked;
                _lastDirection = direction;
            }
        }

        /// <summary>
        /// Maps header text to a WiDiClient.SortColumn and sets the static direction that
        /// ColumnBasedCompare reads, so both must be set before sorting; text matching no column
        /// keeps the previous column. For signal strength, Ascending lists the strongest first, so
        /// the first click, Descending, lists the weakest first.
        /// </summary>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            String mac = "";
            if (s_list.Count > ClientList.SelectedIndex && ClientList.SelectedIndex >= 0)
            {
                mac = s_list[ClientList.SelectedIndex].MACAddress;
            }

            WiDiClient.s_direction = direction;

            if (sortBy == GidColumnType.Header.ToString())
            {
                WiDiClient.s_SortColumn = WiDiClient.SortColumn.PAIRED_STATE;
            }
            else if (sortBy == GidColumnName.Header.ToString())
            {
                WiDiClient.s_SortColumn = WiDiClient.SortColumn.ADAPTER_NAME;
            }
            else if (sortBy == GidColumnID.Header.ToString())
            {
                WiDiClient.s_SortColumn = WiDiClient.SortColumn.ADAPTER_ID;
            }
            else if (sortBy == GidColumnBrand.Header.ToString())
            {
                WiDiClient.s_SortColumn = WiDiClient.SortColumn.ADAPTER_BRAND;
            }
            else if (sortBy == GidColumnSig.Header.ToString())
            {
                WiDiClient.s_SortColumn = WiDiClient.SortColumn.SIGNAL_STRENGTH;
            }
            lock (this)
            {
                s_list.Sort(WiDiClient.ColumnBasedCompare);
                s_list.Sort(WiDiClient.ColumnBasedCompare);
            }
            ClientList.ItemsSource = null;
            ClientList.ItemsSource= s_list;

            if (0 < mac.Length)
            {
                SetSelection(mac);
            }
            else
            {
                SetSelection(m_strSelectedMac);
            }
        }

        private void Button_Click_Connect(object sender, RoutedEventArgs e)
        {
            // A running scan is cancelled before connecting to the selection.
            CancelScan();

            lock (this)
            {
                ConnectToDisplay();
            }
        }

        /// <summary>
        /// Starts a connection; in normal mode the state becomes CONNECTING only if ConnectAll
        /// returns, while in screenshot modes the agent is skipped. On success the adapter leaves
        /// s_list and becomes m_ConnectedItem, the icon animation starts and the selection is
        /// cleared.
        /// </summary>
        private void ConnectToClient(WiDiClient client)
        {
            // The state starts as DISCONNECTED, so a failed attempt leaves the page disconnected.
            m_ConnectState = WiDiClient.ConnectedState.DISCONNECTED;
            if (!EntryPoint.s_bHelpScreens && !EntryPoint.s_bAllScreens)
            {
                try
                {
                    int nConnectionTimeoutPeriod = c_nConnectionTimeoutPeriod;
                    RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\" + MainWindow.s_CompanyName + @"\" + MainWindow.s_RegProductName);
                    if (regkey != null)
                    {
                        // The registry value must be an integer; another type makes the cast throw
                        // inside the try, and the attempt is then reported and abandoned like an
                        // agent failure.
                        nConnectionTimeoutPeriod = (int)regkey.GetValue("ConnectionTimeout", c_nConnectionTimeoutPeriod);
                    }
                    // This timer is started before ConnectAll. Wireless_Display_Ready or
                    // Pin_Request stops it, as do a failed ConnectAll and the end of the
                    // connection; if no answer arrives in time, ConnectionTimeout disconnects.
                    m_ConnectionTimeout = new DispatcherTimer();
                    m_ConnectionTimeout.Interval = TimeSpan.FromSeconds(nConnectionTimeoutPeriod);
                    m_ConnectionTimeout.Tick += new EventHandler(ConnectionTimeout);
                    m_ConnectionTimeout.Start();
                    m_Agent.ConnectAll(client.Id);
                }

                catch (Exception exc)
                {
                    // On failure the timeout is stopped and the adapter stays in s_list; 5 GHz and
                    // graphics switching get their own dialog or page, and anything else is
                    // reported.
                    if (null != m_ConnectionTimeout)
                        m_ConnectionTimeout.Stop();
                    int hr = Marshal.GetHRForException(exc);
                    if (hr == c_hr5GHzNotSupported)
                    {
                        WirelessAccessPointAMsg msg = new WirelessAccessPointAMsg();
                        msg.ShowDialog();
                        return;
                    }
                    if (hr == c_hrGfxAdapterSwitching)
                    {
                        MainWindow.s_MainWnd.MainClientArea.NavigationService.Navigate(new Uri("SwitchableGraphics.xaml", UriKind.Relative));
                        return;
                    }
                    Utils.HandleException(exc);
                    return;
                }
            }

            m_ConnectState = client.State = WiDiClient.ConnectedState.CONNECTING;
            m_ConnectedItem = client;

            m_ConnectingAnimationTimer = new DispatcherTimer();
            m_ConnectingAnimationTimer.Interval = TimeSpan.FromMilliseconds(50);
            m_ConnectingAnimationTimer.Tick += new EventHandler(ConnectingAnimationTimer);
            m_ConnectingAnimationTimer.Start();
            HomePageGrid.DataContext = null;
            HomePageGrid.DataContext = m_ConnectedItem;
            lock (this)
            {
                s_list.Remove(client);
            }
            // Clearing the selection makes the disconnect button visible once connected, since its
            // getter requires no selection.
            s_nSelectedItem = -1;

            m_bStreamFailed = false;
            ClientList.ItemsSource = null;
            ClientList.ItemsSource = s_list;
        }

        /// <summary>
        /// Toggles discovery: when idle it records the selected MAC, empties s_list, shows the
        /// scanning placeholder and starts the agent's discovery; when scanning it cancels. Nothing
        /// happens while the radio is off. m_bScanning is flipped at the end, so failed starts
        /// clear it themselves and return before the flip.
        /// </summary>
        public void Rescan()
        {
            if (s_bRadioOn)
            {
                if (!m_bScanning)
                {
                    m_bInitiatedScanning = true;

                    s_nSelectedItem = ClientList.SelectedIndex;
                    if (s_nSelectedItem >= 0)
                    {
                        m_strSelectedMac = s_list[s_nSelectedItem].MACAddress;
                    }
                    ClientList.ItemsSource = null;
                    m_DisconnectedItem.Scanning = true;
                    HomePageGrid.DataContext = null;
                    HomePageGrid.DataContext = m_DisconnectedItem;
                    lock (this)
                    {
                        s_list = new List<WiDiClient>();
                    }

                    try
                    {
                        m_Agent.StartDiscovery();
                    }
                    catch (Exception exc)
                    {
                        int hr = Marshal.GetHRForException(exc);
                        if (hr == c_hr5GHzNotSupported)
                        {
                            WirelessAccessPointAMsg msg = new WirelessAccessPointAMsg();
                            msg.ShowDialog();
                            m_b80211a = true;
                            m_bScanning = false;
                            m_bInitiatedScanning = false;
                            RefreshButtonState();
                            return;
                        }
                        Utils.HandleException(exc);
                        m_bScanning = false;
                        m_bInitiatedScanning = false;
                        return;
                    }

                    // The busy cursor stays until Discovery_State restores the arrow.
                    MainWindow.s_MainWnd.Cursor = System.Windows.Input.Cursors.AppStarting;
                }
                else
                {
                    try
                    {
                        m_Agent.CancelDiscovery();
                    }
                    catch (Exception exc)
                    {
                        Utils.HandleException(exc);
                    }
                }

                m_bScanning = !m_bScanning;
                m_bInitiatedScanning = false;
                RefreshButtonState();
            }
        }

        /// <summary>
        /// Cancels only a running scan; the agent is asked only while the radio is on, but the
        /// local scan state is cleared either way.
        /// </summary>
        private void CancelScan()
        {
            if (!m_bScanning)
                return;

            if (s_bRadioOn)
            {
                try
                {
                    m_Agent.CancelDiscovery();
                }
                catch (Exception exc)
                {
                    Utils.HandleException(exc);
                }
            }

            m_bScanning = !m_bScanning;
            m_bInitiatedScanning = false;
            RefreshButtonState();
        }

        /// <summary>
        /// Handles the scan button: without simulation, with the radio on but the pan off, it first
        /// tries to start the pan and turn the radio on, then schedules a scan one second later;
        /// with the pan already on, or simulation on, it rescans at once.
        /// </summary>
        private void Button_Click_Rescan(object sender, RoutedEventArgs e)
        {
            Boolean bOn = true;
            m_bInitiatedScanning = true;

            if (0 == s_nDSSim)
            {
                if (!s_bRadioOn)
                {
                    return;
                }
                else if(!m_bPanOn)
                {
                    try
                    {
                        m_b80211a = false;
                        m_Agent.StartPan(0);
                    }
                    catch (Exception exc)
                    {
                        m_bInitiatedScanning = false;
                        int hr = Marshal.GetHRForException(exc);
                        // For a soft radio-off the user may switch the radio on; a failure then
                        // retries StartPan up to 10 times at 500 ms intervals on the UI thread,
                        // returning on the first success.
                        if (hr == c_hrSoftRadioOff)
                        {
                            try
                            {
                                if (MessageBoxResult.Yes == MsgBox.MYWIFI_TURNED_OFF())
                                {
                                    m_Agent.put_RadioState(1);
                                    m_Agent.StartPan(0);
                                }
                            }
                            catch (Exception exc1)
                            {
                                for (int i = 0; i < 10; i++)
                                {
                                    Thread.Sleep(500);

                                    try
                                    {
                                        m_Agent.StartPan(0);
                                    }
                                    catch (Exception excRetry)
                                    {
                                        exc1 = excRetry;
                                        continue;
                                    }

                                    return;
                                }

                                hr = Marshal.GetHRForException(exc1);
                                if (hr == c_hrSoftRadioOff)
                                    return;

                                Utils.HandleException(exc1);
                            }
                            return;
                        }
                        else if (hr == c_hrRadioOff)
                        {
                            return;
                        }
                        else if (hr == c_hrCurrentProfileNoWPA2)
                        {
                            // No WPA2 only sets the flag; InvalidSecurityVisibility shows it once
                            // the pan is marked on.
                            m_bNoWPA2 = true;
                            return;
                        }
                        else if (hr == c_hrNoPanAdapter)
                        {
                            return;
                        }
                        else if (hr == c_hrPanProfileLoadFailed)
                        {
                            MsgBox.UNABLE_TO_LOAD_MYWIFI();
                            return;
                        }
                        else if (hr == c_hrPanStartFailed)
                        {
                            MsgBox.UNABLE_TO_START_MYWIFI();
                            return;
                        }
                        else if (hr == c_hr5GHzNotSupported)
                        {
                            m_b80211a = true;
                            return;
                        }
                        else
                            Utils.HandleException(exc);
                    }
                    
                    // The radio state is read after the pan start; 0 offers to switch it on, and
                    // declining ends the click without a scan. Failures of StartPan not handled
                    // above were reported and also reach this point.
                    int n = 0;

                    m_Agent.get_RadioState(out n);
                    if (n == 0)
                    {
                        try
                        {
                            if (MessageBoxResult.Yes == MsgBox.MYWIFI_TURNED_OFF())
                            {

                                m_Agent.put_RadioState(1);
                                m_bPanOn = false;
                                bOn = true;
                            }
                            else
                            {
                                bOn = false;
                            }
                        }
                        catch (Exception exc)
                        {
                            Utils.HandleException(exc);
                        }
                    }

                    if (!bOn)
                    {
                        m_bInitiatedScanning = false;
                        return;
                    }

                    // When a delayed scan is already pending, control falls through to an
                    // immediate Rescan instead.
                    if (null == m_ScanAfterEnableDelay)
                    {
                        m_ScanAfterEnableDelay = new DispatcherTimer();
                        m_ScanAfterEnableDelay.Interval = TimeSpan.FromSeconds(c_nDelayBeforeStartingScanAfterEnable);
                        m_ScanAfterEnableDelay.Tick += new EventHandler(DelayedScan);
                        m_ScanAfterEnableDelay.Start();
                        return;
                    }
                }
            }
            Rescan();
        }

        private void ClientList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // While connected or connecting, any selection is undone at once; otherwise the index
            // and its MAC are recorded, and clearing the selection keeps the previous
            // m_strSelectedMac.
            if (WiDiClient.ConnectedState.CONNECTED == m_ConnectState ||
                WiDiClient.ConnectedState.CONNECTING == m_ConnectState)
            {
                ClientList.SelectedIndex = -1;
                return;
            }
            else
            {
                lock (this)
                {
                    s_nSelectedItem = ClientList.SelectedIndex;
                    if (-1 < s_nSelectedItem)
                    {
                        m_strSelectedMac = s_list[s_nSelectedItem].MACAddress;
                    }
                    Utils.logMsg(string.Format("==========>Selection changed to {0}", m_strSelectedMac));
                }
            }
            RefreshButtonState();
        }

        /// <summary>
        /// Saves the connected or connecting adapter's MAC, or else the selected one, as
        /// LastAdapter; with neither, the registry is left alone. The constructor reads it back as
        /// the initial selection.
        /// </summary>
        public void SaveLast()
        {
            String mac = "";
            lock (this)
            {
                if (WiDiClient.ConnectedState.CONNECTED == m_ConnectState ||
                    WiDiClient.ConnectedState.CONNECTING == m_ConnectState)
                {
                    mac = m_ConnectedItem.MACAddress;
                }
                else if (0 <= s_nSelectedItem && null != s_list && 0 < s_list.Count && s_list.Count > s_nSelectedItem)
                {
                    mac = s_list[s_nSelectedItem].MACAddress;
                }
            }
            if (0 < mac.Length)
            {
                RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\" + MainWindow.s_CompanyName + @"\" + MainWindow.s_RegProductName);
                if (regkey != null)
                {
                    try
                    {
                        regkey.SetValue("LastAdapter", mac);
                    }
                    catch (Exception exc)
                    {
                        Utils.HandleException(exc);
                    }
                }
            }
        }

        /// <summary>
        /// Connects to the selected adapter when it is not connected and its signal strength is
        /// above 5, so 5 is refused and 6 accepted. When another adapter is connected the user must
        /// confirm; that one is then disconnected, and the new one is connected later by
        /// SetAppToUnconnectedState.
        /// </summary>
        private void ConnectToDisplay()
        {
            m_bDelayHide = false;
            m_bConnectOnDisconnect = false;
            m_bFirstConnect = false;
            m_bAutoConnecting = false;

            s_nSelectedItem = ClientList.SelectedIndex;
            if (s_nSelectedItem >= 0)
            {
                WiDiClient client = s_list[s_nSelectedItem];
                if (client.State != WiDiClient.ConnectedState.CONNECTED &&
                    client.SignalStrength > 5)
                {

                    if (WiDiClient.ConnectedState.CONNECTED == m_ConnectState)
                    {
                        if (MessageBoxResult.No == MsgBox.CONNECTING_WILL_DISCONNECT_CURRENT())
                        {
                            return;
                        }

                        HomePageGrid.DataContext = m_DisconnectedItem;
                        m_ConnectedItem.State = WiDiClient.ConnectedState.DISCONNECTED;
                        DisconnectAll();
                        m_bConnectOnDisconnect = true;
                        m_client = client;
                        return;
                    }
                    else
                    {
                        ConnectToClient(client);
                    }
                }
            }

            RefreshButtonState();
        }

        /// <summary>
        /// Each 50 ms tick adds the step to the overlay opacity; once the value exceeds 2 the step
        /// becomes -0.2 and the value restarts at 1.2, and once it drops below -1 the step becomes
        /// 0.2 and the value restarts at 0.2.
        /// </summary>
        private void ConnectingAnimationTimer(object sender, EventArgs e)
        {
            m_dIconOpacity += m_dIconOpacityDelta;
            if (2 < m_dIconOpacity)
            {
                m_dIconOpacityDelta = -m_dIconOpacityDelta;
                m_dIconOpacity = 1 - m_dIconOpacityDelta;
            }
            else if (-1 > m_dIconOpacity)
            {
                m_dIconOpacityDelta = -m_dIconOpacityDelta;
                m_dIconOpacity = m_dIconOpacityDelta;
            }
            TVIconOverlay.Opacity = m_dIconOpacity;
        }

        /// <summary>
        /// Clearing the field lets Pan_State and Button_Click_Rescan schedule another delayed scan.
        /// </summary>
        private void DelayedScan(object sender, EventArgs e)
        {
            m_ScanAfterEnableDelay.Stop();
            m_ScanAfterEnableDelay = null;
            Rescan();
        }

        /// <summary>
        /// The quality level is used directly as an index into m_SignalBars; any failure, including
        /// a level outside 0 to 5 or no connected item, is swallowed and the previous image stays.
        /// </summary>
        private void UpdateSignalQuality()
        {
            try
            {
                int nSignalQuality = 0;
                m_Agent.GetSignalQuality(m_ConnectedItem.Id, out nSignalQuality);
                ConnectedSignalQuality.Source = m_SignalBars[nSignalQuality];
            }
            catch 
            {
            }
        }

        private void UpdateSignalQuality(object sender, EventArgs e)
        {
            UpdateSignalQuality();
        }

        /// <summary>
        /// Shows the popup with the format captured by AudioNotifications; the timer is stopped
        /// first so the popup opens once.
        /// </summary>
        private void DelayUnsuppFormat(object sender, EventArgs e)
        {
            m_DelayUnsuppFormat.Stop();
            UnsupportedAudioModePopup uamp = new UnsupportedAudioModePopup(m_nSamplesPerSec, m_nBitsPerSample);
            uamp.Show();
        }

        /// <summary>
        /// Fires when neither display-ready nor a PIN request came in time: the agent is told to
        /// disconnect, the connected item is dropped and the placeholder shown, while
        /// m_ConnectState stays as it was until a disconnect notification arrives.
        /// </summary>
        private void ConnectionTimeout(object sender, EventArgs e)
        {
            m_ConnectionTimeout.Stop();

            DisconnectAll();
            m_ConnectedItem = null;
            HomePageGrid.DataContext = null;
            HomePageGrid.DataContext = m_DisconnectedItem;
            RefreshButtonState();
        }

        /// <summary>
        /// Offers a firmware update when the version in FWUpdate.ini is newer than the connected
        /// adapter's, unless DontPromptForFirmwareUpdate is "yes". m_bDelayHide is set while the
        /// offer is made and stays set when the user accepts and goes to the update page. Any
        /// exception ends the check silently.
        /// </summary>
        private void CheckForFirmwareUpdate()
        {
            RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\" + MainWindow.s_CompanyName + @"\" + MainWindow.s_RegProductName);
            if (regkey != null)
            {
                string strDontPrompt = (string)regkey.GetValue("DontPromptForFirmwareUpdate", "no");

                if (strDontPrompt == "yes")
                {
                    return;
                }
            }

            StringBuilder pLibVersion = new StringBuilder(255);
            StringBuilder pTVVersion = new StringBuilder(255);
            String fwUpdateFile = "FWUpdate.ini";
                        
            // The adapter's version is the one DelayedConnectState copied into the item, so this
            // check must run after it.
            String pRecvdFWVersion = s_HomePage.m_ConnectedItem.AdapterFirmwareVersion;
            try
            {
                int nResult = 0;
                // Both INI versions are read, but only the library version is compared with the
                // adapter's.
                s_HomePage.m_Agent.FWUpdateINIVersions(fwUpdateFile, pLibVersion, 256, pTVVersion, 256);
                String strBuff = pLibVersion.ToString();

                s_HomePage.m_Agent.FWUpdateCompareVersions(strBuff, pRecvdFWVersion, out nResult); // returns 1 if current is less than new

                if (nResult > 0)
                {
                    m_bDelayHide = true;
                    MainWindow.RestoreWindow();
                    NewFirmwareAvailable newFirmware = new NewFirmwareAvailable();
                    newFirmware.ShowDialog();
                    if (NewFirmwareAvailable.s_bUpgrade)
                    {
                        if (null != NavigationService)
                        {
                            NavigationService.Navigate(new Uri("FirmwareUpdate.xaml", UriKind.Relative));
                        }
                    }
                    else
                        m_bDelayHide = false;
                    MainWindow.SetNotTopmost();
                }
            }
            catch (Exception exc)
            {
                Marshal.GetHRForException(exc);
            }
        }

        /// <summary>
        /// Three seconds after OnConnect, marks the connection complete: stops the animation,
        /// copies the versions, marks the adapter paired and CONNECTED, and attaches the context
        /// menu. It then returns here and checks firmware, or after a PIN connection opens the
        /// rename or verification page, whose return makes Page_Loaded run the firmware check. A
        /// topology value of 0 asks whether the remote display is visible and disconnects on No.
        /// </summary>
        private void DelayedConnectState(object sender, EventArgs e)
        {
            Boolean bOneTimeFirmwareUpdate = false;
            m_ConnectStateDelay.Stop();
            m_ConnectingAnimationTimer.Stop();
            m_ConnectedItem.AdapterFirmwareVersion = m_strFirmwareVersion;
            m_ConnectedItem.AdapterHardwareVersion = m_strHardwareVersion;
            m_ConnectedItem.Paired = true;
            TVIconOverlay.Opacity = 1;
            m_ConnectState = m_ConnectedItem.State = WiDiClient.ConnectedState.CONNECTED;
            m_bAutoConnecting = false;
            HomePageGrid.DataContext = null;
            HomePageGrid.DataContext = m_ConnectedItem;
            ConnectedClient.ContextMenu = ConnectedMenu;
            MainWindow.s_MainWnd.SetConnectedIcon();

            if (!m_bFirstConnect)
            {
                if (NavigationService != null)
                {
                    NavigationService.Navigate(this);
                }

                CheckForFirmwareUpdate();
                // bOneTimeFirmwareUpdate suppresses AutoHide while a firmware offer or a follow-up
                // page is pending.
                bOneTimeFirmwareUpdate = m_bDelayHide;
            }
            else
            {
                // Without the registry key neither page opens and auto-hide runs; an absent
                // RenameOnConnect value counts as "yes".
                RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\" + MainWindow.s_CompanyName + @"\" + MainWindow.s_RegProductName);
                if (regkey != null)
                {
                    String renameOnConnect = (string)regkey.GetValue("RenameOnConnect", "yes");

                    if (renameOnConnect == "yes")
                    {
                        if (null != NavigationService)
                        {
                            NavigationService.Navigate(new Uri("RenameOnConnect.xaml", UriKind.Relative));
                            bOneTimeFirmwareUpdate = true;
                        }
                    }
                    else
                    {
                        if (null != NavigationService)
                        {
                            NavigationService.Navigate(new Uri("ConnectVerification.xaml", UriKind.Relative));
                            bOneTimeFirmwareUpdate = true;
                        }
                    }
                }
            }

            RefreshButtonState();

            // Any exception from the topology query, the dialog or AutoHide is swallowed.
            int nTopology = 0;
            try
            {
                m_Agent.get_DisplayTopology(out nTopology);
                if (nTopology == 0)
                {
                    MainWindow.RestoreWindow();
                    CanYouSeeTheRemoteDisplay cs = new CanYouSeeTheRemoteDisplay();
                    cs.ShowDialog();
                    if (!CanYouSeeTheRemoteDisplay.s_bContinue)
                    {
                        DisconnectAll();
                    }
                    MainWindow.SetNotTopmost();
                }
                if (!bOneTimeFirmwareUpdate)
                    AutoHide();
            }
            catch { }
        }

        /// <summary>
        /// Minimises only when auto-hide is configured.
        /// </summary>
        public void AutoHide()
        {
            if (m_bAutoHide)
            {
                MainWindow.Minimize();
            }
        }

        /// <summary>
        /// Performs the minimise deferred by m_bDelayHide, then clears it.
        /// </summary>
        public void DelayedAutoHide()
        {
            if (m_bAutoHide && m_bDelayHide)
            {
                MainWindow.Minimize();
                m_bDelayHide = false;
            }
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element to ClientList; only a double-click
        /// inside a ListViewItem cancels the scan and connects, so clicks on headers or empty space
        /// do nothing.
        /// </summary>
        private void ClientList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            lock (this)
            {
                DependencyObject obj = (DependencyObject)e.OriginalSource;

                while (obj != null && obj != ClientList)
                {
                    if (obj.GetType() == typeof(ListViewItem))
                    {
                        CancelScan();
                        ConnectToDisplay();
                        break;
                    }

                    obj = VisualTreeHelper.GetParent(obj);
                }
            }
        }

        private void Hyperlink_Click_Properties(object sender, RoutedEventArgs e)
        {
            if (NavigationService != null)
            {
                Props.s_PropertyTab = Props._PropertiesTab.ADAPTER;
                NavigationService.Navigate(new Uri("Properties.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// DisconnectPinCancel and Click_CancelConnect only ask the agent to disconnect;
        /// DisconnectAll also stops signal polling when that call succeeds. In each case the page
        /// state changes later through the disconnect notification.
        /// </summary>
        public void DisconnectPinCancel()
        {
            try
            {
                m_Agent.DisconnectAll(m_ConnectedItem.Id);
            }
            catch (Exception exc)
            {
                Utils.HandleException(exc);
            }

            RefreshButtonState();
        }

        public void DisconnectAll()
        {
            try
            {
                m_Agent.DisconnectAll(m_ConnectedItem.Id);
                if (null != m_SignalQuality)
                    m_SignalQuality.Stop();
            }
            catch (Exception exc)
            {
                Utils.HandleException(exc);
            }
        }

        private void Click_Disconnect(object sender, RoutedEventArgs e)
        {
            DisconnectAll();
            RefreshButtonState();
        }

        private void Click_CancelConnect(object sender, RoutedEventArgs e)
        {
            try
            {
                m_Agent.DisconnectAll(m_ConnectedItem.Id);
            }
            catch (Exception exc)
            {
                Utils.HandleException(exc);
            }

            RefreshButtonState();
        }

        /// <summary>
        /// Setting DataContext to null and back makes WPF re-read every binding on these elements,
        /// including the string properties below; assigning the same object again would not.
        /// </summary>
        public void RefreshButtonState()
        {
            HomePageButtons.DataContext = null;
            HomePageButtons.DataContext = this;
            ListBoxMessages.DataContext = null;
            ListBoxMessages.DataContext = this;
        }

        /// <summary>
        /// These properties return strings that the bindings convert to Visibility or bool, using
        /// only "Visible", "Hidden", "True" and "False".
        /// </summary>
        public String ScanButtonVisibility
        {
            get
            {
                if (m_bScanning)
                    return "Hidden";
                return "Visible";
            }
        }
        public String ScanButtonEnabled
        {
            get
            {
                // Disabled while scanning, with the radio off, with invalid security, or while
                // connected or connecting.
                if (m_bScanning || false == s_bRadioOn || (m_bNoWPA2 && m_bPanOn))
                    return "False";

                if (WiDiClient.ConnectedState.CONNECTED == m_ConnectState ||
                    WiDiClient.ConnectedState.CONNECTING == m_ConnectState)
                {
                    return "False";
                }

                return "True";
            }
        }
        public String CancelScanButtonVisibility
        {
            get
            {
                if (m_bScanning)
                    return "Visible";
                return "Hidden";
            }
        }

        public String CancelScanButtonEnabled
        {
            get
            {
                if (m_bScanning)
                {
                    return "True";
                }

                return "False";
            }
        }

        public String ConnectButtonVisibility
        {
            get
            {
                // Hidden only while connecting, when CancelConnectButtonVisibility shows the
                // cancel button instead.
                if (WiDiClient.ConnectedState.CONNECTING == m_ConnectState)
                    return "Hidden";
                return "Visible";
            }
        }
        public String ConnectButtonEnabled
        {
            get
            {
                // Needs no connection, a non-empty list and a selection.
                if (WiDiClient.ConnectedState.CONNECTED != m_ConnectState &&
                    WiDiClient.ConnectedState.CONNECTING != m_ConnectState &&
                    null != s_list &&
                    s_list.Count > 0 &&
                    s_nSelectedItem >= 0)
                {
                    return "True";
                }

                return "False";
            }
        }

        public String DisconnectButtonVisibility
        {
            get
            {
                // Visible only when connected and nothing in the list is selected, so selecting
                // another adapter hides it.
                if (WiDiClient.ConnectedState.CONNECTED == m_ConnectState &&
                    s_nSelectedItem < 0)
                    return "Visible";
                return "Hidden";
            }
        }

        public String DisconnectButtonEnabled
        {
            get
            {
                if (WiDiClient.ConnectedState.CONNECTED == m_ConnectState &&
                    s_nSelectedItem < 0)
                {
                    return "True";
                }

                return "False";
            }
        }
        public String CancelConnectButtonVisibility
        {
            get
            {
                if (WiDiClient.ConnectedState.CONNECTING == m_ConnectState)
                    return "Visible";
                return "Hidden";
            }
        }
        public String RadioOffVisibility
        {
            get
            {
                if (s_bRadioOn)
                    return "Hidden";
                return "Visible";
            }
        }

        public String PanOffVisibility
        {
            get
            {
                // Needs the pan off, the radio on, no 5 GHz refusal and discovery initialised, so
                // the message stays hidden until InitDnS got that far.
                if (!m_bPanOn && s_bRadioOn && !m_b80211a && m_bDnSInited)
                    return "Visible";
                return "Hidden";
            }
        }

        public String InvalidSecurityVisibility
        {
            get
            {
                // Invalid security is shown only while the pan is marked on.
                if (m_bNoWPA2 && m_bPanOn)
                    return "Visible";
                return "Hidden";
            }
        }

        public String DiscoveryNoDevicesVisibility
        {
            get
            {
                // Hidden during any scan activity, with the radio off, with the pan off unless the
                // 5 GHz flag is set, or with invalid security; otherwise visible only for an empty
                // list with nothing connected or connecting.
                if (m_bInitiatedScanning || m_bScanning || false == s_bRadioOn ||
                    (!m_bPanOn && false == m_b80211a) || m_bNoWPA2)
                    return "Hidden";
                if (null == s_list || 0 == s_list.Count)
                {
                    if (WiDiClient.ConnectedState.CONNECTED != m_ConnectState &&
                        WiDiClient.ConnectedState.CONNECTING != m_ConnectState)
                    {
                        return "Visible";
                    }
                }

                return "Hidden";
            }
        }

        public String ScanDefaultButton
        {
            // ScanDefaultButton and ConnectDefaultButton test the same conditions with opposite
            // results, so exactly one button is the default: scan when the list is empty and
            // nothing is connected, connect otherwise.
            get
            {
                if (!m_bScanning &&
                    s_bRadioOn &&
                    s_list != null &&
                    s_list.Count == 0 &&
                    WiDiClient.ConnectedState.CONNECTED != m_ConnectState &&
                    WiDiClient.ConnectedState.CONNECTING != m_ConnectState
                    )
                {
                    return "True";
                }
                return "False";
            }
        }

        public String ConnectDefaultButton
        {
            get
            {
                if (!m_bScanning &&
                    s_bRadioOn &&
                    s_list != null &&
                    s_list.Count == 0 &&
                    WiDiClient.ConnectedState.CONNECTED != m_ConnectState &&
                    WiDiClient.ConnectedState.CONNECTING != m_ConnectState
                    )
                {
                    return "False";
                }
                return "True";
            }
        }
        public String DiscoveryNoAdditionalDevicesVisibility
        {
            get
            {
                // Visible when connected and the list is empty, that is, no other adapter was
                // found.
                if (!m_bScanning && s_bRadioOn && null != s_list && 0 == s_list.Count && 
                    WiDiClient.ConnectedState.CONNECTED == m_ConnectState &&
                    WiDiClient.ConnectedState.CONNECTING != m_ConnectState)
                {
                    return "Visible";
                }
                return "Hidden";
            }
        }

        public String CancelConnectButtonEnabled
        {
            get
            {
                if (WiDiClient.ConnectedState.CONNECTING == m_ConnectState)
                {
                    return "True";
                }

                return "False";
            }
        }

        private void Hyperlink_Click_Help_Me_Troubleshoot(object sender, RoutedEventArgs e)
        {
            // Each help link opens a topic by name in the compiled help file located by the
            // constructor.
            Help.ShowHelp(null, MainWindow.s_strHelpFile, "Wi_Fi_is_Off.htm");
        }

        private void Hyperlink_Click_Help_Me_Troubleshoot_Pan(object sender, RoutedEventArgs e)
        {
            Help.ShowHelp(null, MainWindow.s_strHelpFile, "Wi_Fi_is_Disabled.htm");
        }

        private void Hyperlink_Click_Help_Me_Troubleshoot_Invalid_Security(object sender, RoutedEventArgs e)
        {
            Help.ShowHelp(null, MainWindow.s_strHelpFile, "Wrong_Security_Profile.htm");
        }

        private void Hyperlink_Click_Help_Me_Troubleshoot_No_Adapters(object sender, RoutedEventArgs e)
        {
            Help.ShowHelp(null, MainWindow.s_strHelpFile, "Adapter_is_Not_Detected.htm");
        }

        private void Hyperlink_Click_Tell_Me_More_No_Adapters(object sender, RoutedEventArgs e)
        {
            // Opens an external web page through the shell's default handler.
            System.Diagnostics.Process.Start("http://www.wirelessdisplay.example/");
        }

        /// <summary>
        /// The auto-connect menu item is enabled only for a paired selected adapter and is checked
        /// when that adapter is the auto-connect target.
        /// </summary>
        private void MenuItem_Loaded(object sender, RoutedEventArgs e)
        {
            Int32 nSelectedIndex = ClientList.SelectedIndex;
            if (0 <= nSelectedIndex)
            {
                if (s_list[nSelectedIndex].Paired)
                {
                    (e.Source as System.Windows.Controls.MenuItem).IsEnabled = true;
                    if (s_list[nSelectedIndex].MACAddress == m_strAutoConnect)
                        (e.Source as System.Windows.Controls.MenuItem).IsChecked = true;
                    else
                        (e.Source as System.Windows.Controls.MenuItem).IsChecked = false;
                }
                else
                {
                    (e.Source as System.Windows.Controls.MenuItem).IsChecked = false;
                    (e.Source as System.Windows.Controls.MenuItem).IsEnabled = false;
                }
            }
            else
            {
                (e.Source as System.Windows.Controls.MenuItem).IsChecked = false;
                (e.Source as System.Windows.Controls.MenuItem).IsEnabled = false;
            }
        }

        /// <summary>
        /// Same toggle as SelectAutoConnect, applied to the connected adapter without a pairing
        /// check.
        /// </summary>
        private void Button_Click_AutoConnect2(object sender, RoutedEventArgs e)
        {
            RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\" + MainWindow.s_CompanyName + @"\" + MainWindow.s_RegProductName);
            if (regkey != null)
            {
                if (m_strAutoConnect == m_ConnectedItem.MACAddress)
                {
                    m_strAutoConnect = "";
                    regkey.SetValue("AutoConnect", "");
                }
                else
                {
                    MessageBoxResult res = MessageBoxResult.OK;

                    // Allow switching without bug
                    if (0 != m_strAutoConnect.Length)
                        res = MsgBox.AUTO_CONNECT_ADAPTER_CHANGED();

                    if (MessageBoxResult.OK == res)
                    {
                        m_strAutoConnect = m_ConnectedItem.MACAddress;
                        regkey.SetValue("AutoConnect", m_ConnectedItem.MACAddress);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the connected item's menu entry when it is the auto-connect target.
        /// </summary>
        private void MenuItem_Loaded2(object sender, RoutedEventArgs e)
        {
            if (m_ConnectedItem.MACAddress == m_strAutoConnect)
                (e.Source as System.Windows.Controls.MenuItem).IsChecked = true;
            else
                (e.Source as System.Windows.Controls.MenuItem).IsChecked = false;
        }
        #endregion Public Functions
    }
}
