namespace DalvaFen
{
    /// <summary>
    /// These values equal the bits of the matching time tracking and access control modules in
    /// draderexPjCfgModules.
    /// </summary>
    public enum draderexPjCfgUsers
    {
        PZE = 0x04,
        AZE = 0x08,
        ZK = 0x10,
        ZTB = 0x40
    }
}
