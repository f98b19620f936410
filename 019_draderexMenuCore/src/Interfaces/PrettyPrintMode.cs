namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Formatting mode for pretty printing.
    /// </summary>
    public enum PrettyPrintMode
    {
        /// <summary>
        /// Simple is 0, so an unset PrettyPrintMode reads as Simple.
        /// </summary>
        Simple = 0,
        Extended = 1,
        OnlyCaption = 2,
        ForLinks = 3,
        None = Simple,
        Info = Simple
    }
}
