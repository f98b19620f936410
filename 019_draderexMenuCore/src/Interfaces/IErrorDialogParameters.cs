using System;

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Parameters for an ErrorDialogImplementation.
	/// </summary>
	///
	public interface IErrorDialogParameters
	{
		/// <summary>	
		/// Define the parent bindings.
		/// </summary>
		IErrorDialogParent Parent { get; set; }

		/// <summary>	
		/// Define the level of the error.
		/// </summary>
		ErrorDialogLevel Level { get; set; }

		/// <summary>	
		/// Define the message to display.
		/// </summary>
		string Message { get; set; }

		/// <summary>	
		/// Define the custom details sheet to display and include in the created reports.
		/// </summary>
		string Details { get; set; }

		/// <summary>	
		/// Define the available choices of the userinterface.
		/// </summary>
		ErrorDialogUserChoice Choices { get; set; }

		/// <summary>	
		/// Define a default choice ins ituations were user can directly press abort/enter
		/// </summary>
		Nullable<ErrorDialogUserChoice> DefaultChoice { get; set; }

	}
}
