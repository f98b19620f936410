/*
 * Toolbar container with a string key, its tools read through Tools, settable flags for
 * visibility, customizing, floating, hiding, row filling and listing, and a docked row and column.
 */
namespace draderex.Menu.Core.Interfaces
{
    public interface IToolbarContainer
    {
        #region Properties

        string Key { get; set; }
        IToolbar Tools { get; }
        bool Visible { get; set; }

        bool AllowCustomize { get; set; }

        bool AllowFloating { get; set; }

        bool AllowHiding { get; set; }

        bool FillEntireRow { get; set; }

        bool ShowInToolbarList { get; set; }

        int DockedRow { get; set; }

        int DockedColumn { get; set; }

        #endregion
    }
}
