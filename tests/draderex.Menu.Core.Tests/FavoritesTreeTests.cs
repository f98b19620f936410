/*
 * Tests FileSystemTree and FileSystemTreeHelper on a temporary folder that the constructor builds
 * fresh for each test: a News folder holding the shortcut Site.url, and a Readme.txt. Node keys
 * are lowercase paths relative to the base folder, such as "news" and Path.Combine("news",
 * "site.url"). Private binds non-public handlers as delegates so that tests can drive the watcher
 * and move logic directly. Pump runs the message loop so that timer-driven rereads can happen.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using draderex.Menu.Core.Foundation;
using Xunit;

namespace draderex.Menu.Core.Tests
{
	/// <summary>
	/// The "PlugIn services" collection keeps these tests from running alongside the other tests
	/// that reset Services.
	/// </summary>
	[Collection("PlugIn services")]
	public class FavoritesTreeTests : IDisposable
	{
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "favorites-" + Guid.NewGuid().ToString("N"));

		public FavoritesTreeTests()
		{
			Services.Reset();
			Directory.CreateDirectory(Path.Combine(_dir, "News"));
			File.WriteAllText(Path.Combine(_dir, "News", "Site.url"), "[InternetShortcut]\r\nURL=http://127.0.0.1/start.htm\r\n");
			File.WriteAllText(Path.Combine(_dir, "Readme.txt"), "text");
		}

		public void Dispose()
		{
			Directory.Delete(_dir, true);
		}

		[Fact]
		public void BasePath_ShowsFoldersAndLinks()
		{
			using (var tree = new FileSystemTree())
			{
				tree.BasePath = _dir;

				// The file node shows "Readme" without its extension, while its key keeps
				// "readme.txt".
				Assert.Equal(new[] { "News", "Readme" }, tree.Nodes.Select(n => n.Text).ToArray());
				var news = (NavigationTarget)tree.Nodes["news"].Tag;
				Assert.True(news.IsDirectory);
				var site = (NavigationTarget)tree.Nodes["news"].Nodes[Path.Combine("news", "site.url")].Tag;
				Assert.Equal(NavigationTargetType.InternalUrl, site.TargetType);
				Assert.Equal("http://127.0.0.1/start.htm", site.Link);
				var readme = (NavigationTarget)tree.Nodes["readme.txt"].Tag;
				Assert.Equal(NavigationTargetType.ExternalFile, readme.TargetType);
			}
		}

		private static T Private<T>(FileSystemTree tree, string name) where T : class
		{
			// The name must match a non-public instance method of FileSystemTree whose signature
			// fits T. Otherwise CreateDelegate throws.
			return (T)(object)Delegate.CreateDelegate(typeof(T), tree, typeof(FileSystemTree).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic));
		}

		[Fact]
		public void CreatedEvent_ForAFolderAlreadyInTheTree_AddsNoSecondNode()
		{
			using (var tree = new FileSystemTree())
			{
				tree.BasePath = _dir;
				// As when the scan of a copied parent folder has picked the folder up before its own event comes.
				Private<FileSystemEventHandler>(tree, "_fsWatcher_Changed")(null, new FileSystemEventArgs(WatcherChangeTypes.Created, _dir, "News"));

				Assert.Single(tree.Nodes.Where(n => n.Key == "news"));
			}
		}

		[Fact]
		public void MoveOntoFolderHoldingTheSameName_FailureReachesTheDropHandler()
		{
			Directory.CreateDirectory(Path.Combine(_dir, "Other"));
			File.WriteAllText(Path.Combine(_dir, "Other", "Site.url"), "[InternetShortcut]\r\nURL=http://127.0.0.1/other.htm\r\n");
			using (var tree = new FileSystemTree())
			{
				tree.BasePath = _dir;
				var move = Private<Action<UltraTreeNode, UltraTreeNode, bool>>(tree, "_MoveFileOrDirToNewParentNode");
				var site = tree.Nodes["other"].Nodes[Path.Combine("other", "site.url")];

				// News already holds Site.url, so the move throws IOException. The node's FullPath
				// still points at the old file afterwards.
				Assert.Throws<IOException>(() => move(site, tree.Nodes["news"], true));
				Assert.Equal(Path.Combine(_dir, "Other", "Site.url"), ((NavigationTarget)site.Tag).FullPath);
			}
		}

		[Fact]
		public void UrlFileWithoutUrl_IsReadAgainOnlyOnce()
		{
			// This shortcut has no URL line, so reading it leaves nothing to link to.
			File.WriteAllText(Path.Combine(_dir, "News", "Empty.url"), "[InternetShortcut]\r\n");
			using (var tree = new FileSystemTree())
			{
				// Reading Handle creates the control's window, so that the messages pumped later
				// can reach it.
				Assert.NotEqual(IntPtr.Zero, tree.Handle);
				tree.BasePath = _dir;
				Func<object> tag = () => tree.Nodes["news"].Nodes[Path.Combine("news", "empty.url")].Tag;
				object first = tag();
				Pump(1800);
				object retried = tag();

				Pump(1500);
				// After the first pump the node has a new Tag, because the file was read again.
				// After the second pump the Tag stays the same, so the file is reread only once.
				Assert.NotSame(first, retried);
				Assert.Same(retried, tag());
			}
		}

		/// <summary>
		/// DoEvents handles pending messages, including timer ticks. The 20 ms sleep keeps the loop
		/// from spinning at full speed.
		/// </summary>
		private static void Pump(int milliseconds)
		{
			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (watch.ElapsedMilliseconds < milliseconds)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		[Fact]
		public void MenuExtension_LinkToMissingFileWithChildren_IsLeftOutAndTheRestBuilt()
		{
			var xml = new System.Xml.XmlDocument();
			// The first folder links to a file that does not exist and has a child. The whole
			// folder, child included, must be skipped while Tools is still built.
			xml.LoadXml("<Menu><Folder Caption=\"Gone\" Link=\"file:///" + Path.Combine(_dir, "none.txt") + "\"><Item Caption=\"Child\"/></Folder>" +
				"<Folder Caption=\"Tools\"><Item Caption=\"Start\"/></Folder></Menu>");
			using (var tree = new FileSystemTree())
			{
				FileSystemTreeHelper.CreateMenuTree(xml, tree.Nodes);

				Assert.Equal(new[] { "Tools" }, tree.Nodes.Select(n => n.Text).ToArray());
				Assert.Equal("Start", tree.Nodes[0].Nodes[0].Text);
			}
		}
	}
}
