#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Result of the check whether a document can store user form data.
	/// </summary>
	public enum BrowserFormStoreState
	{
		/// <summary>
		/// Unknown means this handler makes no decision for the document.
		/// </summary>
		Unknown = 0,
		True = 1,
		False = 2,
		DontCare = Unknown,
		Default = Unknown,
		Allow = True,
		Custom = True,
		Disallow = False,
		Never = False,
		NotSaved = False,
		NotSavedAddWarning = False
	}
}
