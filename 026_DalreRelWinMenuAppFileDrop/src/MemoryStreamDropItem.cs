/*
 * Pairs a descriptor's file name with that file's contents copied into memory, for drops that give
 * no file names.
 */
namespace DalreRel.Win.MenuApp.FileDrop
{
	using System.IO;

	public class MemoryStreamDropItem : DropItem
	{
		public readonly string FileName;
		public readonly MemoryStream MemoryStream;

		internal MemoryStreamDropItem( string fileName, MemoryStream memoryStream )
		{
			this.FileName = fileName;
			this.MemoryStream = memoryStream;
		}
	}
}
