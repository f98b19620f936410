using System;
using System.Security.Permissions;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Interface implemented by all tools instances.
	/// </summary>
	public interface IToolInstance : ITool
	{
        /// <summary>
        /// When true, the tool starts a new group in its toolbar and so usually shows a separator
        /// before it.
        /// </summary>
        bool IsFirstInGroup { get; set; }
  }
}
