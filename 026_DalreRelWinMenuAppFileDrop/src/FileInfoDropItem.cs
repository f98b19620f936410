/*
 * Wraps a dropped path that named an existing file at drop time.
 */
namespace DalreRel.Win.MenuApp.FileDrop
{
	using System.IO;

	public class FileInfoDropItem : DropItem
	{
		public readonly FileInfo FileInfo;

		internal FileInfoDropItem( FileInfo fileInfo )
		{
			this.FileInfo = fileInfo;
		}
	}
}
