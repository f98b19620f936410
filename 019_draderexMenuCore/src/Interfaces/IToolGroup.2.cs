namespace draderex.Menu.Core.Interfaces
{
    public interface IToolGroup : ITool
    {
        #region Properties
        /// <summary>
        /// The group's child tools form a toolbar of their own, so groups can nest.
        /// </summary>
        IToolbar Tools { get; }
        #endregion
    }
}
