using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Resources;

using Microsoft.Win32;
using DRADEREX.Win32;

using draderex.StaffPlanning;

namespace draderex.StaffPlanning
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : Form
	{
        private StaffPlanningControl mainControl;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		public MainForm(ArrayList parameters)
		{
			InitializeComponent();
			string resourceIdArg, minFreeKapArg, planPersonsArg;
			// Positional arguments must come in threes: resource id, minFreeKap parsed as double, then
			// planPersons; one or two arguments make the index read throw.
			if (parameters.Count > 0)
			{
				resourceIdArg = (string)parameters[0];
				minFreeKapArg = (string)parameters[1];
				planPersonsArg = (string)parameters[2];
			}
			else
			{
                // Used only when no positional arguments were given.
                resourceIdArg = "e30d6b29-4453-11d3-a447-00e0290a67ab";
                minFreeKapArg = "0";
				planPersonsArg = "99";
			}
			Guid resourceId = new Guid(resourceIdArg);
			// Float style allows an exponent or decimal point, but a value with a fractional part
			// makes int.Parse throw.
			int planPersons = int.Parse(planPersonsArg, System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo);
			double minFreeKap = double.Parse(minFreeKapArg, System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo);

            mainControl = new StaffPlanningControl();
            mainControl.Initialize(resourceId, planPersons, minFreeKap);
			
			mainControl.Dock = DockStyle.Fill;
			Controls.Add(mainControl);
			// The control receives the form's closing event, so it can cancel closing.
			Closing += new CancelEventHandler(mainControl.MainForm_Closing);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
			this.SuspendLayout();
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1073, 713);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
            this.Text = "DRADEREXStaffPlanning";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
