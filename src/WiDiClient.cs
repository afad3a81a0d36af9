/*
 * Describes one wireless display adapter as found by discovery, with its connection state, and
 * exposes string properties that XAML bindings convert to images, visibility, weights and enabled
 * states. Several getters read HomePage.s_HomePage, so they need the page to exist. The class
 * raises no change notifications, which is why the page rebinds after changing an item. Two static
 * comparers order the page's adapter list: ColumnBasedCompare follows the static s_SortColumn and
 * s_direction set by HomePage.Sort, and DefaultCompare ignores them.
 */
using System;
using System.ComponentModel;

namespace WiDiApp
{
    /// <summary>
    /// Instances come from discovery results, from the page's placeholder and from the screenshot
    /// sequences; Equals is not overridden here, so the page's List.Remove calls match items by
    /// reference.
    /// </summary>
    public class WiDiClient
    {
        /// <summary>
        /// ConnectedState holds the current connection state of an adapter from this system.
        /// Different adapters may be connected from other systems, and this will not be accounted for here.
        /// </summary>
        public enum ConnectedState
        {
            /// <summary>
            /// NONE marks the page's placeholder item rather than a real adapter.
            /// </summary>
            NONE,
            DISCONNECTED,
            CONNECTED,
            CONNECTING
        };

        /// <summary>
        /// SortColumn indicates which column (if any) the user has chosen to sort the list by.
        /// </summary>
        public enum SortColumn
        {
            NO_COLUMN,
            PAIRED_STATE,
            ADAPTER_NAME,
            ADAPTER_ID,
            ADAPTER_BRAND,
            SIGNAL_STRENGTH,
        };

        /// <summary>
        /// Shared by every list; NO_COLUMN makes HomePage.SortList use DefaultCompare. s_direction
        /// starts as Ascending, the enum's default value.
        /// </summary>
        public static SortColumn s_SortColumn = SortColumn.NO_COLUMN;
        public static ListSortDirection s_direction;

        public WiDiClient(uint dwId,
            ConnectedState state,
            bool bPaired,
            int nSignalStrength,
            int nOverscanCompensation,
            String strAdapterName,
            String strAdapterModel,
            String strAdapterManufacturer,
            String strIPAddress,
            String strMACAddress,
            String strAdapterFirmwareVersion,
            String strAdapterHardwareVersion,
            String strTVID)
        {
            m_dwId = dwId;
            m_State = state;
            m_bPaired = bPaired;
            m_nSignalStrength = nSignalStrength;
            m_strTVID = strTVID;
            // Width starts at 500 for every item, whatever the arguments.
            m_nWidth = 500;
            m_bEditName = false;
            m_strAdapterName = strAdapterName;
            m_strAdapterModel = strAdapterModel;
            m_strAdapterFirmwareVersion = strAdapterFirmwareVersion;
            m_strAdapterHardwareVersion = strAdapterHardwareVersion;
            m_nOverscanCompensation = nOverscanCompensation;
            m_strIPAddress = strIPAddress;
            m_strMACAddress = strMACAddress;
            m_bScanning = false;
            m_strAdapterManufacturer = strAdapterManufacturer;
            m_strAdapterModel = strAdapterManufacturer;
        }

        public UInt32 Id
        {
            get { return m_dwId; }
            set { m_dwId = value; }
        }

        public Boolean Paired
        {
            get { return m_bPaired; }
            set { m_bPaired = value; }
        }

        public Boolean Scanning
        {
            get { return m_bScanning; }
            set { m_bScanning = value; }
        }

        public String IPAddress
        {
            get { return m_strIPAddress; }
            set { m_strIPAddress = value; }
        }

        public String MACAddress
        {
            get { return m_strMACAddress; }
            set { m_strMACAddress = value; }
        }

        public String AdapterId
        {
            // Builds the id from the last two byte pairs of a dash-separated MAC, so
            // "00-00-00-00-12-34" gives "1234"; a MAC shorter than 17 characters, such as the
            // placeholder's empty one, makes Substring throw.
            get { return m_strMACAddress.Substring(12, 2) + m_strMACAddress.Substring(15, 2); }
        }

        public String AdapterName
        {
            get
            {
                return m_strAdapterName;
            }
            set
            {
                m_strAdapterName = value;
            }
        }

        /// <summary>
        /// AdapterBrand and AdapterManufacturer read and write the same field.
        /// </summary>
        public String AdapterBrand
        {
            get { return m_strAdapterManufacturer; }
            set { m_strAdapterManufacturer = value; }
        }

        public String AdapterManufacturer
        {
            get { return m_strAdapterManufacturer; }
            set { m_strAdapterManufacturer = value; }
        }

        public String AdapterFirmwareVersion
        {
            get { return m_strAdapterFirmwareVersion; }
            set { m_strAdapterFirmwareVersion = value; }
        }

