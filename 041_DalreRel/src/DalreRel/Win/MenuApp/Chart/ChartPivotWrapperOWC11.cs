using System;

using Microsoft.Office.Interop.Owc11;

namespace DalreRel.Win.MenuApp.Chart
{
	class ChartPivotWrapperOWC11 : IChartPivotWrapper
	{
		PivotTable _ptable = null;

		public ChartPivotWrapperOWC11(PivotTable ptable)
		{
			this._ptable = ptable;
		}

		#region IChartPivotWrapper Members

		public string TableCaption
		{
			get { return _ptable.ActiveView.TitleBar.Caption; }
		}

		public void CopyToWorksheet(Microsoft.Office.Interop.Excel.Worksheet worksheet)
		{
			((IPivotControl)_ptable).Copy(_ptable.ActiveView);
			// Pastes at A1 so the sheet's row and column numbers line up with the print-title
			// counts computed below.
			worksheet.Paste(worksheet.get_Range("A1", "A1"), false);
			// Clears the copied pivot view so it does not stay on the shared clipboard after the
			// paste.
			System.Windows.Forms.Clipboard.Clear();
			//Try setting the printing area.
			try
			{
				// Any failure while setting print titles is swallowed by the outer catch, so the
				// paste above is kept even when page setup fails.
				Microsoft.Office.Interop.Excel.PageSetup ps = worksheet.PageSetup;
				// set header rows
				int headRows = GetNumHeaderRows();
				if (headRows > 0)
				{
					try { ps.PrintTitleRows = "$1:$" + headRows.ToString(); }
					catch (Exception ex)
					{
						throw new Exception("XL will error here if the print engine is not hooked up correctly.\r\n" +
							 " For example, if there is no printer installed.", ex);
					}
				}
				//set header columns
				int headCols = GetNumHeaderCols();
				if (headCols > 0)
				{
					string cols = string.Empty;
					while (headCols > 0)
					{
						// Builds the last title column letter from the right; 3 gives "C", so the
						// titles become "$A:$C".
						cols = (((char)(Convert.ToInt32('A') + (headCols - 1) % 26)) + cols);
						headCols = (headCols - 1) / 26;
					}
					ps.PrintTitleColumns = "$A:$" + cols;
				}
			}
			catch
			{ // don't worry too much about number crunching; this is a nice to have
			}
		}

		/// <summary>
		/// description: the number of top rows called print titles by Excel that should be perennially visible on printing
		/// </summary>
		private int GetNumHeaderRows() // the number of top rows called print titles by Excel that should be perennially visible on printing
		{
			// One header row per field on the column axis, counted across all field sets.
			int headRows = GetNumIncFields(_ptable.ActiveView.ColumnAxis); // column header rows
			if (headRows == 0)
			{
				if (_ptable.ActiveView.ColumnAxis.Label.Visible) headRows++;
			}
			else
			{
				// extra row
				// (1) for the measures row, (2) for the group heading row, or (3) measure the column label row
				headRows++;
			}
			headRows++; // for the measure headings
			if (_ptable.ActiveView.TitleBar.Visible) headRows++; // the toolbar row
			// Two rows are added when filter fields exist and one otherwise.
			if (_ptable.ActiveView.FilterAxis.FieldSets.Count > 0)
			{ // three rows are used if any filter fields are used by OWC11: 
				// caption, drop down, blank row (OWC11 does NOT draw a blank row before calculating the CoordinateBoundary
				// so we do not need to alloc rows of white space.
				headRows += 2;
			}
			else
			{
				headRows++; // extra white row separates filters (if no filter fields are used, there is no extra white row)
			}
			return headRows;
		}

		/// <summary>
		/// number of left columns should be perennially visible on printing
		/// </summary>
		private int GetNumHeaderCols() // the number of left columns should be perennially visible on printing
		{
			int headCols = GetNumIncFields(_ptable.ActiveView.RowAxis); // row header columns
			if (headCols == 0 && _ptable.ActiveView.RowAxis.Label.Visible) headCols = 1; // not the DRADEREX meaning of headCols which
			//is any row or column total headers.  But good for page setup 
			return headCols;
		}

		/// <summary>
		/// Counts every field in every field set of the axis; an axis with no field sets gives 0.
		/// </summary>
		private int GetNumIncFields(PivotGroupAxis axis)
		{
			int count = 0;
			foreach (PivotFieldSet fs in axis.FieldSets)
			{
				foreach (PivotField field in fs.Fields)
				{
					count++;
				}
			}
			return count;
		}

		#endregion
	}
}
