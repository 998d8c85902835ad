namespace EllaVan.SqlWizard.SharedData.SRS
{
    partial class ReportUploadForm
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.prbUploading = new System.Windows.Forms.ProgressBar();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblCurrentAction = new System.Windows.Forms.Label();
            this.lblMarqueeText = new System.Windows.Forms.Label();
            this.btnCancelOK = new System.Windows.Forms.Button();
            this.tbException = new System.Windows.Forms.TextBox();
            this.lblException = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // prbUploading
            // 
            this.prbUploading.Location = new System.Drawing.Point(15, 59);
            this.prbUploading.Maximum = 0;
            this.prbUploading.Name = "prbUploading";
            this.prbUploading.Size = new System.Drawing.Size(308, 23);
            this.prbUploading.Step = 1;
            this.prbUploading.TabIndex = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(12, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(239, 13);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "Uploading reports to SQL Server Reporting Services";
            // 
            // lblCurrentAction
            // 
            this.lblCurrentAction.AutoSize = true;
            this.lblCurrentAction.Location = new System.Drawing.Point(12, 32);
            this.lblCurrentAction.Name = "lblCurrentAction";
            this.lblCurrentAction.Size = new System.Drawing.Size(67, 13);
            this.lblCurrentAction.TabIndex = 2;
            this.lblCurrentAction.Text = "Current task:";
            // 
            // lblMarqueeText
            // 
            this.lblMarqueeText.AutoEllipsis = true;
            this.lblMarqueeText.Location = new System.Drawing.Point(85, 32);
            this.lblMarqueeText.Name = "lblMarqueeText";
            this.lblMarqueeText.Size = new System.Drawing.Size(238, 13);
            this.lblMarqueeText.TabIndex = 3;
            // 
            // btnCancelOK
            // 
            this.btnCancelOK.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancelOK.Location = new System.Drawing.Point(136, 96);
            this.btnCancelOK.Name = "btnCancelOK";
            this.btnCancelOK.Size = new System.Drawing.Size(75, 23);
            this.btnCancelOK.TabIndex = 4;
            this.btnCancelOK.Text = "Cancel";
            this.btnCancelOK.UseVisualStyleBackColor = true;
            this.btnCancelOK.Click += new System.EventHandler(this.btnCancelOK_Click);
            // 
            // tbException
            // 
            this.tbException.Location = new System.Drawing.Point(15, 153);
            this.tbException.Multiline = true;
            this.tbException.Name = "tbException";
            this.tbException.ReadOnly = true;
            this.tbException.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbException.Size = new System.Drawing.Size(308, 104);
            this.tbException.TabIndex = 5;
            // 
            // lblException
            // 
            this.lblException.AutoSize = true;
            this.lblException.Location = new System.Drawing.Point(15, 134);
            this.lblException.Name = "lblException";
            this.lblException.Size = new System.Drawing.Size(67, 13);
            this.lblException.TabIndex = 6;
            this.lblException.Text = "Error details:";
            // 
            // ReportUploadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(337, 269);
            this.Controls.Add(this.lblException);
            this.Controls.Add(this.tbException);
            this.Controls.Add(this.btnCancelOK);
            this.Controls.Add(this.lblMarqueeText);
            this.Controls.Add(this.lblCurrentAction);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.prbUploading);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReportUploadForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Upload Reports";
            this.Load += new System.EventHandler(this.ReportUploadForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormShown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ProgressBar prbUploading;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblCurrentAction;
        private System.Windows.Forms.Label lblMarqueeText;
        private System.Windows.Forms.Button btnCancelOK;
        private System.Windows.Forms.TextBox tbException;
        private System.Windows.Forms.Label lblException;
    }
}