        public String AdapterHardwareVersion
        {
            get { return m_strAdapterHardwareVersion; }
            set { m_strAdapterHardwareVersion = value; }
        }

        public int OverscanCompensation
        {
            get { return m_nOverscanCompensation; }
            set { m_nOverscanCompensation = value; }
        }

        /// <summary>
        /// The icon is chosen by precedence: connected, connecting, the placeholder's NONE, then
        /// paired or unpaired for a disconnected adapter; TVIcon32 applies the same order to the
        /// smaller images.
        /// </summary>
        public String TVIcon48
        {
            get
            {
                if (ConnectedState.CONNECTED == m_State)
                {
                    return "Resources/connected.png";
                }
                if (ConnectedState.CONNECTING == m_State)
                {
                    return "Resources/connecting.png";
                }
                else if (ConnectedState.NONE == m_State)
                {
                    return "Resources/disconnected.png";
                }
                else if (m_bPaired)
                {
                    return "Resources/paired.png";
                }
                else
                {
                    return "Resources/unpaired.png";
                }
            }
        }

        public String TVIcon32
        {
            get
            {
                if (ConnectedState.CONNECTED == m_State)
                {
                    return "Resources/connected32.png";
                }
                if (ConnectedState.CONNECTING == m_State)
                {
                    return "Resources/connecting32.png";
                }
                else if (ConnectedState.NONE == m_State)
                {
                    return "Resources/disconnected32.png";
                }
                else if (m_bPaired)
                {
                    return "Resources/paired32.png";
                }
                else
                {
                    return "Resources/unpaired32.png";
                }
            }
        }

        /// <summary>
        /// An exact, case-sensitive match on the one brand string tested here selects the branded
        /// model name and, in the two getters below, the branded registration page and logo.
        /// </summary>
        public String AdapterModelName
        {
            get
            {
                if (m_strAdapterManufacturer == "ZENTAVEL")
                {
                    return "ZENTAVEL PTV1000";
                }
                else
                {
                    return "ADAPTER";
                }
            }
        }

        public String AdapterRegistrationUrl
        {
            get
            {
                if (m_strAdapterManufacturer == "ZENTAVEL")
                {
                    return "http://www.zentavel.com/register";
                }
                else
                {
                    return "http://www.intel.com/go/wirelessdisplayadapter";
                }
            }
        }

        /// <summary>
        /// Only a connecting item is drawn transparent; during that time the page's animation
        /// drives its separate TVIconOverlay element.
        /// </summary>
        public String TVIconOpacity
        {
            get
            {
                if (ConnectedState.CONNECTED == m_State)
                {
                    return "1";
                }
                if (ConnectedState.CONNECTING == m_State)
                {
                    return "0";
                }
                else if (ConnectedState.NONE == m_State)
                {
                    return "1";
                }
                else if (m_bPaired)
                {
                    return "1";
                }
                else
                {
                    return "1";
                }
            }
        }

        public String BarsImage
        {
            get
            {
                // Maps strength to an image number with integer arithmetic: 0 gives 1, 70 gives 1
                // + 350 / 101 = 4, and 100 gives 1 + 500 / 101 = 5, so strengths 0 to 100 yield 1
                // to 5 and never the 0-bar image.
                int imgNumber = 1 + (5 * m_nSignalStrength / 101);
                return "Resources\\" + imgNumber + "bars.png";
            }
        }

        public String LogoToDisplay
        {
            get
            {
                // The brand logo appears only while connecting or connected; every other state
                // shows the default logo.
                if (ConnectedState.CONNECTED == m_State || ConnectedState.CONNECTING == m_State)
                {
                    if (m_strAdapterManufacturer == "ZENTAVEL")
                    {
                        return "Resources\\zentavel-logo.png";
                    }
                    else
                    {
                        return "Resources\\intel_160_120_96dpi.png";
                    }
                }
                else
                {
                    return "Resources\\intel_160_120_96dpi.png";
                }
            }
        }

        public Int32 SignalStrength
        {
            get { return m_nSignalStrength; }
            set { m_nSignalStrength = value; }
        }

        public Int32 Width
        {
            get { return m_nWidth; }
            set { m_nWidth = value; }
        }

