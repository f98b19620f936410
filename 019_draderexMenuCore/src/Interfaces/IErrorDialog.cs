namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Interface for the plugged error dialog manager (main plug in).
	/// </summary>
	/// <remarks>The Error dialog manager is not a client independent component. A new generic derivate has to be implemented for each is commonly used exenstion point (e.g. Mail on error).</remarks>
	[PlugInSingleInstance]
	public interface IErrorDialog : IPlugIn
	{
		/// <summary>
		/// Displays parameterisable error dialog and request the users choice.
		/// </summary>
		/// <param name="parameters">The parameters for the errordialog</param>
		/// <returns>IErrorDialogResult with userchoice.</returns>
		IErrorDialogResult ShowErrorDialog(IErrorDialogParameters parameters);
	}
}
