using System.Windows.Forms;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Interface implemented by tools that group other tools together.
	/// </summary>
	public interface IToolGroup : ITool
	{
		/// <summary>
		/// Gets teh tools the group contains.
		/// </summary>
		IToolbar Tools { get; }
	}
}
