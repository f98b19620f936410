using System;
using System.Security.Permissions;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using DRADEREX.Runtime.Security;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Interface implemented by all tools instances.
	/// </summary>
	public interface IToolInstance : IDisposable
	{
		/// <summary>
		/// Checks if the tool is an instance (a tool that was merged in the menu or a toolbar) or an internal tool (directly instantiated and not yet merged in the menu or a toolbar)
		/// </summary>
		bool IsInstance { get; }

    /// <summary>
    /// Checks if the tool is a menu instance.
    /// </summary>
    bool IsMenuTool { get; }

    /// <summary>
    /// Checks if the tool is a toolbar instance.
    /// </summary>
    bool IsToolbarTool { get; }

    /// <summary>
    /// Checks if the tool is owned directly by the toolbars manager.
    /// </summary>
    bool IsShortcutTool { get; }
  }
}
