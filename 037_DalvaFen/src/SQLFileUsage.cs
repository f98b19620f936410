namespace DalvaFen
{
    /// <summary>
    /// Unknown = -1 marks a value that is not known, and it stays apart from the defined usages 0
    /// to 2.
    /// </summary>
    public enum SQLFileUsage
    {
        /// <summary>
        /// No support is provided for the database.FILE_BASED bitmask
        /// </summary>
        NOT_FILE_BASED = 0,

        /// <summary>
        /// An entire file is treated as a table
        /// </summary>
        FILES_AS_TABLES = 1,

        /// <summary>
        /// A file can store multiple schemas, each of which is treated as a catalog
        /// </summary>
        FILES_AS_CATALOGS = 2,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1
    }
}
