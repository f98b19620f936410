namespace DalreRel.Win.MenuApp.PlugIns
{
    partial class RemoteShutdownForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelShutdownNotice = new System.Windows.Forms.Label();
            this.groupBoxMaintenance = new System.Windows.Forms.GroupBox();
            this.labelMaintenanceMessage = new System.Windows.Forms.Label();
            this.labelMaintenanceMessageTitle = new System.Windows.Forms.Label();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.groupBoxMaintenance.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelShutdownNotice
            // 
            this.labelShutdownNotice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelShutdownNotice.Location = new System.Drawing.Point(6, 16);
            this.labelShutdownNotice.Name = "labelShutdownNotice";
            this.labelShutdownNotice.Size = new System.Drawing.Size(339, 74);
            this.labelShutdownNotice.TabIndex = 0;
            this.labelShutdownNotice.Text = "This draderex-System is in maintenance mode now. Your session will be diconnected in {" +
    "0} minutes. \r\nYou cannot reconnect to this draderex-System until maintenance is finish" +
    "ed.";
            this.labelShutdownNotice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBoxMaintenance
            // 
            this.groupBoxMaintenance.Controls.Add(this.labelMaintenanceMessage);
            this.groupBoxMaintenance.Controls.Add(this.labelMaintenanceMessageTitle);
            this.groupBoxMaintenance.Controls.Add(this.labelShutdownNotice);
            this.groupBoxMaintenance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxMaintenance.Location = new System.Drawing.Point(12, 12);
            this.groupBoxMaintenance.Name = "groupBoxMaintenance";
            this.groupBoxMaintenance.Size = new System.Drawing.Size(351, 174);
            this.groupBoxMaintenance.TabIndex = 1;
            this.groupBoxMaintenance.TabStop = false;
            this.groupBoxMaintenance.Text = "Maintenance";
            // 
            // labelMaintenanceMessage
            // 
            this.labelMaintenanceMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMaintenanceMessage.Location = new System.Drawing.Point(6, 103);
            this.labelMaintenanceMessage.Name = "labelMaintenanceMessage";
            this.labelMaintenanceMessage.Size = new System.Drawing.Size(339, 68);
            this.labelMaintenanceMessage.TabIndex = 2;
            this.labelMaintenanceMessage.Text = "Please contact your system administrator for further information.";
            this.labelMaintenanceMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelMaintenanceMessageTitle
            // 
            this.labelMaintenanceMessageTitle.AutoSize = true;
            this.labelMaintenanceMessageTitle.Location = new System.Drawing.Point(6, 90);
            this.labelMaintenanceMessageTitle.Name = "labelMaintenanceMessageTitle";
            this.labelMaintenanceMessageTitle.Size = new System.Drawing.Size(134, 13);
            this.labelMaintenanceMessageTitle.TabIndex = 1;
            this.labelMaintenanceMessageTitle.Text = "Maintenance Message";
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 1000;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // RemoteShutdownForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(375, 198);
            this.ControlBox = false;
            this.Controls.Add(this.groupBoxMaintenance);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemoteShutdownForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Maintenance";
            this.TopMost = true;
            this.groupBoxMaintenance.ResumeLayout(false);
            this.groupBoxMaintenance.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelShutdownNotice;
        private System.Windows.Forms.GroupBox groupBoxMaintenance;
        private System.Windows.Forms.Label labelMaintenanceMessage;
        private System.Windows.Forms.Label labelMaintenanceMessageTitle;
        private System.Windows.Forms.Timer timerRefresh;
    }
}
