/*
 * Builds MainForm from a three-item ArrayList and checks that it has an icon and what text the
 * first grid cell holds.
 */
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using draderex.StaffPlanning;
using Xunit;

public class MainFormTests
{
	[Fact]
	public void MainForm_WithResourceMinFreeKapAndPlanPersons_ShowsThePlanningOfTheResource()
	{
		using (MainForm form = new MainForm(new ArrayList { "e30d6b29-4453-11d3-a447-00e0290a67ab", "0", "2" }))
		{
			// Single() fails unless there is exactly one StaffPlanningControl and it holds exactly
			// one DataGridView.
			DataGridView grid = form.Controls.OfType<StaffPlanningControl>().Single().Controls.OfType<DataGridView>().Single();

			Assert.NotNull(form.Icon);
			Assert.Equal("Personalnummer 1000000000", grid.Rows[0].Cells[0].Value);
		}
	}
}
