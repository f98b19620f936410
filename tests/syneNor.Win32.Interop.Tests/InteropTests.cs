using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using syneNor.Win32.Interop;
using Xunit;

namespace syneNor.Win32.Interop.Tests
{
	public class InteropTests : IDisposable
	{
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "w32i-" + Guid.NewGuid().ToString("N"));

		public InteropTests()
		{
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			Directory.Delete(_dir, true);
		}

		private string MakeFile(string name, string text)
		{
			string path = Path.Combine(_dir, name);
			File.WriteAllText(path, text);
			return path;
		}

		[Fact]
		public void IniFile_ValuesAreReadAsCallersReadThem()
		{
			string ini = MakeFile("mandant.ini", "[00]\r\nAlias = Demo \r\n[01:DAT]\r\nLocation=\"SERVER=db;DATABASE=x\"\r\n[Maintenance]\r\nlogondisabled=1\r\n");
			var sb = new StringBuilder(65535);

			Assert.Equal(4, Kernel32.UnsafeNativeMethods.GetPrivateProfileString("00", "Alias", "", sb, 65535, ini));
			Assert.Equal("Demo", sb.ToString());
			Kernel32.UnsafeNativeMethods.GetPrivateProfileString("01:DAT", "Location", "", sb, 65535, ini);
			Assert.Equal("SERVER=db;DATABASE=x", sb.ToString());
			Assert.Equal(1, Kernel32.UnsafeNativeMethods.GetPrivateProfileInt("maintenance", "LogonDisabled", 0, ini));

			// missing key, section or file: the default, an empty string for null
			Kernel32.UnsafeNativeMethods.GetPrivateProfileString("00", "Icon", "none", sb, 65535, ini);
			Assert.Equal("none", sb.ToString());
			Kernel32.UnsafeNativeMethods.GetPrivateProfileString("Maintenance", "Message", null, sb, 1024, ini);
			Assert.Equal("", sb.ToString());
			Assert.Equal(7, Kernel32.UnsafeNativeMethods.GetPrivateProfileInt("Mail", "MAPI", 7, Path.Combine(_dir, "win.ini")));

			// a value longer than the buffer is cut to nSize - 1 characters
			Assert.Equal(3, Kernel32.UnsafeNativeMethods.GetPrivateProfileString("01:DAT", "Location", "", sb, 4, ini));
			Assert.Equal("SER", sb.ToString());
		}

		[Fact]
		public void WNetGetUniversalName_LocalPathIsNotConnected()
		{
			var e = Assert.Throws<Win32Exception>(() => Mpr.Helper.WNetGetUniversalName(_dir));
			Assert.Equal(2250, e.NativeErrorCode);
		}

		[Fact]
		public void PathIsNetworkPath_TrueForUncOnly()
		{
			Assert.True(Shlwapi.UnsafeNativeMethods.PathIsNetworkPath(@"\\server\share\file.txt"));
			Assert.False(Shlwapi.UnsafeNativeMethods.PathIsNetworkPath(_dir));
		}

		[Fact]
		public void DfsAndShareInfo_AbsentGivesWindowsErrors()
		{
			Netapi32.UnsafeNativeMethods.DFS_STORAGE_INFO[] storages;
			Assert.Equal(2662, Assert.Throws<Win32Exception>(() => Netapi32.Helper.NetDfsGetInfo3(@"\\domain\dfs", null, null, out storages)).NativeErrorCode);
			Assert.Equal(1168, Assert.Throws<Win32Exception>(() => Netapi32.Helper.NetDfsGetClientInfo4(@"\\domain\dfs\link", null, null, out storages)).NativeErrorCode);
			Assert.Equal(2310, Assert.Throws<Win32Exception>(() => Netapi32.Helper.NetShareGetInfo2(null, "nosuchshare")).NativeErrorCode);
		}

