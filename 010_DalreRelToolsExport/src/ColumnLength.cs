namespace DalreRel.Tools.Export
{
    /// <summary>
    /// Chooses between variable and fixed column widths in the export layout.
    /// </summary>
    public enum ColumnLength
    {
        /// <summary>
        /// column lengths are specified by data
        /// </summary>
        VariableLength,

        /// <summary>
        /// all columns are fixed to fixed length
        /// </summary>
        FixedLength
    }
}
