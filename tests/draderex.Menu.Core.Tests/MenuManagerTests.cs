/*
 * Tests MenuManager as it builds tools and toolbars from the Menu_Test.xml and MenuStrings
 * resources of the test assembly. The constructor resets Services before each test. This undoes
 * the Version and ConfigParams that one test sets, so later tests see the default menu again.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using draderex.Menu.Core.Foundation;
using draderex.Menu.Core.Interfaces;
using draderex.Menu.Core.Toolbar;
using Xunit;

namespace draderex.Menu.Core.Tests
{
	[Collection("PlugIn services")]
	public class MenuManagerTests
	{
		public MenuManagerTests()
		{
			Services.Reset();
		}

		private static IToolbarsManager LoadMenu(Form owner)
		{
			// The Container is a fresh one for each call, so every test gets its own manager.
			var menuManager = new MenuManager(owner, false, new Container());
			// The assembly is set before the names, because setting a name throws when no matching
			// resource is found, as MenuXml_MissingResourceIsRejected shows.
			menuManager.XmlResourceAssembly = typeof(MenuManagerTests).Assembly;
			menuManager.StringResourceName = "MenuStrings";
			menuManager.XmlResourceName = "Menu_Test.xml";
			return menuManager.ToolbarsManager;
		}

		[Fact]
		public void MenuXml_BuildsToolsAndToolbars()
		{
			using (var form = new Form())
			{
				var manager = LoadMenu(form);

				Assert.True(manager.ContainsKey("Menu"));
				Assert.Equal(new[] { "FileMenu", "ShowToolbar" }, manager["Menu"].Tools.Select(t => t.Key).ToArray());
				var fileMenu = Assert.IsAssignableFrom<IToolGroup>(manager.Tools["FileMenu"]);
				Assert.Equal("&File", fileMenu.Caption);
				// By default FileMenu holds only FileOpen and FileHidden. Version 10 together with
				// EXPORT_ENABLED adds FileNew and FileExport in the next test.
				Assert.Equal(new[] { "FileOpen", "FileHidden" }, fileMenu.Tools.Select(t => t.Key).ToArray());
				Assert.Equal("&Open...", manager.Tools["FileOpen"].Caption);
				Assert.Equal(Shortcut.CtrlO, manager.Tools["FileOpen"].Shortcut);
				// Without a string the key is the caption.
				Assert.Equal("ShowToolbar", manager.Tools["ShowToolbar"].Caption);
				Assert.IsAssignableFrom<IToolState>(manager.Tools["ShowToolbar"]);
				Assert.False(manager.Tools["FileHidden"].Visible);
				// A bar at position 0 is a popup menu, not a toolbar.
				Assert.False(manager.ContainsKey("Context"));
				// The popup bar is not a toolbar key, but its group can still be reached through
				// Tools["Context"].
				Assert.Equal(new[] { "FileOpen" }, ((IToolGroup)manager.Tools["Context"]).Tools.Select(t => t.Key).ToArray());
			}
		}

		[Fact]
		public void MenuXml_ToolsFollowVersionAndConfigParams()
		{
			Services.Version = new System.Version(10, 0, 0, 0);
			Services.ConfigParams["EXPORT_ENABLED"] = "1";
			using (var form = new Form())
			{
				var manager = LoadMenu(form);

				var fileMenu = (IToolGroup)manager.Tools["FileMenu"];
				Assert.Equal(new[] { "FileOpen", "FileNew", "FileExport", "FileHidden" }, fileMenu.Tools.Select(t => t.Key).ToArray());
				// FileExport starts a new group within FileMenu, while FileOpen, the first tool,
				// does not.
				Assert.True(fileMenu.Tools["FileExport"].IsFirstInGroup);
				Assert.False(fileMenu.Tools["FileOpen"].IsFirstInGroup);
			}
		}

		[Fact]
		public void Shortcut_FindsTheToolAndClickReachesSubscribers()
		{
			using (var form = new Form())
			{
				var manager = LoadMenu(form);
				string clicked = null;
				manager.ToolClick += (sender, tool) => clicked = tool.Key;

				var found = manager.GetToolWithShortcut((int)Keys.O, Keys.Control);
				Assert.Equal("FileOpen", found.Key);
				// Adding Alt finds no tool, so the modifiers must match the tool's shortcut
				// exactly.
				Assert.Null(manager.GetToolWithShortcut((int)Keys.O, Keys.Control | Keys.Alt));
				// InvokeTool raises ToolClick with the tool, so the handler records "FileOpen".
				manager.InvokeTool(found);
				Assert.Equal("FileOpen", clicked);
			}
		}

		[Fact]
		public void DesignerConstructor_WorksWithoutOwner()
		{
			// The parameterless constructor still gives a ToolbarsManager without a form.
			using (var menuManager = new MenuManager())
			{
				Assert.NotNull(menuManager.ToolbarsManager);
			}
		}

		[Fact]
		public void MenuXml_MissingResourceIsRejected()
		{
			using (var form = new Form())
			{
				var menuManager = new MenuManager(form, false, new Container());
				menuManager.XmlResourceAssembly = typeof(MenuManagerTests).Assembly;

				Assert.Throws<System.ArgumentNullException>(() => menuManager.StringResourceName = "NoSuchStrings");
				Assert.Throws<System.ArgumentNullException>(() => menuManager.XmlResourceName = "NoSuchMenu.xml");
			}
		}
	}
}
