namespace draderex.Menu.Core.Interfaces
{
    public interface IToolInstance : ITool
    {
        #region Properties
        /// <summary>
        /// When true, the tool starts a new group in its toolbar and so usually shows a separator
        /// before it.
        /// </summary>
        bool IsFirstInGroup { get; set; }
        #endregion
    }
}
