namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// The window an error dialog is bound to (see <see cref="ErrorDialogParentForm"/>).
	/// </summary>
	public interface IErrorDialogParent
	{
	}
}
