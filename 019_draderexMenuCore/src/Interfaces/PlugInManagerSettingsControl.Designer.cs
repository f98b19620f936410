using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace draderex.Menu.Core.Interfaces
{
	internal class PlugInManagerSettingsControl : UserControl
	{
		#region Designer Members
		private System.ComponentModel.IContainer components = null;
		private GroupBox groupBoxLoadedPlugIns;
		private ListBox lstbxPlugIns;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor of the Control
		/// </summary>
		public PlugInManagerSettingsControl(IPlugInInstanceInfo[] plugInInstanceInfos)
		{
			InitializeComponent();
			lstbxPlugIns.BeginUpdate();
			lstbxPlugIns.Items.Clear();
			lstbxPlugIns.Sorted = true;

			foreach (IPlugInInstanceInfo plugInInstanceInfo in plugInInstanceInfos)
			{
				lstbxPlugIns.Items.Add(new PlugInDisplayWrapper(plugInInstanceInfo));
			}
			lstbxPlugIns.EndUpdate();
			groupBoxLoadedPlugIns.Text = Properties.Resources.Loaded_PlugIns;
		}
		#endregion

		#region Event Handling
		private void lstbxPlugIns_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			PlugInDisplayWrapper displayItem = lstbxPlugIns.SelectedItem as PlugInDisplayWrapper;
			if (displayItem != null)
			{
				IPlugInInstanceInfo info = displayItem.PlugInInstanceInfo;
				IPlugIn plugIn = info.Instance;
				IPlugInCatalogEntry catEntry = info.CatalogEntry;
				string fileVersionText = "<unknown>";
				try
				{
					fileVersionText = FileVersionInfo.GetVersionInfo(plugIn.GetType().Assembly.Location).FileVersion;
				}
				catch { }
				string msg = displayItem.ToString() + "\r\n\r\n";
				msg += plugIn.GetType().Assembly.FullName + "\r\n" + plugIn.GetType().Assembly.Location + "\r\n";
				if (catEntry != null)
				{
					msg += string.Format("\r\nPlugIn Catalog Name: {0}\r\n", catEntry.CatalogName);
					msg += string.Format("PlugIn Catalog LoadPriority: {0}\r\n", (catEntry.LoadPriority != 0) ? catEntry.LoadPriority.ToString() : "<none>");
				}
				msg += string.Format("\r\nPlugIn File Version: {0}\r\n",
					fileVersionText);
				msg += string.Format("PlugIn Interface Version: {0}\r\n",
					plugIn.GetType().Assembly.GetReferencedAssemblies()
						.Where(an => string.Equals(an.Name, "draderex.Menu.Core", StringComparison.InvariantCultureIgnoreCase))
						.Select(an => an.Version)
						.FirstOrDefault());
				msg += "\r\nSupported Interfaces:\r\n";
				foreach (var type in plugIn.GetType()
					.GetInterfaces()
					.OrderBy(t => t.Name))
				{
					if (typeof(IPlugIn).IsAssignableFrom(type))
					{
						msg += "\r\n" + type.Name;
					}
				}
				MessageBox.Show(this, msg, "About PlugIn");
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.groupBoxLoadedPlugIns = new System.Windows.Forms.GroupBox();
			this.lstbxPlugIns = new System.Windows.Forms.ListBox();
			this.groupBoxLoadedPlugIns.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxLoadedPlugIns
			// 
			this.groupBoxLoadedPlugIns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxLoadedPlugIns.Controls.Add(this.lstbxPlugIns);
			this.groupBoxLoadedPlugIns.Location = new System.Drawing.Point(0, 0);
			this.groupBoxLoadedPlugIns.Name = "groupBoxLoadedPlugIns";
			this.groupBoxLoadedPlugIns.Size = new System.Drawing.Size(207, 175);
			this.groupBoxLoadedPlugIns.TabIndex = 0;
			this.groupBoxLoadedPlugIns.TabStop = false;
			this.groupBoxLoadedPlugIns.Text = "Loaded PlugIns";
			// 
			// lstbxPlugIns
			// 
			this.lstbxPlugIns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstbxPlugIns.FormattingEnabled = true;
			this.lstbxPlugIns.Location = new System.Drawing.Point(6, 19);
			this.lstbxPlugIns.Name = "lstbxPlugIns";
			this.lstbxPlugIns.Size = new System.Drawing.Size(195, 147);
			this.lstbxPlugIns.TabIndex = 1;
			this.lstbxPlugIns.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstbxPlugIns_MouseDoubleClick);
			// 
			// PlugInManagerSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxLoadedPlugIns);
			this.Name = "PlugInManagerSettingsControl";
			this.Size = new System.Drawing.Size(208, 175);
			this.groupBoxLoadedPlugIns.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region helper class PlugInDisplayWrapper
		private class PlugInDisplayWrapper
		{
			public IPlugInInstanceInfo PlugInInstanceInfo;

			public PlugInDisplayWrapper(IPlugInInstanceInfo plugInInstanceInfo)
			{
				this.PlugInInstanceInfo = plugInInstanceInfo;
			}

			public override string ToString()
			{
				if (this.PlugInInstanceInfo != null)
				{
					var plugIn = this.PlugInInstanceInfo.Instance;
					return $"{plugIn.GetType().Name} ({plugIn.GetType().Assembly.GetName().Version.ToString()})";
				}
				return "<null>";
			}
		}
		#endregion
	}
}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
