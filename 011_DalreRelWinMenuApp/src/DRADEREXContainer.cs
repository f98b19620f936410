// DalreRel.Win.MenuApp.DRADEREXContainer.cs
//

using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

using Infragistics.Win;
using Infragistics.Win.AppStyling;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinMdiTabs;
using Infragistics.Win.UltraWinToolTip;

using draderex.Menu.Core;
using draderex.Menu.Core.Interfaces;

using DRADEREXWin32 = DRADEREX.Win32.DRADEREXGui.Win32Api;
using syneNor.Win32.Interop;

using draderex.Menu.Core.Structures;

namespace DalreRel.Win.MenuApp
{
    /// <summary>
    /// Matches any parameterless method with no result, so it can be queued without arguments.
    /// </summary>
    internal delegate void BeginInvokeDelegate();
}
