/*
 * Lists the workspace files found under a folder inside the favorites path as caption and path
 * pairs. GenerateList makes sure the folder exists, GenerateSubList walks it recursively, and the
 * result is sorted by caption. Equality and hashing use the file path, ignoring case, while
 * ordering uses the caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using static draderex.Menu.Core.Foundation.PlugIn;

namespace DalreRel.Win.MenuApp
{
	public class WorkspaceWrapper : IComparable<WorkspaceWrapper>
	{
		private string _caption;
		private string _path;

		private WorkspaceWrapper(string caption, string path)
		{
			_caption = caption;
			_path = path;
		}

		public string Caption
		{
			get { return _caption; }
		}

		public string Path
		{
			get { return _path; }
		}

		public override string ToString()
		{
			return _caption;
		}

		public override int GetHashCode()
		{
			// XOR into zero just yields the case-insensitive path hash, so it matches Equals. A
			// null path hashes to 0.
			int hcode = 0;

			if (_path != null)
				hcode ^= StringComparer.InvariantCultureIgnoreCase.GetHashCode(_path);

			return hcode;
		}

		public override bool Equals(object obj)
		{
			WorkspaceWrapper ws = obj as WorkspaceWrapper;

			if (ws == null)
				return false;

			return String.Equals(this.Path, ws.Path, StringComparison.InvariantCultureIgnoreCase);
		}

		#region IComparable<WorkspaceWrapper> Members

		int IComparable<WorkspaceWrapper>.CompareTo(WorkspaceWrapper other)
		{
			// A null other makes this instance sort first.
			if (other == null)
				return -1;

			return String.Compare(this.Caption, other.Caption);
		}

		#endregion

		public static WorkspaceWrapper[] GenerateList()
		{
			string favoritepath = System.IO.Path.Combine(EnvironmentInfo.FavoritesPath, "draderex.Workspaces");
			if (!Directory.Exists(favoritepath))
			{
				try
				{
					Directory.CreateDirectory(favoritepath);
				}
				catch
				{
					// If the folder cannot be created, the caller gets an empty list instead of an
					// exception.
					return new WorkspaceWrapper[] { };
				}
			}

			List<WorkspaceWrapper> result = GenerateSubList(favoritepath, favoritepath);
			result.Sort();

			return result.ToArray();
		}


		private static List<WorkspaceWrapper> GenerateSubList(string directory, string basePath)
		{
			List<WorkspaceWrapper> result = new List<WorkspaceWrapper>();

			// Entries from subfolders are added before this folder's own files, but GenerateList
			// re-sorts everything by caption.
			foreach (string subdir in Directory.GetDirectories(directory))
			{
				result.AddRange(GenerateSubList(subdir, basePath));
			}

			foreach (string file in Directory.GetFiles(directory, "*.amsws"))
			{
				string path = file;

				int index = path.LastIndexOf('.');
				if (index > 0)
				{
					path = path.Substring(0, index);
				}

				// Example: with base C:\Fav\draderex.Workspaces and file
				// C:\Fav\draderex.Workspaces\Team\Daily.amsws, removing the extension and then the
				// base plus its separator leaves Team\Daily. This becomes the caption Team -
				// Daily.
				path = path.Substring(basePath.Length + 1);
				path = path.Replace("\\", " - ");

				result.Add(new WorkspaceWrapper(path, file));
			}

			return result;
		}

	}
}