		[Fact]
		public void HtmlHelp_WindowTypeIsKeptAndNoTopicWindowOpens()
		{
			var set = new Hhctrl.UnsafeNativeMethods.HH_WINTYPE {
				pszType = "main",
				pszCaption = "Help",
				pszHome = "index.htm",
				fsValidMembers = Hhctrl.UnsafeNativeMethods.HHWIN_PARAM_FLAGS.HHWIN_PARAM_RECT,
				rcWindowPos = new Ole32.UnsafeNativeMethods.RECT { left = 10, top = 20, right = 410, bottom = 320 },
				tabOrder = new byte[20],
			};
			Assert.Equal(0, Hhctrl.Helper.HtmlHelp_SetWinType(0, "help.chm", ref set));

			var get = new Hhctrl.UnsafeNativeMethods.HH_WINTYPE();
			Assert.Equal(0, Hhctrl.Helper.HtmlHelp_GetWinType(0, "help.chm>main", ref get));
			Assert.Equal("Help", get.pszCaption);
			Assert.Equal("index.htm", get.pszHome);
			Assert.Equal(410, get.rcWindowPos.right);

			Assert.Equal(0, Hhctrl.Helper.HtmlHelp_DisplayTopic(0, Path.Combine(_dir, "help.chm")));
		}

		[Fact]
		public void HtmlHelp_UndefinedWindowTypeGivesTheErrorCode()
		{
			var get = new Hhctrl.UnsafeNativeMethods.HH_WINTYPE();
			Assert.Equal(-1, Hhctrl.Helper.HtmlHelp_GetWinType(0, "help.chm>undefined", ref get));
		}

		[Fact]
		public void FileIsShortcut_ForLnkAndUrlFilesOnly()
		{
			Assert.True(Shell32.Helper.FileIsShortcut(MakeFile("doc.lnk", "x")));
			Assert.True(Shell32.Helper.FileIsShortcut(MakeFile("site.url", "[InternetShortcut]\r\nURL=http://127.0.0.1/\r\n")));
			Assert.False(Shell32.Helper.FileIsShortcut(MakeFile("doc.txt", "x")));
			Assert.False(Shell32.Helper.FileIsShortcut(Path.Combine(_dir, "missing.lnk")));
		}

		[Fact]
		public void CreateShortcut_WritesALinkThatIsAShortcut()
		{
			string link = Path.Combine(_dir, "doc.lnk");

			Shell32.Helper.CreateShortcut(MakeFile("doc.txt", "x"), link, "Document");

			Assert.Equal(0x4C, File.ReadAllBytes(link)[0]);
			Assert.True(Shell32.Helper.FileIsShortcut(link));
		}

		[Fact]
		public void DeletePermanently_RemovesFileAndFolder()
		{
			string file = MakeFile("old.txt", "x");
			string folder = Path.Combine(_dir, "folder");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "inner.txt"), "x");

			Assert.True(Shell32.Helper.DeletePermanently(IntPtr.Zero, file));
			Assert.True(Shell32.Helper.DeletePermanently(IntPtr.Zero, folder));
			Assert.False(File.Exists(file));
			Assert.False(Directory.Exists(folder));
			Assert.False(Shell32.Helper.DeletePermanently(IntPtr.Zero, file));
		}

		[Fact]
		public void SendToRecycleBin_MovesFileIntoTheTrash()
		{
			string trash = Path.Combine(_dir, "data");
			string previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", trash);
			try {
				string file = MakeFile("fav.url", "x");

				Assert.True(Shell32.Helper.SendToRecycleBin(IntPtr.Zero, file));
				Assert.False(File.Exists(file));
				Assert.Equal("x", File.ReadAllText(Path.Combine(trash, "Trash", "files", "fav.url")));
				Assert.Contains("Path=" + file, File.ReadAllText(Path.Combine(trash, "Trash", "info", "fav.url.trashinfo")));
			}
			finally {
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", previous);
			}
		}

		[Fact]
		public void MsiGetProductCode_UnknownComponent()
		{
			var productCode = new StringBuilder(39);
			Assert.Equal(Msi.UnsafeNativeMethods.ErrorCode.ERROR_UNKNOWN_COMPONENT,
				Msi.UnsafeNativeMethods.MsiGetProductCode("{0F457FE6-A9CF-45AF-BB33-2E33711C5987}", productCode));
		}
	}
}
