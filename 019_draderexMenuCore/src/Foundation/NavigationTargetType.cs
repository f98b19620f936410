/*
 * Lists nine distinct navigation target kinds, numbered 0 to 8, plus alias names that reuse those
 * values.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Foundation
{
	/// <summary>	
	/// Encapsulates the possible target types of navigation in the draderex client.
	/// </summary>
	public enum NavigationTargetType
	{
		Empty = 0,
		InternalUrl = 1,
		ExternalFile = 2,
		InternalFile = 3,
		SubTree = 4,
		ShellEx = 5,
		DocumentProtocol = 6,
		DRADEREXLinkURL = 7,
		OpenDocument = 8,
		/// <summary>
		/// An alias equals its target member, so a switch cannot list both as case labels, and
		/// ToString on a shared value may give either name.
		/// </summary>
		None = Empty,
		Undefined = Empty,
		Invalid = Empty,
		Menu = InternalUrl,
		Internal = InternalUrl,
		External = InternalUrl,
		Link = InternalUrl,
		Url = InternalUrl,
		OpenWindowLink = InternalUrl,
		Local = ExternalFile,
		File = InternalFile,
		Folder = SubTree,
		LocalFolder = SubTree,
		ExecutableCommand = ShellEx,
		Application = DocumentProtocol
	}
}
