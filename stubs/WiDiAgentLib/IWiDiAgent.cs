// Stand-in for the device service that drives the display adapters; not the real library.
// Exactly the calls the program makes. Ids are the adapter ids posted with Discovery_Results;
// string outputs are written to buf, at most len - 1 characters.

using System;
using System.Text;

namespace WiDiAgentLib
{
    public interface IWiDiAgent
    {
        // Start and shutdown
        void InitializeHWND(string strCompany, string strProduct, IntPtr hWnd, uint nMsg);
        void InitDiscoveryAndSetup();
        void DeinitDiscoveryAndSetup();
        void StartPan(uint nMode);
        void SyncDisconnectAndShutdown(uint id);

        // Discovery and adapters
        void StartDiscovery();
        void CancelDiscovery();
        void get_Paired(uint id, out int pnPaired);
        void get_AdapterName(uint id, StringBuilder buf, uint len);
        void put_AdapterName(uint id, string strName);
        void get_AdapterModel(uint id, StringBuilder buf, uint len);
        void get_AdapterIPAddr(uint id, StringBuilder buf, uint len);
        void get_AdapterMACAddr(uint id, StringBuilder buf, uint len);
        void get_TVId(uint id, StringBuilder buf, uint len);
        void get_AdapterSignalStrength(uint id, out int pnSignal);
        void get_AdapterOverscanCompensation(uint id, out int pnValue);
        void put_AdapterOverscanCompensation(uint id, int nValue);
        void DeleteProfile(uint id);
        void DeleteAllProfiles();

        // Connection
        void ConnectAll(uint id);
        void put_Pin(uint id, string strPin);
        void DisconnectAll(uint id);
        void GetSignalQuality(uint id, out int pnBars);
        void get_AdapterFirmwareVersion(StringBuilder buf, uint len);
        void get_AdapterHardwareVersion(StringBuilder buf, uint len);

        // Streaming
        void StartBuildingGraph();
        void ContinueBuildingGraph();
        void AbortBuildingGraph();
        void RestartThread();
        void CheckAudioMode(out int pfNewFormat, out int pnSampleRate, out int pnChannels, out int pnSampleSize);
        void IsModeCompatible(out int pfNewFormat);
        void ExecuteCursorPrefs(int nValue);

        // Settings
        void get_SessionName(StringBuilder buf, uint len);
        void put_SessionName(string strValue);
        void get_TargetIP(StringBuilder buf, uint len);
        void put_TargetIP(string strValue);
        void get_OutgoingIP(StringBuilder buf, uint len);
        void put_OutgoingIP(string strValue);
        void get_NetPort(out int pnValue);
        void put_NetPort(int nValue);
        void get_EncBitrateMin(out uint pnValue);
        void put_EncBitrateMin(uint nValue);
        void get_EncBitrateAvg(out uint pnValue);
        void put_EncBitrateAvg(uint nValue);
        void get_EncBitrateMaxAverage(out uint pnValue);
        void put_EncBitrateMaxAverage(uint nValue);
        void get_EncBitrateMax(out uint pnValue);
        void put_EncBitrateMax(uint nValue);
        void get_EncVBRMode(out uint pnValue);
        void put_EncVBRMode(uint nValue);
        void get_EncVBVBufferSize(out uint pnValue);
        void put_EncVBVBufferSize(uint nValue);
        void get_EncFramerate(out int pnValue);
        void put_EncFramerate(int nValue);
        void get_StreamingProtocol(out int pnValue);
        void put_StreamingProtocol(int nValue);
        void get_ConnectionlessStream(out int pnValue);
        void put_ConnectionlessStream(int nValue);
        void get_ShowStats(out int pnValue);
        void put_ShowStats(int nValue);
        void get_DSSim(out int pnValue);
        void put_DSSim(int nValue);
        void get_CursorPrefs(out int pnShowCursor, out int pnShowContext);
        void put_CursorPrefs(int nShowCursor, int nShowContext);
        void get_RadioState(out int pnValue);
        void put_RadioState(int nValue);
        void get_DisplayTopology(out int pnValue);
        void SaveProperties();
        void ResetProperties();

        // Firmware update
        void FWUpdateINIVersions(string strIniFile, StringBuilder bufFirmware, uint lenFirmware, StringBuilder bufFile, uint lenFile);
        void FWUpdateCompareVersions(string strVersionA, string strVersionB, out int pnResult);
        void FWUpdateStart(string strIniFile, string strIPAddr, uint nBlockSize, uint nImageSize, out int pnResp);
        void get_FWUpdateStatus(out int pnDone, out int pnCurBytes, out int pnTotalBytes, out int pnPercent, out int pnReadyForReset, out int pnStatus);
        void FWUpdateCleanUp();
    }
}
