/*
 * Shows a StaffPlanningControl filling an MDI child form and passes it a resource ID, person count
 * and minimum free capacity. The five-argument constructor first chains to the two-argument one,
 * which creates, docks and adds the control. While the base class switches floating mode, the
 * control is taken out of the form and then put back.
 */
using System;
using System.Collections.Generic;
using draderex.Menu.Core.Interfaces;
using System.Windows.Forms;

namespace draderex.StaffPlanning
{
	public class StaffPlanningMdiChildForm : MdiChildFormBase
	{
		#region Data Fields
		StaffPlanningControl _staffPlanningControl = null;
		#endregion

		public StaffPlanningMdiChildForm(IntPtr parentWindow, bool floating, Guid resourceID, int planPersons, double minFreeKap)
			: this(IntPtr.Zero, floating)
		{
			// This runs after the chained constructor, so the control already exists when
			// Initialize is called.
			_staffPlanningControl.Initialize(resourceID, planPersons, minFreeKap);
		}

		public StaffPlanningMdiChildForm(IntPtr parentWindow, bool floating)
			: base(parentWindow, floating)
		{
			Text = "Staff Planning";

			// Initialize and add StaffPLanningControl.
			
			this._staffPlanningControl = new StaffPlanningControl();

			this._staffPlanningControl.Dock = DockStyle.Fill;
			
			this.Controls.Add(this._staffPlanningControl);

			// add event handler for closing the form.
			
			this.Closing += new System.ComponentModel.CancelEventHandler(_staffPlanningControl.MainForm_Closing);
		}

		#region Overrides

		protected override void BeforeChangeFloating(bool floating)
		{
			// The control is detached before the base switch and is only re-added after it, in
			// AfterChangeFloating.
			Controls.Remove(_staffPlanningControl);

			base.BeforeChangeFloating(floating);
		}

		protected override void AfterChangeFloating(bool floating)
		{
			base.AfterChangeFloating(floating);

			Controls.Add(_staffPlanningControl);
		}

		protected override string StringResourceName
		{
			get { return "draderex.StaffPlanning.MenuStrings"; }
		}

		protected override string XmlMenuResourceName
		{
			get { return "draderex.StaffPlanning.Menu_StaffPlanningMdiChildForm.xml"; }
		}
		#endregion
	}
}
