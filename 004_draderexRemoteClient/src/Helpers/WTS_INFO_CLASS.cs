namespace draderex.RemoteClient.Helpers
{
    /// <summary>
    /// Session information classes of WTSQuerySessionInformation, numbered as the native enum.
    /// </summary>
    public enum WTS_INFO_CLASS
    {
        WTSClientName = 10
    }
}
