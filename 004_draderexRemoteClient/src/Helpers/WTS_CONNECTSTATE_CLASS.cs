namespace draderex.RemoteClient.Helpers
{
    /// <summary>
    /// Connection state of a terminal session, numbered as the native enum.
    /// </summary>
    public enum WTS_CONNECTSTATE_CLASS
    {
        WTSActive,
        WTSConnected,
        WTSConnectQuery,
        WTSShadow,
        WTSDisconnected,
        WTSIdle,
        WTSListen,
        WTSReset,
        WTSDown,
        WTSInit
    }
}
