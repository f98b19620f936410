namespace DalvaFen
{
    /// <summary>
    /// LOCAL is set explicitly to 3, the value of INSTALLSTATE_LOCAL.
    /// </summary>
    public enum InstallStates
    {
        NotAvailable,
        Unknown,
        NotInstalled,
        LOCAL = 3
    }
}
