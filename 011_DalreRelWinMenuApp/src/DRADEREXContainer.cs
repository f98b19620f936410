// DalreRel.Win.MenuApp.DRADEREXContainer.cs
//

using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

using Infragistics.Win;
using Infragistics.Win.AppStyling;
using Infragistics.Win.UltraWinDock;

using draderex.Menu.Core;
using draderex.Menu.Core.Interfaces;

using syneNor.Win32.Interop;


namespace DalreRel.Win.MenuApp
{
    /// <summary>
    /// Matches any method that takes no arguments and returns nothing; because it is internal, only
    /// this assembly can use it.
    /// </summary>
    internal delegate void BeginInvokeDelegate();
}
