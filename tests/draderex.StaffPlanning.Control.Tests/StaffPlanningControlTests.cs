/*
 * Exercises StaffPlanningControl, a grid of planned hours per day for a person and their groups.
 * It runs once with its built-in test data and once with a Provider stub that returns given rows
 * and records what is saved. After Initialize, the grid has six fixed columns followed by one
 * column for each day of the whole weeks the rows cover. Row 0 is the person and the rows below
 * are the groups. Tests edit cells, use the context menu or call Distribute, then read hours back
 * through Planned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using draderex.StaffPlanning;
using draderex.StaffPlanning.DataProvider.Common;
using Xunit;

public class StaffPlanningControlTests
{
	// Provider of the tests: answers with the given rows and records what the control saves.
	class Provider : IDataProvider
	{
		/// <summary>
		/// Returned as is by GetStaffResourceDailyInfos. It may include records the control has to
		/// leave out.
		/// </summary>
		public StaffResourceDailyInfo[] Infos;
		/// <summary>
		/// Rows handed back after a save. The control is expected to show them in place of the
		/// edited values.
		/// </summary>
		public StaffResourceDailyInfo[] Modified;
		public StaffPlannedHoursInfo[] Saved;
		public string Planpersons, Minfreekap;

		public void GetStaffResourceDailyInfos(Guid resourceId, string planpersons, string minfreekap, out StaffResourceDailyInfo[] infos)
		{
			Planpersons = planpersons;
			Minfreekap = minfreekap;
			infos = Infos;
		}

		public bool SaveStaffPlannedHours(Guid resourceId, StaffPlannedHoursInfo[] records, out StaffResourceDailyInfo[] modifiedInfos, out string message)
		{
			Saved = records;
			modifiedInfos = Modified;
			message = "saved";
			return true;
		}
	}

	static readonly Guid ResourceId = new Guid("e30d6b29-4453-11d3-a447-00e0290a67ab");

	/// <summary>
	/// Builds one day's record for a group. Available and planned hours become TimeSpans and status
	/// defaults to "0". The id is the group plus the day of the month, so G1 on day 4 gives G14.
	/// </summary>
	static StaffResourceDailyInfo Day(string group, DateTime day, double available, string status = "0", double planned = 0)
	{
		return new StaffResourceDailyInfo(group + day.Day, "1000000001", day, day.AddDays(1), TimeSpan.FromDays(1), group, "belegt durch " + group,
			TimeSpan.FromHours(available), TimeSpan.FromHours(planned), status, group, "rec", "A", "Personalnummer 1000000001");
	}

	static DataGridView Grid(StaffPlanningControl control)
	{
		return control.Controls.OfType<DataGridView>().Single();
	}

	static double Planned(DataGridView grid, int row, int column)
	{
		return Convert.ToDouble(grid.Rows[row].Cells[column].Value);
	}

	[Fact]
	public void Initialize_WithTheTestProvider_ShowsThePersonItsGroupsAndTheirWeek()
	{
		StaffPlanningControl control = new StaffPlanningControl();
		// No DataProvider is set, so the control works on its built-in test data.
		control.Initialize(ResourceId, 2, 0);
		DataGridView grid = Grid(control);

		Assert.Equal(new object[] { "Personalnummer 1000000000", "    Gesamt verfügbar (PZE)", "      belegt durch 0815-47110" },
			grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value).ToArray());
		// Monday 25 April to Sunday 1 May 2005, after the six fixed columns
		Assert.Equal(6 + 7, grid.Columns.Count);
		Assert.EndsWith("1", grid.Columns[12].HeaderText);
		Assert.Equal(Color.Khaki, grid.Rows[1].Cells[12].Style.BackColor);
		Assert.Equal(Color.LightSkyBlue, grid.Rows[2].Cells[12].Style.BackColor);
		// Column 4 holds the planned total, which is 0 here; the edit test shows it summing the
		// group's days.
		Assert.Equal(new object[] { 8.0, 0.0, 8.0 }, new[] { 3, 4, 5 }.Select(c => grid.Rows[2].Cells[c].Value).ToArray());
		Assert.False(control.Modified);
	}

	[Fact]
	public void Initialize_LeavesOutHiddenAndEmptyRecords_AndPassesTheParameters()
	{
		Provider provider = new Provider();
		// One group G1 record is at offset 2 from the first Monday and one at offset 8, a week
		// later. The G2 record with status 9 and the empty record are expected to be left out,
		// which leaves two rows.
		provider.Infos = new[] { Day("G1", new DateTime(2005, 5, 4), 8), Day("G1", new DateTime(2005, 5, 10), 8), Day("G2", new DateTime(2005, 5, 4), 8, "9"), new StaffResourceDailyInfo() };
		StaffPlanningControl control = new StaffPlanningControl();
		control.DataProvider = provider;
		control.Initialize(ResourceId, 3, 2.5);
		DataGridView grid = Grid(control);

		Assert.Equal("3", provider.Planpersons);
		// The minimum is passed on as text in the current culture, hence the comparison with 2.5's
		// ToString.
		Assert.Equal((2.5).ToString(), provider.Minfreekap);
		Assert.Equal(2, grid.Rows.Count);
		// two calendar weeks, 2 to 15 May 2005
		Assert.Equal(6 + 14, grid.Columns.Count);
		// Cells that carry a record have a Tag: one at day offset 2 and one at offset 8.
		Assert.NotNull(grid.Rows[1].Cells[6 + 2].Tag);
		Assert.NotNull(grid.Rows[1].Cells[6 + 8].Tag);
	}

	[Fact]
	public void EditAndSave_PassesTheChangedDayWithItsLastSavedHours_AndTakesOverTheProvidersRows()
	{
		DateTime day = new DateTime(2005, 5, 4);
		Provider provider = new Provider();
		provider.Infos = new[] { Day("G1", day, 8), Day("G1", day.AddDays(1), 8, "0", 2) };
		provider.Modified = new[] { Day("G1", day, 8, "3", 5) };
		StaffPlanningControl control = new StaffPlanningControl();
		control.DataProvider = provider;
		control.Initialize(ResourceId, 2, 0);
		DataGridView grid = Grid(control);

		// Writing the cell directly triggers the grid's change handling. This marks the control
		// modified and updates the total in column 4: the new 4 hours plus the 2 already planned
		// on the next day.
		grid.Rows[1].Cells[6 + 2].Value = 4.0;
		Assert.True(control.Modified);
		Assert.Equal(4.0 + 2.0, grid.Rows[1].Cells[4].Value);

		string message;
		Assert.True(control.SavePlanning(out message));
		// Only the edited day is sent to the provider, not the unchanged day with its 2 hours.
		StaffPlannedHoursInfo saved = Assert.Single(provider.Saved);
		Assert.Equal(day, saved.StartDate);
		Assert.Equal("1000000001", saved.PersonnelNumber);
		Assert.Equal(TimeSpan.FromHours(4), saved.PlannedHours);
		// PlannedHoursLastSaved carries the value loaded from the provider, 0, and not the edit.
		Assert.Equal(TimeSpan.Zero, saved.PlannedHoursLastSaved);
		Assert.False(control.Modified);
		// After saving, the grid shows the provider's modified record with 5 hours and the Khaki
		// cell colour.
		Assert.Equal(5.0, Planned(grid, 1, 6 + 2));
		Assert.Equal(Color.Khaki, grid.Rows[1].Cells[6 + 2].Style.BackColor);
	}

	[Fact]
	public void Save_RefusedByTheProvider_KeepsTheChangesUnsaved()
	{
		StaffPlanningControl control = new StaffPlanningControl();
		control.Initialize(ResourceId, 2, 0);
		Grid(control).Rows[2].Cells[12].Value = 4.0;

		string message;
		// The built-in test provider refuses every save, so Modified stays true.
		Assert.False(control.SavePlanning(out message));
		Assert.Equal("Cannot save changes on test data provider.", message);
		Assert.True(control.Modified);
	}

	[Fact]
	public void Closing_WithoutChanges_DoesNotAskAndDoesNotCancel()
	{
		StaffPlanningControl control = new StaffPlanningControl();
		control.Initialize(ResourceId, 2, 0);
		CancelEventArgs e = new CancelEventArgs();

		// Called directly with a null sender. Without changes it must neither cancel nor show a
		// question that would block the test.
		control.MainForm_Closing(null, e);

		Assert.False(e.Cancel);
	}

	[Fact]
	public void AllocateAndDeallocate_SetTheSelectedDaysToTheirAvailableHoursOrZero()
	{
		DateTime day = new DateTime(2005, 5, 2);
		Provider provider = new Provider();
		provider.Infos = new[] { Day("G1", day, 8), Day("G1", day.AddDays(1), 6, "0", 1) };
		StaffPlanningControl control = new StaffPlanningControl();
		control.DataProvider = provider;
		control.Initialize(ResourceId, 2, 0);
		DataGridView grid = Grid(control);
		// Clearing the selection makes the cell selected below the only selected one.
		grid.ClearSelection();
		grid.Rows[1].Cells[6].Selected = true;

		// Item 0 gives the selected day its available hours, 8. The unselected next day keeps its
		// 1 planned hour.
		grid.ContextMenuStrip.Items[0].PerformClick();
		Assert.Equal(8.0, Planned(grid, 1, 6));
		Assert.Equal(1.0, Planned(grid, 1, 7));

		grid.Rows[1].Cells[7].Selected = true;
		// Both days are selected now, and item 1 sets them to zero.
		grid.ContextMenuStrip.Items[1].PerformClick();
		Assert.Equal(0.0, Planned(grid, 1, 6));
		Assert.Equal(0.0, Planned(grid, 1, 7));
	}

	/// <summary>
	/// Each row gives the three days' available hours, the decimals, the increase flag and the
	/// expected shares of 10 hours. With 8, 8, 8 each day gets 10/3: rounded to 0 decimals that is
	/// 3 each, and with increase the last day takes the remainder, giving 3, 3, 4. With 8, 4, 0 the
	/// shares 6.67 and 3.33 round to one decimal. With all days at 0 the value is split evenly, and
	/// -1 leaves it unrounded.
	/// </summary>
	[Theory]
	[InlineData(8, 8, 8, 0, true, new[] { 3.0, 3.0, 4.0 })]
	[InlineData(8, 8, 8, 0, false, new[] { 3.0, 3.0, 3.0 })]
	[InlineData(8, 8, 8, 2, true, new[] { 3.33, 3.33, 3.34 })]
	[InlineData(8, 4, 0, 1, false, new[] { 6.7, 3.3, 0.0 })]
	[InlineData(0, 0, 0, -1, false, new[] { 10 / 3.0, 10 / 3.0, 10 / 3.0 })]
	public void Distribute_SharesTheValueByAvailableHoursAndRounds(double a1, double a2, double a3, int decimals, bool increase, double[] expected)
	{
		DateTime day = new DateTime(2005, 5, 2);
		Provider provider = new Provider();
		provider.Infos = new[] { Day("G1", day, a1), Day("G1", day.AddDays(1), a2), Day("G1", day.AddDays(2), a3), Day("G1", day.AddDays(3), 8, "0", 7) };
		StaffPlanningControl control = new StaffPlanningControl();
		control.DataProvider = provider;
		control.Initialize(ResourceId, 2, 0);
		DataGridView grid = Grid(control);

		// Spreads 10 hours over the first three days of group row 1. The fourth day lies outside
		// the range and must keep its 7 hours.
		control.Distribute(1, day, day.AddDays(2), 10, decimals, increase);

		// Values are rounded to 6 places and compared within 1e-6, because 10/3 is not exact.
		Assert.Equal(expected, new[] { 6, 7, 8 }.Select(c => Math.Round(Planned(grid, 1, c), 6)).ToArray(), new RoundedComparer());
		Assert.Equal(7.0, Planned(grid, 1, 9));
	}

	class RoundedComparer : System.Collections.Generic.IEqualityComparer<double>
	{
		public bool Equals(double x, double y) { return Math.Abs(x - y) < 1e-6; }
		/// <summary>
		/// A constant hash puts every value in one bucket, so the tolerant Equals alone decides.
		/// Nearly equal values could not be hashed alike in any other way.
		/// </summary>
		public int GetHashCode(double x) { return 0; }
	}
}
