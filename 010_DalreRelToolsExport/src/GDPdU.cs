namespace DalreRel.Tools.Export
{
    /// <summary>
    /// container for the GDPdU library functions
    /// </summary>
    public class GDPdU
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public GDPdU()
        {
        }

        /// <summary>
        /// Export of the file
        /// </summary>
        /// <param name="connection">The definition database connection</param>
        /// <param name="exportid">The "recordid" of the defined GDPdU export</param>
        /// <param name="filename">The filename of the new index.xml (normally index.xml)</param>
        public string ExportToIndexXml(string connection, string exportid, string filename)
        {
            return(GDPdUUtilities.ExportToIndexXml(connection, exportid, filename));
        }
    }
}
