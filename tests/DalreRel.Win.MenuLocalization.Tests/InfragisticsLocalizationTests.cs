/*
 * Docks one pane on a throwaway form, runs InfragisticsLocalization.Init under the de-DE UI
 * culture, then opens the context menu found on the pane area's caption and checks that its three
 * items carry German texts.
 */
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DalreRel.Win.MenuLocalization;
using Infragistics.Win.UltraWinDock;
using Xunit;

namespace DalreRel.Win.MenuLocalization.Tests
{
	public class InfragisticsLocalizationTests
	{
		[Fact]
		public void Init_UnderGermanCulture_GivesTheDockPaneMenuGermanTexts()
		{
			// Set on the test's own thread before the dock manager and Init run, and not restored
			// afterwards.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
			using (var host = new Form())
			using (var dockManager = new UltraDockManager { HostControl = host })
			{
				var pane = dockManager.ControlPanes.Add("pane", "Pane", new Panel { Name = "paneControl" });
				dockManager.DockAreas.Add(DockedLocation.DockedLeft).Panes.Add(pane);

				InfragisticsLocalization.Init();

				// The caption of the pane's area carries the pane menu; its items are built as it opens.
				var menu = pane.Control.Parent.Parent.Controls.Cast<Control>().Select(c => c.ContextMenuStrip).First(m => m != null);
				menu.Show(Point.Empty);
				// The texts are copied out before Close, so the check does not depend on the menu
				// staying open.
				var texts = menu.Items.Cast<ToolStripItem>().Select(i => i.Text).ToList();
				menu.Close();

				// Expected in this order: the float, auto-hide and close commands.
				Assert.Equal(new[] { "Unverankert", "Automatisch ausblenden", "Schließen" }, texts);
			}
		}
	}
}
