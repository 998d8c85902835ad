namespace EllaVan.ComputerCollectionCRProviderType.Forms
{
    public partial class SharedObjectEditForm : System.Windows.Forms.Form
    {

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private sessioninterfaces.DiscoveryControls.ISharedObjectSourceUserControl sourceUserControl;
        private sessioninterfaces.ComputerCollectionTypes.Platform platform;
        private bool initialized;
        private System.Collections.Generic.List<sessioninterfaces.ComputerCollectionTypes.DiscoverySharedObject> disallowedSharedObjects;
        private System.Windows.Forms.Label lblNameSourceWarning;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblNameSourceWarning = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(336, 92);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = EllaVan.ComputerCollectionCRProviderType.SR.Cancel;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(255, 92);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = EllaVan.ComputerCollectionCRProviderType.SR.SaveText;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.BtnSaveClick);
            // 
            // lblNameSourceWarning
            // 
            this.lblNameSourceWarning.AutoSize = true;
            this.lblNameSourceWarning.Location = new System.Drawing.Point(12, 9);
            this.lblNameSourceWarning.Name = "lblNameSourceWarning";
            this.lblNameSourceWarning.Size = new System.Drawing.Size(0, 13);
            this.lblNameSourceWarning.TabIndex = 3;
            // 
            // SharedObjectEditForm
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(419, 120);
            this.Controls.Add(this.lblNameSourceWarning);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = EllaVan.ComputerCollectionCRProviderType.SR.ComputerCollectionIcon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SharedObjectEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = EllaVan.ComputerCollectionCRProviderType.SR.EditTitle;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
