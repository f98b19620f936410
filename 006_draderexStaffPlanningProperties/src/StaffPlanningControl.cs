using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using draderex.StaffPlanning.DataProvider.Common;
using draderex.StaffPlanning.Properties;

namespace draderex.StaffPlanning
{
	/// <summary>
	/// Shows the available and planned hours of the staff of one resource per person, group and day in a
	/// grid and lets the planner change and save the planned hours.
	/// </summary>
	public class StaffPlanningControl : UserControl
	{
		/// <summary>Columns before the first day: resource, personnel number, order and the three totals.</summary>
		private const int FixedColumns = 6;

		/// <summary>One day of one group row, with the planned hours last saved.</summary>
		internal class PlanningCell
		{
			public StaffResourceDailyInfo Info;
			public TimeSpan LastSaved;

			public PlanningCell(StaffResourceDailyInfo info)
			{
				Info = info;
				LastSaved = info.PlannedHours;
			}
		}

		/// <summary>
		/// The provider a new control starts with. Neither host (030, 035) chooses one and the first commit has
		/// no other, so it is the test data provider.
		/// </summary>
		internal static IDataProvider DefaultDataProvider = new TestDataProvider();

		private IDataProvider _dataProvider = DefaultDataProvider;
		private Guid _resourceId;
		private List<PlanningCell> _cells = new List<PlanningCell>();
		private DateTime _firstDay;
		private bool _filling;
		private DataGridView _grid;
		private ToolStrip _toolStrip;
		private ContextMenuStrip _contextMenu;
		private Label _totalsLabel;

		public StaffPlanningControl()
		{
			_grid = new DataGridView();
			_grid.Dock = DockStyle.Fill;
			_grid.AllowUserToAddRows = false;
			_grid.AllowUserToDeleteRows = false;
			_grid.RowHeadersVisible = false;
			_grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
			_grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			_grid.ColumnHeadersHeight = 3 * Font.Height + 14;
			_grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
			_grid.RowTemplate.Height = 2 * Font.Height + 4;
			_grid.CellBeginEdit += delegate(object sender, DataGridViewCellCancelEventArgs e)
			{
				// only the days of a group row hold planned hours
				e.Cancel = _grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag == null;
			};
			_grid.CellValueChanged += new DataGridViewCellEventHandler(OnCellValueChanged);
			_grid.CellPainting += new DataGridViewCellPaintingEventHandler(OnCellPainting);
			_grid.CellDoubleClick += new DataGridViewCellEventHandler(OnCellDoubleClick);
			_grid.DataError += delegate(object sender, DataGridViewDataErrorEventArgs e) { e.Cancel = true; };
			string[] headers = { Resources.resource, Resources.personnelnumber, Resources.order, Resources.total_available, Resources.projected, Resources.available };
			for (int i = 0; i < FixedColumns; i++)
			{
				DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
				column.HeaderText = headers[i];
				column.Width = i == 0 ? 200 : 80;
				column.Frozen = true;
				column.SortMode = DataGridViewColumnSortMode.NotSortable;
				column.DefaultCellStyle.Format = "0.##";
				_grid.Columns.Add(column);
			}

			_contextMenu = new ContextMenuStrip();
			_toolStrip = new ToolStrip();
			_toolStrip.Items.Add(Resources.save_planning, null, new EventHandler(OnSavePlanning));
			_toolStrip.Items.Add(new ToolStripSeparator());
			foreach (ToolStrip strip in new ToolStrip[] { _toolStrip, _contextMenu })
			{
				strip.Items.Add(Resources.allocate, null, delegate { AllocateSelected(true); });
				strip.Items.Add(Resources.deallocate, null, delegate { AllocateSelected(false); });
				strip.Items.Add(Resources.to_schedule, null, delegate { Schedule(false); });
				strip.Items.Add(Resources.to_schedule_selected, null, delegate { Schedule(true); });
			}
			_grid.ContextMenuStrip = _contextMenu;

			_totalsLabel = new Label();
			_totalsLabel.Dock = DockStyle.Bottom;
			_totalsLabel.Height = Font.Height + 8;
			_totalsLabel.TextAlign = ContentAlignment.MiddleLeft;

			Controls.Add(_grid);
			Controls.Add(_totalsLabel);
			Controls.Add(_toolStrip);
		}

