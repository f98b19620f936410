namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Base interface of every plug-in; the plug-in manager looks plug-ins up by the interfaces
	/// derived from it.
	/// </summary>
	public interface IPlugIn
	{
	}
}
