// Stand-in for the device service that drives the display adapters; not the real library.
// The adapters come from Adapters.txt beside the exe, the firmware versions from the named INI
// file there, and everything else is kept in fields for the run. Notifications are posted to
// the window given to InitializeHWND as (message, Notify_Id, value).

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace WiDiAgentLib
{
    public class WiDiAgent : IWiDiAgent
    {
        private class Adapter
        {
            public uint Id;
            public string Name;
            public string MAC;
            public string IP;
            public int Signal;
            public bool Paired;
            public string Pin;
            public string FirmwareVersion;
            public string HardwareVersion;
            public string Model;
            public string TVId;
            public int OverscanCompensation;
        }

        private const string c_strAdaptersFile = "Adapters.txt";
        private const int c_hrFirmwareFilesMissing = unchecked((int)0x8015500B);
        private const int c_nFWStepPercent = 20;
        private const int c_nDiscoveryStepMs = 1000;

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        private IntPtr m_hWnd;
        private uint m_nMsg;
        private bool m_bPanStarted = false;
        private List<Adapter> m_Adapters = new List<Adapter>();
        private Adapter m_Connected;
        private Timer m_DiscoveryTimer;
        private int m_nNextResult;

        private string m_strSessionName;
        private string m_strTargetIP;
        private string m_strOutgoingIP;
        private int m_nNetPort;
        private uint m_nEncBitrateMin;
        private uint m_nEncBitrateAvg;
        private uint m_nEncBitrateMaxAverage;
        private uint m_nEncBitrateMax;
        private uint m_nEncVBRMode;
        private uint m_nEncVBVBufferSize;
        private int m_nEncFramerate;
        private int m_nStreamingProtocol;
        private int m_nConnectionlessStream;
        private int m_nShowStats;
        private int m_nDSSim;
        private int m_nShowCursor;
        private int m_nShowContext;
        private int m_nRadioState;
        private int m_nDisplayTopology;

        private Adapter m_FWAdapter;
        private string m_strFWVersion;
        private int m_nFWTotalBytes;
        private int m_nFWPercent;
        private bool m_bFWDone;

        public WiDiAgent()
        {
            ResetProperties();

            uint id = 1;
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, c_strAdaptersFile)))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;

                string[] f = line.Split('|');
                Adapter a = new Adapter();
                a.Id = id++;
                a.Name = f[0];
                a.MAC = f[1];
                a.IP = f[2];
                a.Signal = int.Parse(f[3]);
                a.Paired = f[4] == "1";
                a.Pin = f[5];
                a.FirmwareVersion = f[6];
                a.HardwareVersion = f[7];
                a.Model = f[8];
                a.TVId = f[9];
                a.OverscanCompensation = 0;
                m_Adapters.Add(a);
            }
        }

        private void Post(Notify_Ids id, int value)
        {
            PostMessage(m_hWnd, m_nMsg, (IntPtr)(int)id, (IntPtr)value);
        }

        private Adapter Find(uint id)
        {
            return m_Adapters[(int)id - 1];
        }

        private static void Copy(string s, StringBuilder buf, uint len)
        {
            buf.Length = 0;
            buf.Append(s.Length < len ? s : s.Substring(0, (int)len - 1));
        }

        // Start and shutdown

        public void InitializeHWND(string strCompany, string strProduct, IntPtr hWnd, uint nMsg)
        {
            m_hWnd = hWnd;
            m_nMsg = nMsg;
        }

        // A service that has set up discovery reports its topology with the radio state.
        public void InitDiscoveryAndSetup()
        {
            Post(Notify_Ids.Topology_Configured, m_nRadioState);
        }

        public void DeinitDiscoveryAndSetup()
        {
        }

        public void StartPan(uint nMode)
        {
            if (!m_bPanStarted)
            {
                m_bPanStarted = true;
                Post(Notify_Ids.Pan_State, 1);
            }
        }

        public void SyncDisconnectAndShutdown(uint id)
        {
        }

        // Discovery and adapters

        // Discovery takes time as a radio search does: one adapter's result each step from a
        // timer thread, then DISCOVERY_COMPLETE.
        public void StartDiscovery()
        {
            lock (m_Adapters)
            {
                StopDiscovery();
                m_nNextResult = 0;
                m_DiscoveryTimer = new Timer(new TimerCallback(PostNextResult), null, c_nDiscoveryStepMs, c_nDiscoveryStepMs);
            }
        }

        private void PostNextResult(object state)
        {
            lock (m_Adapters)
            {
                if (m_DiscoveryTimer == null)
                    return;
                if (m_nNextResult < m_Adapters.Count)
                {
                    Post(Notify_Ids.Discovery_Results, (int)m_Adapters[m_nNextResult++].Id);
                }
                else
                {
                    StopDiscovery();
                    Post(Notify_Ids.Discovery_State, (int)_tagDiscoveryStateValues.DISCOVERY_COMPLETE);
                }
            }
        }

        private void StopDiscovery()
        {
            if (m_DiscoveryTimer != null)
            {
                m_DiscoveryTimer.Dispose();
                m_DiscoveryTimer = null;
            }
        }

        public void CancelDiscovery()
        {
            lock (m_Adapters)
            {
                StopDiscovery();
                Post(Notify_Ids.Discovery_State, (int)_tagDiscoveryStateValues.CANCELLED);
            }
        }

        public void get_Paired(uint id, out int pnPaired)
        {
            pnPaired = Find(id).Paired ? 1 : 0;
        }

        public void get_AdapterName(uint id, StringBuilder buf, uint len)
        {
            Copy(Find(id).Name, buf, len);
        }

        public void put_AdapterName(uint id, string strName)
        {
            Find(id).Name = strName;
        }

        public void get_AdapterModel(uint id, StringBuilder buf, uint len)
        {
            Copy(Find(id).Model, buf, len);
        }

        public void get_AdapterIPAddr(uint id, StringBuilder buf, uint len)
        {
            Copy(Find(id).IP, buf, len);
        }

        public void get_AdapterMACAddr(uint id, StringBuilder buf, uint len)
        {
            Copy(Find(id).MAC, buf, len);
        }

        public void get_TVId(uint id, StringBuilder buf, uint len)
        {
            Copy(Find(id).TVId, buf, len);
        }

        public void get_AdapterSignalStrength(uint id, out int pnSignal)
        {
            pnSignal = Find(id).Signal;
        }

        public void get_AdapterOverscanCompensation(uint id, out int pnValue)
        {
            pnValue = Find(id).OverscanCompensation;
        }

        public void put_AdapterOverscanCompensation(uint id, int nValue)
        {
            Find(id).OverscanCompensation = nValue;
        }

        public void DeleteProfile(uint id)
        {
            Find(id).Paired = false;
        }

        public void DeleteAllProfiles()
        {
            foreach (Adapter a in m_Adapters)
                a.Paired = false;
        }

        // Connection

        public void ConnectAll(uint id)
        {
            m_Connected = Find(id);
            if (m_Connected.Paired)
                PostConnected();
            else
                Post(Notify_Ids.Pin_Request, 0);
        }

        public void put_Pin(uint id, string strPin)
        {
            Adapter a = Find(id);
            if (strPin == a.Pin)
            {
                a.Paired = true;
                PostConnected();
            }
            else
            {
                Post(Notify_Ids.Pin_Failed, 0);
            }
        }

        // The program runs its connect steps from Wireless_Display_Ready with simulated discovery
        // (DSSim 1) and from RTSP_Setup otherwise.
        private void PostConnected()
        {
            Post(Notify_Ids.Wireless_Display_Ready, 0);
            if (m_nDSSim == 0)
                Post(Notify_Ids.RTSP_Setup, 0);
        }

        public void DisconnectAll(uint id)
        {
            m_Connected = null;
            Post(Notify_Ids.Disconnected, 0);
        }

        public void GetSignalQuality(uint id, out int pnBars)
        {
            // Signal 0..100 to bars 0..5 in six equal steps.
            pnBars = Find(id).Signal * 6 / 101;
        }

        public void get_AdapterFirmwareVersion(StringBuilder buf, uint len)
        {
            Copy(m_Connected.FirmwareVersion, buf, len);
        }

        public void get_AdapterHardwareVersion(StringBuilder buf, uint len)
        {
            Copy(m_Connected.HardwareVersion, buf, len);
        }

        // Streaming

        public void StartBuildingGraph()
        {
        }

        public void ContinueBuildingGraph()
        {
        }

        public void AbortBuildingGraph()
        {
        }

        public void RestartThread()
        {
        }

        public void CheckAudioMode(out int pfNewFormat, out int pnSampleRate, out int pnChannels, out int pnSampleSize)
        {
            pfNewFormat = 1;
            pnSampleRate = 48000;
            pnChannels = 2;
            pnSampleSize = 16;
        }

        public void IsModeCompatible(out int pfNewFormat)
        {
            pfNewFormat = 1;
        }

        public void ExecuteCursorPrefs(int nValue)
        {
        }

        // Settings

        public void get_SessionName(StringBuilder buf, uint len) { Copy(m_strSessionName, buf, len); }
        public void put_SessionName(string strValue) { m_strSessionName = strValue; }
        public void get_TargetIP(StringBuilder buf, uint len) { Copy(m_strTargetIP, buf, len); }
        public void put_TargetIP(string strValue) { m_strTargetIP = strValue; }
        public void get_OutgoingIP(StringBuilder buf, uint len) { Copy(m_strOutgoingIP, buf, len); }
        public void put_OutgoingIP(string strValue) { m_strOutgoingIP = strValue; }
        public void get_NetPort(out int pnValue) { pnValue = m_nNetPort; }
        public void put_NetPort(int nValue) { m_nNetPort = nValue; }
        public void get_EncBitrateMin(out uint pnValue) { pnValue = m_nEncBitrateMin; }
        public void put_EncBitrateMin(uint nValue) { m_nEncBitrateMin = nValue; }
        public void get_EncBitrateAvg(out uint pnValue) { pnValue = m_nEncBitrateAvg; }
        public void put_EncBitrateAvg(uint nValue) { m_nEncBitrateAvg = nValue; }
        public void get_EncBitrateMaxAverage(out uint pnValue) { pnValue = m_nEncBitrateMaxAverage; }
        public void put_EncBitrateMaxAverage(uint nValue) { m_nEncBitrateMaxAverage = nValue; }
        public void get_EncBitrateMax(out uint pnValue) { pnValue = m_nEncBitrateMax; }
        public void put_EncBitrateMax(uint nValue) { m_nEncBitrateMax = nValue; }
        public void get_EncVBRMode(out uint pnValue) { pnValue = m_nEncVBRMode; }
        public void put_EncVBRMode(uint nValue) { m_nEncVBRMode = nValue; }
        public void get_EncVBVBufferSize(out uint pnValue) { pnValue = m_nEncVBVBufferSize; }
        public void put_EncVBVBufferSize(uint nValue) { m_nEncVBVBufferSize = nValue; }
        public void get_EncFramerate(out int pnValue) { pnValue = m_nEncFramerate; }
        public void put_EncFramerate(int nValue) { m_nEncFramerate = nValue; }
        public void get_StreamingProtocol(out int pnValue) { pnValue = m_nStreamingProtocol; }
        public void put_StreamingProtocol(int nValue) { m_nStreamingProtocol = nValue; }
        public void get_ConnectionlessStream(out int pnValue) { pnValue = m_nConnectionlessStream; }
        public void put_ConnectionlessStream(int nValue) { m_nConnectionlessStream = nValue; }
        public void get_ShowStats(out int pnValue) { pnValue = m_nShowStats; }
        public void put_ShowStats(int nValue) { m_nShowStats = nValue; }
        public void get_DSSim(out int pnValue) { pnValue = m_nDSSim; }
        public void put_DSSim(int nValue) { m_nDSSim = nValue; }
        public void get_RadioState(out int pnValue) { pnValue = m_nRadioState; }
        public void put_RadioState(int nValue) { m_nRadioState = nValue; }
        public void get_DisplayTopology(out int pnValue) { pnValue = m_nDisplayTopology; }

        public void get_CursorPrefs(out int pnShowCursor, out int pnShowContext)
        {
            pnShowCursor = m_nShowCursor;
            pnShowContext = m_nShowContext;
        }

        public void put_CursorPrefs(int nShowCursor, int nShowContext)
        {
            m_nShowCursor = nShowCursor;
            m_nShowContext = nShowContext;
        }

        public void SaveProperties()
        {
        }

        public void ResetProperties()
        {
            m_strSessionName = "Session";
            m_strTargetIP = "127.0.0.1";
            m_strOutgoingIP = "127.0.0.1";
            m_nNetPort = 5000;
            m_nEncBitrateMin = 1000;
            m_nEncBitrateAvg = 4000;
            m_nEncBitrateMaxAverage = 6000;
            m_nEncBitrateMax = 8000;
            m_nEncVBRMode = 1;
            m_nEncVBVBufferSize = 2000;
            m_nEncFramerate = 30;
            m_nStreamingProtocol = 0;
            m_nConnectionlessStream = 0;
            m_nShowStats = 0;
            m_nDSSim = 0;
            m_nShowCursor = 1;
            m_nShowContext = 0;
            m_nRadioState = 1;
            m_nDisplayTopology = 0;
        }

        // Firmware update

        // Reads key=value lines, skipping ';' comments and [section] lines.
        private static Dictionary<string, string> ReadIni(string strIniFile)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strIniFile);
            if (!File.Exists(path))
                throw new COMException("Firmware update file missing: " + strIniFile, c_hrFirmwareFilesMissing);

            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (line.StartsWith(";") || line.StartsWith("[") || eq < 0)
                    continue;
                values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return values;
        }

        public void FWUpdateINIVersions(string strIniFile, StringBuilder bufFirmware, uint lenFirmware, StringBuilder bufFile, uint lenFile)
        {
            Dictionary<string, string> values = ReadIni(strIniFile);
            Copy(values["FirmwareVersion"], bufFirmware, lenFirmware);
            Copy(values["FileVersion"], bufFile, lenFile);
        }

        public void FWUpdateCompareVersions(string strVersionA, string strVersionB, out int pnResult)
        {
            string[] a = strVersionA.Split('.');
            string[] b = strVersionB.Split('.');
            pnResult = 0;
            for (int i = 0; i < Math.Max(a.Length, b.Length) && pnResult == 0; i++)
            {
                int na = i < a.Length ? int.Parse(a[i]) : 0;
                int nb = i < b.Length ? int.Parse(b[i]) : 0;
                pnResult = na.CompareTo(nb);
            }
        }

        // The stand-in sends nImageSize bytes to the connected adapter, a fifth on each poll of
        // get_FWUpdateStatus; the poll after the last one finishes the update, and the adapter
        // then restarts with the new firmware: the connection drops and Device_Lost is posted.
        public void FWUpdateStart(string strIniFile, string strIPAddr, uint nBlockSize, uint nImageSize, out int pnResp)
        {
            if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strIniFile)))
            {
                pnResp = 1;
                return;
            }

            m_FWAdapter = m_Connected;
            m_strFWVersion = ReadIni(strIniFile)["FirmwareVersion"];
            m_nFWTotalBytes = (int)nImageSize;
            m_nFWPercent = 0;
            m_bFWDone = false;
            pnResp = 0;
        }

        public void get_FWUpdateStatus(out int pnDone, out int pnCurBytes, out int pnTotalBytes, out int pnPercent, out int pnReadyForReset, out int pnStatus)
        {
            if (m_nFWPercent < 100)
            {
                m_nFWPercent += c_nFWStepPercent;
            }
            else if (!m_bFWDone)
            {
                m_bFWDone = true;
                m_FWAdapter.FirmwareVersion = m_strFWVersion;
                m_Connected = null;
                Post(Notify_Ids.Device_Lost, 0);
            }

            pnDone = m_bFWDone ? 1 : 0;
            pnCurBytes = (int)((long)m_nFWTotalBytes * m_nFWPercent / 100);
            pnTotalBytes = m_nFWTotalBytes;
            pnPercent = m_nFWPercent;
            pnReadyForReset = m_nFWPercent >= 100 ? 1 : 0;
            pnStatus = 0;
        }

        public void FWUpdateCleanUp()
        {
            m_FWAdapter = null;
        }
    }
}
