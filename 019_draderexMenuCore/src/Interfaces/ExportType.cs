#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	/// <summary>
	/// Export methods for documents.
	/// </summary>
	public enum ExportType
	{
		/// <summary>
		/// Excel is the only export method and also the default value.
		/// </summary>
		Excel = 0,
		Xls = Excel
	}
}
