/*
 * Wraps a dropped path that named an existing directory at drop time.
 */
namespace DalreRel.Win.MenuApp.FileDrop
{
	using System.IO;

	public class DirectoryInfoDropItem : DropItem
	{
		public readonly DirectoryInfo DirectoryInfo;

		internal DirectoryInfoDropItem( DirectoryInfo directoryInfo )
		{
			this.DirectoryInfo = directoryInfo;
		}
	}
}
