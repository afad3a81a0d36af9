// Stand-in for the device service that drives the display adapters; not the real library.
// The notification ids and values it posts to the program's window.

namespace WiDiAgentLib
{
    public enum Notify_Ids
    {
        Device_Failed,
        Topology_Configured,
        Pan_State,
        Radio_Off,
        QOS_Failed,
        Audio_Notification,
        Audio_Notification_End,
        Stream_Firmware_Initializing,
        Stream_Start,
        Stream_Stop,
        Discovery_Results,
        Discovery_State,
        Discovery_Stop,
        Wireless_Display_Ready,
        IP_Address_Assigned,
        StreamText_Failed,
        RTSP_Setup,
        TearDown,
        Explicit_Disconnect,
        Device_Lost,
        Connect_Timeout,
        Disconnected,
        Connect_Failed,
        Pin_Request,
        Pin_Failed,
        Video_Notification,
        Video_Composition,
        Video_Mode_Change,
        Close_Mirror
    }

    public enum _tagAudioNotifications
    {
        AUDIO_IN_USE,
        AUDIO_DEVICE_TRANSITION,
        UNSUPPORTED_AUDIO_FORMAT,
        AUDIO_MODE_CHANGED,
        AUDIO_MUTE_TAMPERING,
        AUDIO_VOLUME_TAMPERING
    }

    public enum _tagDiscoveryStateValues
    {
        DISCOVERY_COMPLETE,
        CANCELLED,
        FAILED
    }

    public enum _tagVideoFilterExecutingNotifications
    {
        VIDEO_COMPOSITION_ACTIVATED,
        VIDEO_COMPOSITION_DEACTIVATED,
        VIDEO_NOT_SUPPORTED
    }
}
