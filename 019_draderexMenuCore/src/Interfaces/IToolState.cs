/*
 * Tool with a checked state and a display style for that state.
 */
namespace draderex.Menu.Core.Interfaces
{
    public interface IToolState : ITool
    {
        #region Properties
        bool Checked { get; set; }
        ToolStateDisplayStyle StateDisplayStyle { get; set; }
        #endregion
    }

    /// <summary>
    /// Aliases share values, so ImageAndText equals DisplayToolImage (0). CheckBox, ShowCheck and
    /// TextOnly all equal DisplayCheckmark (1), and no comparison can tell them apart.
    /// </summary>
    public enum ToolStateDisplayStyle
    {
        DisplayToolImage = 0,
        DisplayCheckmark = 1,
        ImageAndText = DisplayToolImage,
        CheckBox = DisplayCheckmark,
        ShowCheck = DisplayCheckmark,
        TextOnly = DisplayCheckmark
    }
}
