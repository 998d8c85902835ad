namespace sessioninterfaces.DiscoveryControls
{
    partial class FileUserControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btnBrowse = new System.Windows.Forms.Button();
            this.m_rbImport = new System.Windows.Forms.RadioButton();
            this.m_rbExport = new System.Windows.Forms.RadioButton();
            this.m_tbFileName = new System.Windows.Forms.TextBox();
            this.m_openDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_picHelp = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_picHelp)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnBrowse
            // 
            this.m_btnBrowse.Location = new System.Drawing.Point(322, 2);
            this.m_btnBrowse.Name = "m_btnBrowse";
            this.m_btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.m_btnBrowse.TabIndex = 1;
            this.m_btnBrowse.Text = "Browse...";
            this.m_btnBrowse.UseVisualStyleBackColor = true;
            this.m_btnBrowse.Click += new System.EventHandler(this.m_btnBrowse_Click);
            // 
            // m_rbImport
            // 
            this.m_rbImport.AutoSize = true;
            this.m_rbImport.Checked = true;
            this.m_rbImport.Location = new System.Drawing.Point(3, 30);
            this.m_rbImport.Name = "m_rbImport";
            this.m_rbImport.Size = new System.Drawing.Size(81, 17);
            this.m_rbImport.TabIndex = 2;
            this.m_rbImport.TabStop = true;
            this.m_rbImport.Text = "&Import from";
            this.m_rbImport.UseVisualStyleBackColor = true;
            // 
            // m_rbExport
            // 
            this.m_rbExport.AutoSize = true;
            this.m_rbExport.Location = new System.Drawing.Point(3, 49);
            this.m_rbExport.Name = "m_rbExport";
            this.m_rbExport.Size = new System.Drawing.Size(170, 17);
            this.m_rbExport.TabIndex = 3;
            this.m_rbExport.Text = "&Export discovered computers to";
            this.m_rbExport.UseVisualStyleBackColor = true;
            // 
            // m_tbFileName
            // 
            this.m_tbFileName.Location = new System.Drawing.Point(3, 4);
            this.m_tbFileName.Name = "m_tbFileName";
            this.m_tbFileName.Size = new System.Drawing.Size(292, 20);
            this.m_tbFileName.TabIndex = 0;
            // 
            // m_openDialog
            // 
            this.m_openDialog.DefaultExt = "txt";
            this.m_openDialog.Filter = "Text Files (.txt)|*.txt";
            // 
            // m_picHelp
            // 
            this.m_picHelp.Image = global::sessioninterfaces.Properties.Resources.Help;
            this.m_picHelp.Location = new System.Drawing.Point(300, 6);
            this.m_picHelp.Name = "m_picHelp";
            this.m_picHelp.Size = new System.Drawing.Size(16, 16);
            this.m_picHelp.TabIndex = 5;
            this.m_picHelp.TabStop = false;
            // 
            // FileUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_picHelp);
            this.Controls.Add(this.m_btnBrowse);
            this.Controls.Add(this.m_rbImport);
            this.Controls.Add(this.m_rbExport);
            this.Controls.Add(this.m_tbFileName);
            this.Name = "FileUserControl";
            this.Size = new System.Drawing.Size(400, 71);
            ((System.ComponentModel.ISupportInitialize)(this.m_picHelp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_btnBrowse;
        private System.Windows.Forms.RadioButton m_rbImport;
        private System.Windows.Forms.RadioButton m_rbExport;
        private System.Windows.Forms.TextBox m_tbFileName;
        private System.Windows.Forms.OpenFileDialog m_openDialog;
        private System.Windows.Forms.PictureBox m_picHelp;
    }
}
