namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// A tool that marks where the tools of an MDI child are merged.
	/// </summary>
	public interface IToolMdiMergePlaceholder : ITool
	{
	}
}