        public ConnectedState State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        public String NoConnectionStatusVisiblity
        {
            get
            {
                // True for the placeholder while it is not scanning.
                if ((ConnectedState.NONE == m_State) && (m_bScanning == false))
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public String ConnectingStatusVisiblity
        {
            get
            {
                // ConnectingStatusVisiblity and AutoConnectingStatusVisiblity split the connecting
                // state by the page's m_bAutoConnecting, so exactly one of them is visible while
                // connecting.
                if ((ConnectedState.CONNECTING == m_State) && (HomePage.s_HomePage.m_bAutoConnecting == false))
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }
        
        public String AutoConnectingStatusVisiblity
        {
            get
            {
                if ((ConnectedState.CONNECTING == m_State) && (HomePage.s_HomePage.m_bAutoConnecting == true))
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public String ConnectedStatusVisiblity
        {
            get
            {
                if (ConnectedState.CONNECTED == m_State)
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public String FontWeight
        {
            get
            {
                if (ConnectedState.CONNECTED == m_State)
                {
                    return "Bold";
                }
                else
                {
                    return "Normal";
                }
            }
        }

        public String ConnectedOnlyVisibility
        {
            get
            {
                if (ConnectedState.CONNECTED == m_State)
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public String NotConnectedOnlyVisibility
        {
            get
            {
                if (ConnectedState.CONNECTED != m_State)
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public String ConnectedOnlyEnabled
        {
            get
            {
                if (ConnectedState.CONNECTED == m_State)
                {
                    return "True";
                }
                else
                {
                    return "False";
                }
            }
        }

        public String ConnectedVisibility
        {
            get
            {
                if ((ConnectedState.CONNECTED == m_State) || (ConnectedState.CONNECTING == m_State))
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public String ConnectingVisibility
        {
            get
            {
                if (ConnectedState.CONNECTING == m_State)
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public String ScanningStatusVisiblity
        {
            get
            {
                // The scanning text is hidden while the page is auto-connecting, when
                // AutoConnectingStatusVisiblity applies instead.
                if ((m_bScanning == true) && (HomePage.s_HomePage.m_bAutoConnecting == false))
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public String SetupVisibility
        {
            get
            {
                // SetupVisibility and NewItemVisibility are complementary on the paired flag.
                if (m_bPaired)
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public String NewItemVisibility
        {
            get
            {
                if (!m_bPaired)
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public String Pin
        {
            get{return m_strPin;}
            set{m_strPin = value;}
        }

        public String TVID
        {
            get { return m_strTVID; }
            set { m_strTVID = value; }
        }

        public Boolean EditName
        {
            get { return m_bEditName; }
            set { m_bEditName = value; }
        }

        public Boolean AutoConnect
        {
            get {
                // Derived from the page's auto-connect MAC; the setter discards any value, so the
                // flag changes only through the page's auto-connect handlers.
                if (m_strMACAddress == HomePage.s_HomePage.m_strAutoConnect)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
            }
        }

        public String AdapterHardwareVersionVisibility
        {
            get
            {
                // The two hardware version visibilities are complementary on EditName.
                if (m_bEditName)
                {
                    return "Hidden";
                }
                else
                {
                    return "Visible";
                }
            }
        }

        public String EditAdapterHardwareVersionVisibility
        {
            get
            {
                if (m_bEditName)
                {
                    return "Visible";
                }
                else
                {
                    return "Hidden";
                }
            }
        }

        public String ConnectContextMenuEnabled
        {
            get
            {
                // Depends only on the page-wide state, so every item's connect menu entry is
                // disabled while any connection is active or starting.
                if ((ConnectedState.CONNECTED == HomePage.s_HomePage.m_ConnectState) || (ConnectedState.CONNECTING == HomePage.s_HomePage.m_ConnectState))
                {
                    return "False";
                }
                else
                {
                    return "True";
                }
            }
        }

        
        private UInt32 m_dwId;
        private ConnectedState m_State;
        private Int32 m_nSignalStrength;
        private String m_strPin;
        private Int32 m_nWidth;
        private Boolean m_bEditName;
        private String m_strAdapterName;
        private String m_strAdapterModel;
        private String m_strAdapterFirmwareVersion;
        private String m_strAdapterHardwareVersion;
        private int m_nOverscanCompensation;
        private String m_strTVID;
        private String m_strAdapterManufacturer;
        private String m_strIPAddress;
        private String m_strMACAddress;
        private Boolean m_bPaired;
        private Boolean m_bScanning;

        /// <summary>
        /// Returns negative value if member x should come before member y;
        /// 0 if it doesn't matter which come first;
        /// positive if x comes after y
        /// </summary>
        /// <param name="x">first client to be compared</param>
        /// <param name="y">second client to be compared</param>
        /// <returns>negative if x earlier in sort order than y, 0 for tie, positive if x comes after y</returns>
        public static int ColumnBasedCompare(WiDiClient x, WiDiClient y)
        {
            // Nulls sort before non-null values in the ascending result, and because the final
            // sign flip also applies to them, they sort last when descending. Paired items and
            // stronger signals come first in ascending order; names, ids and brands use
            // culture-sensitive String.Compare, and NO_COLUMN leaves every pair equal. Strengths
            // 70 and 100 put 100 first under Ascending and 70 first under Descending.
            Int32 nCompare = 0;

            if (null == x)
            {
                if (null == y)
                {
                    nCompare = 0;
                }
                else
                {
                    nCompare = -1;
                }
            }
            else
            {
                if (null == y)
                {
                    nCompare = 1;
                }
                else
                {
                    switch (s_SortColumn)
                    {
                        case SortColumn.PAIRED_STATE:
                            if (x.m_bPaired == y.m_bPaired)
                            {
                                nCompare = 0;
                            }
                            else if (x.m_bPaired && (!y.m_bPaired))
                            {
                                nCompare = -1;
                            }
                            else if ((!x.m_bPaired) && y.m_bPaired)
                            {
                                nCompare = 1;
                            }

                            break;
                        case SortColumn.ADAPTER_NAME:
                            nCompare = String.Compare(x.m_strAdapterName, y.m_strAdapterName);
                            break;

                        case SortColumn.ADAPTER_ID:
                            nCompare = String.Compare(x.AdapterId, y.AdapterId);
                            break;

                        case SortColumn.ADAPTER_BRAND:
                            nCompare = String.Compare(x.m_strAdapterManufacturer, y.m_strAdapterManufacturer);
                            break;

                        case SortColumn.SIGNAL_STRENGTH:
                            if (x.SignalStrength == y.SignalStrength)
                            {
                                nCompare = 0;
                            }
                            else if (x.SignalStrength < y.SignalStrength)
                            {
                                nCompare = 1;
                            }
                            else
                            {
                                nCompare = -1;
                            }
                            break;
                    }
                }
            }

            // The direction is applied once, at the end, by negating the result.
            if (s_direction == ListSortDirection.Ascending)
            {
                return nCompare;
            }
            else
            {
                return -nCompare;
            }
        }

        /// <summary>
        /// Returns negative value if member x should come before member y;
        /// 0 if it doesn't matter which come first;
        /// positive if x comes after y
        /// </summary>
        /// <param name="x">first client to be compared</param>
        /// <param name="y">second client to be compared</param>
        /// <returns>negative if x earlier in sort order than y, 0 for tie, positive if x comes after y</returns>
        /// <remarks>
        /// This comparison function provides the default sorting order to put adapters in.
        /// It is used automatically when the user has not selected sorting by a particular column.
        /// But if they select a column and then deselect, we revert back to this default sorting.
        /// 
        /// IT will be used typically only when initially room scanning.
        /// 
        /// This function is not guaranteed to be reflexive: DefaultCompare(x,y) and DefaultCompare(y,x) are not guaranteed
        /// to result in opposite signs (e.g. -1 from first and +1 from second).  This is because it does not make sense semantically
        /// to talk about an order between say one adapter already connected, and another adapter paired but not connected.  It does 
        /// not matter on the order chosen, so this means that when receiving an Undefined return value from this function, the caller
        /// should not exchange the operands in order to check if the return value flips to the opposite sign.
        /// </remarks>
        public static int DefaultCompare(WiDiClient x, WiDiClient y)
        {
            // Ignores both static sort settings: connected first, then paired before unpaired,
            // then stronger signal first. A paired adapter at 70 comes before an unpaired one at
            // 100, and of two paired ones, 100 precedes 70.
            if (null == x)
            {
                if (null == y)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (null == y)
                {
                    return 1;
                }
                else
                {
                    // For adapter already connected, create a preference...
                    // If both are connected (which shouldn't happen) or neither is connected
                    // then proceed to most basic preferences...
                    // This ordering is not anti-symmetric, i.e. if CompareWithoutColumnSelected(a,b)
                    // returns undefined that means the order is truly irrelevant, neither a nor b
                    // should be preferred.  In other words, the caller should not flip a and b and
                    // check if it gets non-zero value in lieu of a negative value...
                    if ((ConnectedState.CONNECTED == x.State) && (ConnectedState.CONNECTED == y.State))
                    {
                        return 0;
                    }
                    if (ConnectedState.CONNECTED == x.State)
                    {
                        return -1;
                    }
                    if (ConnectedState.CONNECTED == y.State)
                    {
                        return 1;
                    }
                    else
                    {
                        // If paired state differs, then return PAIRED first...
                        if (x.m_bPaired && (!y.m_bPaired))
                        {
                            return -1;
                        }
                        else if ((!x.m_bPaired) && y.m_bPaired)
                        {
                            return 1;
                        }
                        else
                        {
                            if (x.SignalStrength == y.SignalStrength)
                            {
                                return 0;
                            }
                            else if (x.SignalStrength < y.SignalStrength)
                            {
                                return 1;
                            }
                            else
                            {
                                return -1;
                            }
                        }
                    }
                }
            }
        }
    }
}