		/// <summary>
		/// The source of the daily infos and the target of the planned hours. Nothing in the callers chooses
		/// one, so it is the test data provider unless set.
		/// </summary>
		public IDataProvider DataProvider
		{
			get { return _dataProvider; }
			set { _dataProvider = value; }
		}

		/// <summary>True while planned hours differ from the hours last saved.</summary>
		public bool Modified
		{
			get
			{
				foreach (PlanningCell cell in _cells)
				{
					if (cell.Info.PlannedHours != cell.LastSaved)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Loads the daily infos of the resource and shows them.
		/// </summary>
		public void Initialize(Guid resourceId, int planPersons, double minFreeKap)
		{
			StaffResourceDailyInfo[] infos;

			_resourceId = resourceId;
			_dataProvider.GetStaffResourceDailyInfos(resourceId, planPersons.ToString(), minFreeKap.ToString(), out infos);
			_cells.Clear();
			foreach (StaffResourceDailyInfo info in infos)
			{
				// hidden absences (status 9) and empty records are not shown
				if (info.Status != "9" && !String.IsNullOrEmpty(info.GroupName))
					_cells.Add(new PlanningCell(info));
			}
			FillGrid();
		}

		/// <summary>
		/// Asks whether to save unsaved changes; cancels closing on Cancel or when saving fails.
		/// </summary>
		public void MainForm_Closing(object sender, CancelEventArgs e)
		{
			if (!Modified)
				return;

			switch (MessageBox.Show(this, Resources.planning_modified_save, Resources.save_planning, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
			{
			case DialogResult.Yes:
				e.Cancel = !SavePlanning();
				break;
			case DialogResult.Cancel:
				e.Cancel = true;
				break;
			}
		}

		/// <summary>
		/// Passes the changed planned hours with their last saved values to the data provider. On success the
		/// rows the provider returns replace the shown ones.
		/// </summary>
		/// <returns>The provider's answer; message is its explanation.</returns>
		internal bool SavePlanning(out string message)
		{
			List<StaffPlannedHoursInfo> records = new List<StaffPlannedHoursInfo>();
			StaffResourceDailyInfo[] modifiedInfos;

			foreach (PlanningCell cell in _cells)
			{
				if (cell.Info.PlannedHours != cell.LastSaved)
					records.Add(new StaffPlannedHoursInfo(cell.Info.StartDate, cell.Info.PersonnelNumber, cell.Info.PlannedHours, cell.LastSaved));
			}
			if (!_dataProvider.SaveStaffPlannedHours(_resourceId, records.ToArray(), out modifiedInfos, out message))
				return false;

			foreach (PlanningCell cell in _cells)
				cell.LastSaved = cell.Info.PlannedHours;
			if (modifiedInfos != null)
			{
				foreach (StaffResourceDailyInfo info in modifiedInfos)
				{
					PlanningCell cell = _cells.Find(delegate(PlanningCell c) { return c.Info.GroupName == info.GroupName && c.Info.StartDate.Date == info.StartDate.Date; });
					if (cell == null)
						_cells.Add(new PlanningCell(info));
					else
						_cells[_cells.IndexOf(cell)] = new PlanningCell(info);
				}
			}
			FillGrid();
			return true;
		}

		private bool SavePlanning()
		{
			string message;
			bool saved = SavePlanning(out message);

			if (!String.IsNullOrEmpty(message))
				MessageBox.Show(this, message, Resources.save_planning, MessageBoxButtons.OK, saved ? MessageBoxIcon.Information : MessageBoxIcon.Error);
			return saved;
		}

		private void OnSavePlanning(object sender, EventArgs e)
		{
			SavePlanning();
		}

		/// <summary>
		/// Distributes a total value over the days of a group row between start and end, by the hours
		/// available on each day (evenly where none are). Each share is rounded to decimals places unless
		/// decimals is negative; with increaseToValue the rounding difference goes to the last day.
		/// </summary>
		internal void Distribute(int rowIndex, DateTime start, DateTime end, double totalValue, int decimals, bool increaseToValue)
		{
			List<DataGridViewCell> days = new List<DataGridViewCell>();
			double available = 0, sum = 0;

			foreach (DataGridViewCell dayCell in _grid.Rows[rowIndex].Cells)
			{
				PlanningCell cell = dayCell.Tag as PlanningCell;
				if (cell != null && cell.Info.StartDate.Date >= start.Date && cell.Info.StartDate.Date <= end.Date)
				{
					days.Add(dayCell);
					available += cell.Info.beforePlannedHours.TotalHours;
				}
			}
			foreach (DataGridViewCell dayCell in days)
			{
				double share = available > 0 ? totalValue * ((PlanningCell)dayCell.Tag).Info.beforePlannedHours.TotalHours / available : totalValue / days.Count;
				if (decimals >= 0)
					share = Math.Round(share, decimals);
				SetPlanned(dayCell, share);
				sum += share;
			}
			if (increaseToValue && days.Count > 0)
			{
				DataGridViewCell last = days[days.Count - 1];
				double share = (double)last.Value + totalValue - sum;
				SetPlanned(last, decimals >= 0 ? Math.Round(share, decimals) : share);
			}
			UpdateTotals();
		}

		private void AllocateSelected(bool allocate)
		{
			foreach (DataGridViewCell dayCell in _grid.SelectedCells)
			{
				PlanningCell cell = dayCell.Tag as PlanningCell;
				if (cell != null)
					SetPlanned(dayCell, allocate ? cell.Info.beforePlannedHours.TotalHours : 0);
			}
			UpdateTotals();
		}

		/// <summary>
		/// Asks for a total value and the kind of distribution and distributes it over the current row, on
		/// all its days or on the selected ones.
		/// </summary>
		private void Schedule(bool selectedDays)
		{
			if (_grid.CurrentCell == null)
				return;

			int row = _grid.CurrentCell.RowIndex;
			DateTime start = DateTime.MaxValue, end = DateTime.MinValue;
			double planned = 0;
			string personnelNumber = null;
			foreach (DataGridViewCell dayCell in selectedDays ? (IEnumerable)_grid.SelectedCells : _grid.Rows[row].Cells)
			{
				PlanningCell cell = dayCell.Tag as PlanningCell;
				if (cell != null && dayCell.RowIndex == row)
				{
					start = cell.Info.StartDate.Date < start ? cell.Info.StartDate.Date : start;
					end = cell.Info.StartDate.Date > end ? cell.Info.StartDate.Date : end;
					planned += cell.Info.PlannedHours.TotalHours;
					personnelNumber = cell.Info.PersonnelNumber;
				}
			}
			if (personnelNumber == null)
				return;

			using (Form dialog = new Form())
			{
				dialog.Text = selectedDays ? Resources.to_schedule_selected : Resources.to_schedule;
				dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				dialog.StartPosition = FormStartPosition.CenterParent;
				dialog.MinimizeBox = dialog.MaximizeBox = false;
				dialog.ClientSize = new Size(380, 280);
				Place(dialog, new Label(), Resources.selected_personnelnumber, 10, 12, 180);
				Place(dialog, new Label(), personnelNumber, 200, 12, 150);
				Place(dialog, new Label(), Resources.start, 10, 42, 150);
				DateTimePicker startPicker = Place(dialog, new DateTimePicker(), null, 200, 40, 150);
				startPicker.Format = DateTimePickerFormat.Short;
				startPicker.Value = start;
				Place(dialog, new Label(), Resources.end, 10, 72, 150);
				DateTimePicker endPicker = Place(dialog, new DateTimePicker(), null, 200, 70, 150);
				endPicker.Format = DateTimePickerFormat.Short;
				endPicker.Value = end;
				Place(dialog, new Label(), Resources.total_value, 10, 102, 150);
				NumericUpDown totalValue = Place(dialog, new NumericUpDown(), null, 200, 100, 100);
				totalValue.DecimalPlaces = 2;
				totalValue.Maximum = 100000;
				totalValue.Value = (decimal)planned;
				Place(dialog, new Label(), Resources.unit_total_value, 305, 102, 45);
				GroupBox distribution = Place(dialog, new GroupBox(), Resources.distribution, 10, 130, 360, 50);
				CheckBox round = Place(distribution, new CheckBox(), Resources.round, 10, 20, 100);
				round.Checked = true;
				Place(distribution, new Label(), Resources.decimal_places, 120, 22, 150);
				NumericUpDown decimalPlaces = Place(distribution, new NumericUpDown(), null, 280, 20, 60);
				decimalPlaces.Maximum = 4;
				decimalPlaces.Value = 2;
				GroupBox choices = Place(dialog, new GroupBox(), Resources.choices, 10, 185, 360, 50);
				RadioButton increase = Place(choices, new RadioButton(), Resources.increase_to_specified_value, 10, 20, 210);
				increase.Checked = true;
				Place(choices, new RadioButton(), Resources.nothing_change, 225, 20, 130);
				Button ok = Place(dialog, new Button(), Resources.to_schedule, 190, 245, 85);
				ok.DialogResult = DialogResult.OK;
				Button abort = Place(dialog, new Button(), Resources.abort, 285, 245, 85);
				abort.DialogResult = DialogResult.Cancel;
				dialog.AcceptButton = ok;
				dialog.CancelButton = abort;

				if (dialog.ShowDialog(this) == DialogResult.OK)
					Distribute(row, startPicker.Value, endPicker.Value, (double)totalValue.Value, round.Checked ? (int)decimalPlaces.Value : -1, increase.Checked);
			}
		}

		private static T Place<T>(Control parent, T control, string text, int x, int y, int width, int height = 0) where T : Control
		{
			if (text != null)
				control.Text = text;
			control.SetBounds(x, y, width, height > 0 ? height : control.Height);
			parent.Controls.Add(control);
			return control;
		}

		private void SetPlanned(DataGridViewCell dayCell, double hours)
		{
			((PlanningCell)dayCell.Tag).Info.PlannedHours = TimeSpan.FromHours(hours);
			_filling = true;
			dayCell.Value = hours;
			_filling = false;
		}

		private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (_filling || e.RowIndex < 0)
				return;

			DataGridViewCell dayCell = _grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
			PlanningCell cell = dayCell.Tag as PlanningCell;
			if (cell != null)
			{
				cell.Info.PlannedHours = TimeSpan.FromHours(dayCell.Value == null ? 0 : Convert.ToDouble(dayCell.Value));
				UpdateTotals();
			}
		}

		/// <summary>Draws the available hours of a day in the upper left corner of its cell.</summary>
		private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			PlanningCell cell = e.RowIndex >= 0 && e.ColumnIndex >= 0 ? _grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as PlanningCell : null;
			if (cell == null)
				return;

			e.Paint(e.CellBounds, DataGridViewPaintParts.All);
			TextRenderer.DrawText(e.Graphics, cell.Info.beforePlannedHours.TotalHours.ToString("0.##"), _grid.Font, e.CellBounds, Color.DimGray, TextFormatFlags.Left | TextFormatFlags.Top);
			e.Handled = true;
		}

		/// <summary>Collapses or expands the groups of a personnel number.</summary>
		private void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			List<DataGridViewRow> groups = e.RowIndex >= 0 && e.ColumnIndex == 0 ? _grid.Rows[e.RowIndex].Tag as List<DataGridViewRow> : null;
			if (groups == null)
				return;

			foreach (DataGridViewRow row in groups)
				row.Visible = !row.Visible;
		}

		/// <summary>
		/// Builds the grid: a row per personnel number with a row per group under it, and a column per day
		/// over whole calendar weeks.
		/// </summary>
		private void FillGrid()
		{
			List<string> masters = new List<string>();
			Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();
			Dictionary<string, DataGridViewRow> rows = new Dictionary<string, DataGridViewRow>();
			DateTime first = DateTime.MaxValue, last = DateTime.MinValue;

			_filling = true;
			_grid.Rows.Clear();
			while (_grid.Columns.Count > FixedColumns)
				_grid.Columns.RemoveAt(FixedColumns);
			foreach (PlanningCell cell in _cells)
			{
				if (!groups.ContainsKey(cell.Info.GroupMasterName ?? String.Empty))
				{
					masters.Add(cell.Info.GroupMasterName ?? String.Empty);
					groups.Add(cell.Info.GroupMasterName ?? String.Empty, new List<string>());
				}
				if (!rows.ContainsKey(cell.Info.GroupName))
				{
					groups[cell.Info.GroupMasterName ?? String.Empty].Add(cell.Info.GroupName);
					rows.Add(cell.Info.GroupName, null);
				}
				first = cell.Info.StartDate.Date < first ? cell.Info.StartDate.Date : first;
				last = cell.Info.StartDate.Date > last ? cell.Info.StartDate.Date : last;
			}
			if (_cells.Count > 0)
			{
				_firstDay = first.AddDays(-(((int)first.DayOfWeek + 6) % 7));
				for (DateTime day = _firstDay; day <= last.AddDays((7 - (int)last.DayOfWeek) % 7); day = day.AddDays(1))
				{
					DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
					column.HeaderText = DayHeader(day);
					column.Width = 64;
					column.SortMode = DataGridViewColumnSortMode.NotSortable;
					column.ValueType = typeof(double);
					column.DefaultCellStyle.Format = "0.##";
					column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.BottomRight;
					_grid.Columns.Add(column);
				}
			}
			foreach (string master in masters)
			{
				DataGridViewRow masterRow = _grid.Rows[_grid.Rows.Add(master)];
				List<DataGridViewRow> groupRows = new List<DataGridViewRow>();
				masterRow.DefaultCellStyle.Font = new Font(_grid.Font, FontStyle.Bold);
				masterRow.Tag = groupRows;
				masterRow.ReadOnly = true;
				foreach (string group in groups[master])
				{
					PlanningCell cell = _cells.Find(delegate(PlanningCell c) { return c.Info.GroupName == group; });
					rows[group] = _grid.Rows[_grid.Rows.Add("    " + cell.Info.GroupDescription, cell.Info.PersonnelNumber, cell.Info.OrderNumber)];
					groupRows.Add(rows[group]);
				}
			}
			foreach (PlanningCell cell in _cells)
			{
				DataGridViewCell dayCell = rows[cell.Info.GroupName].Cells[FixedColumns + (cell.Info.StartDate.Date - _firstDay).Days];
				dayCell.Tag = cell;
				dayCell.Value = cell.Info.PlannedHours.TotalHours;
				dayCell.Style.BackColor = StatusColor(cell.Info.Status);
			}
			_filling = false;
			UpdateTotals();
		}

		/// <summary>Sums the available and planned hours per group row and over all rows.</summary>
		private void UpdateTotals()
		{
			double totalAvailable = 0, projected = 0, reserved = 0;

			_filling = true;
			foreach (DataGridViewRow row in _grid.Rows)
			{
				if (row.Tag != null)
					continue;

				double rowAvailable = 0, rowProjected = 0;
				foreach (DataGridViewCell dayCell in row.Cells)
				{
					PlanningCell cell = dayCell.Tag as PlanningCell;
					if (cell != null)
					{
						rowAvailable += cell.Info.beforePlannedHours.TotalHours;
						rowProjected += cell.Info.PlannedHours.TotalHours;
						reserved += cell.LastSaved.TotalHours;
					}
				}
				row.Cells[3].Value = rowAvailable;
				row.Cells[4].Value = rowProjected;
				row.Cells[5].Value = rowAvailable - rowProjected;
				totalAvailable += rowAvailable;
				projected += rowProjected;
			}
			_filling = false;
			_totalsLabel.Text = String.Format("{0}:   {1} {2:0.##} {3}   {4} {5:0.##} {6}   {7} {8:0.##} {6}   {9} {10:0.##} {3}",
				Resources.total, Resources.total_available, totalAvailable, Resources.unit_total_value, Resources.projected, projected,
				Resources.unit_projected, Resources.reserved, reserved, Resources.available, totalAvailable - projected);
		}

		/// <summary>Month and year, quarter and calendar week, weekday and day of a day column.</summary>
		private static string DayHeader(DateTime day)
		{
			int week = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(day, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

			return ScaleText("vcTXERibMon" + (day.Month - 1)) + " " + day.Year + "\n" + ScaleText("vcTXERibQuar" + (day.Month - 1) / 3) + " "
				+ Resources.vcTXERibCW + " " + week + "\n" + ScaleText("vcTXERibDay" + (int)day.DayOfWeek) + " " + day.Day;
		}

		private static string ScaleText(string name)
		{
			return Resources.ResourceManager.GetString(name, Resources.Culture);
		}

		/// <summary>Status colours: 0 available, 1 absence, 2 PP working time, 3 IA booking.</summary>
		private static Color StatusColor(string status)
		{
			switch (status)
			{
			case "1":
				return Color.LightCoral;
			case "2":
				return Color.LightSkyBlue;
			case "3":
				return Color.Khaki;
			default:
				return Color.PaleGreen;
			}
		}
	}
}
