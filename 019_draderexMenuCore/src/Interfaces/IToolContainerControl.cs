/*
 * Tool that holds a Windows Forms control and a Spring flag, both settable.
 */
using System.Windows.Forms;

namespace draderex.Menu.Core.Interfaces
{
    public interface IToolContainerControl : ITool
    {
        #region Properties
        Control Control { get; set; }
        bool Spring { get; set; }
        #endregion
    }
}
