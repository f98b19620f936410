/*
 * Declares session flags and settings that are read-only, except DisplayAsTerminal and
 * ResetSettings, which callers may also set.
 */
namespace draderex.Menu.Core.Interfaces
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
	public interface IAMSSessionParameters
	{
		bool DevelopmentEnabled { get; }
		bool PresentationBuild { get; }
		bool AdminUser { get; }
		bool StartMinimized { get; }
		bool DisplayAsTerminal { get; set; }
		bool ResetSettings { get; set; }
		DRADEREX.Win32.DataContainerVersion DataContainerVersion { get; }
		string ErrorReportsEMail { get; }
	}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
}
