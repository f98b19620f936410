namespace DalvaFen
{
    /// <summary>
    /// Members 0 to 3 rise in compliance level, with Unknown = -1 outside that range.
    /// </summary>
    public enum SQLLevel
    {
        /// <summary>
        /// Entry level SQL-92 compliant
        /// </summary>
        SQL_92_ENTRY=0,

        /// <summary>
        /// FIPS 127-2 transitional level compliant
        /// </summary>
        FIPS127_2_TRANS=1,

        /// <summary>
        /// Intermediate level SQL-92 compliant
        /// </summary>
        SQL_92_INTER=2,

        /// <summary>
        /// Full level SQL-92 compliant
        /// </summary>
        SQL_92_FULL=3,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1
    }
}
