namespace DalvaFen
{
    /// <summary>
    /// LOCAL is set explicitly to 4, and the value 3 is not defined.
    /// </summary>
    public enum InstallStates
    {
        NotAvailable,
        Unknown,
        NotInstalled,
        LOCAL = 4
    }
}
