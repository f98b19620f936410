namespace DalreRel.Win.MenuApp
{
    partial class ExceptionInterviewForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblStepsToReproduce;
        private System.Windows.Forms.Label lblErrorReport;
        private System.Windows.Forms.TextBox txtbxStepsToReproduce;
        private System.Windows.Forms.Label lblInfoSend;
        private System.Windows.Forms.TextBox txtbxInfoSend;
        private System.Windows.Forms.Button bttnSend;
        private System.Windows.Forms.Button bttnCancel;
        private System.Windows.Forms.Button bttnClipboard;
        private System.Windows.Forms.ToolTip toolTip;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionInterviewForm));
            this.lblStepsToReproduce = new System.Windows.Forms.Label();
            this.lblErrorReport = new System.Windows.Forms.Label();
            this.txtbxStepsToReproduce = new System.Windows.Forms.TextBox();
            this.lblInfoSend = new System.Windows.Forms.Label();
            this.txtbxInfoSend = new System.Windows.Forms.TextBox();
            this.bttnSend = new System.Windows.Forms.Button();
            this.bttnCancel = new System.Windows.Forms.Button();
            this.bttnClipboard = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lblStepsToReproduce
            // 
            this.lblStepsToReproduce.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblStepsToReproduce.Location = new System.Drawing.Point(20, 62);
            this.lblStepsToReproduce.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblStepsToReproduce.Name = "lblStepsToReproduce";
            this.lblStepsToReproduce.Size = new System.Drawing.Size(897, 72);
            this.lblStepsToReproduce.TabIndex = 1;
            this.lblStepsToReproduce.Text = resources.GetString("lblStepsToReproduce.Text");
            // 
            // lblErrorReport
            // 
            this.lblErrorReport.AutoSize = true;
            this.lblErrorReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblErrorReport.Location = new System.Drawing.Point(20, 20);
            this.lblErrorReport.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblErrorReport.Name = "lblErrorReport";
            this.lblErrorReport.Size = new System.Drawing.Size(114, 20);
            this.lblErrorReport.TabIndex = 0;
            this.lblErrorReport.Text = "Error Report";
            // 
            // txtbxStepsToReproduce
            // 
            this.txtbxStepsToReproduce.AcceptsReturn = true;
            this.txtbxStepsToReproduce.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtbxStepsToReproduce.Location = new System.Drawing.Point(18, 138);
            this.txtbxStepsToReproduce.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtbxStepsToReproduce.Multiline = true;
            this.txtbxStepsToReproduce.Name = "txtbxStepsToReproduce";
            this.txtbxStepsToReproduce.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtbxStepsToReproduce.Size = new System.Drawing.Size(896, 326);
            this.txtbxStepsToReproduce.TabIndex = 2;
            this.txtbxStepsToReproduce.TextChanged += new System.EventHandler(this.txtbxStepsToReproduce_TextChanged);
            // 
            // lblInfoSend
            // 
            this.lblInfoSend.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblInfoSend.AutoSize = true;
            this.lblInfoSend.Location = new System.Drawing.Point(14, 486);
            this.lblInfoSend.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoSend.Name = "lblInfoSend";
            this.lblInfoSend.Size = new System.Drawing.Size(423, 20);
            this.lblInfoSend.TabIndex = 3;
            this.lblInfoSend.Text = "The following information will be sent within the error report:";
            // 
            // txtbxInfoSend
            // 
            this.txtbxInfoSend.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtbxInfoSend.BackColor = System.Drawing.SystemColors.Window;
            this.txtbxInfoSend.Font = new System.Drawing.Font("Courier New", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtbxInfoSend.Location = new System.Drawing.Point(18, 525);
            this.txtbxInfoSend.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtbxInfoSend.Multiline = true;
            this.txtbxInfoSend.Name = "txtbxInfoSend";
            this.txtbxInfoSend.ReadOnly = true;
            this.txtbxInfoSend.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtbxInfoSend.Size = new System.Drawing.Size(896, 242);
            this.txtbxInfoSend.TabIndex = 4;
            this.txtbxInfoSend.TabStop = false;
            // 
            // bttnSend
            // 
            this.bttnSend.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bttnSend.Location = new System.Drawing.Point(682, 814);
            this.bttnSend.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.bttnSend.Name = "bttnSend";
            this.bttnSend.Size = new System.Drawing.Size(112, 35);
            this.bttnSend.TabIndex = 5;
            this.bttnSend.Text = "&Next";
            this.bttnSend.UseVisualStyleBackColor = true;
            this.bttnSend.Click += new System.EventHandler(this.bttnSend_Click);
            // 
            // bttnCancel
            // 
            this.bttnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnCancel.Location = new System.Drawing.Point(804, 814);
            this.bttnCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.bttnCancel.Name = "bttnCancel";
            this.bttnCancel.Size = new System.Drawing.Size(112, 35);
            this.bttnCancel.TabIndex = 6;
            this.bttnCancel.Text = "&Cancel";
            this.bttnCancel.UseVisualStyleBackColor = true;
            // 
            // bttnClipboard
            // 
            this.bttnClipboard.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.bttnClipboard.Image = global::DalreRel.Win.MenuApp.Properties.Resources.Copy;
            this.bttnClipboard.Location = new System.Drawing.Point(18, 814);
            this.bttnClipboard.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.bttnClipboard.Name = "bttnClipboard";
            this.bttnClipboard.Size = new System.Drawing.Size(68, 35);
            this.bttnClipboard.TabIndex = 7;
            this.bttnClipboard.UseVisualStyleBackColor = true;
            this.bttnClipboard.Click += new System.EventHandler(this.bttnClipboard_Click);
            // 
            // ExceptionInterviewForm
            // 
            this.AcceptButton = this.bttnSend;
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnCancel;
            this.ClientSize = new System.Drawing.Size(936, 868);
            this.Controls.Add(this.bttnClipboard);
            this.Controls.Add(this.bttnCancel);
            this.Controls.Add(this.bttnSend);
            this.Controls.Add(this.txtbxInfoSend);
            this.Controls.Add(this.lblInfoSend);
            this.Controls.Add(this.txtbxStepsToReproduce);
            this.Controls.Add(this.lblErrorReport);
            this.Controls.Add(this.lblStepsToReproduce);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(949, 708);
            this.Name = "ExceptionInterviewForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Error Report";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
