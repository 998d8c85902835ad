namespace EllaVan.UAVRProvider.Forms
{
    partial class AddOrEditApplicationFilterForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddOrEditApplicationFilterForm));
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.ApplicationLabel = new System.Windows.Forms.Label();
            this.ApplicationTextBox = new System.Windows.Forms.TextBox();
            this.WindowNameTextBox = new System.Windows.Forms.TextBox();
            this.WindowNameLabel = new System.Windows.Forms.Label();
            this.SeparatorLabel = new System.Windows.Forms.Label();
            this.CancelFormButton = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.ApplicationHelpPictureBox = new System.Windows.Forms.PictureBox();
            this.WindowNameHelpPictureBox = new System.Windows.Forms.PictureBox();
            this.HelpToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ApplicationHelpPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WindowNameHelpPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.Location = new System.Drawing.Point(21, 13);
            this.DescriptionLabel.Name = StringDecoder.DecodeString(-761836765);
            this.DescriptionLabel.Size = new System.Drawing.Size(343, 31);
            this.DescriptionLabel.TabIndex = 0;
            this.DescriptionLabel.Text = StringDecoder.DecodeString(-761838263);
            // 
            // ApplicationLabel
            // 
            this.ApplicationLabel.AutoSize = true;
            this.ApplicationLabel.Location = new System.Drawing.Point(21, 56);
            this.ApplicationLabel.Name = StringDecoder.DecodeString(-761839246);
            this.ApplicationLabel.Size = new System.Drawing.Size(116, 13);
            this.ApplicationLabel.TabIndex = 1;
            this.ApplicationLabel.Text = StringDecoder.DecodeString(-761838420);
            // 
            // ApplicationTextBox
            // 
            this.ApplicationTextBox.Location = new System.Drawing.Point(21, 73);
            this.ApplicationTextBox.Name = StringDecoder.DecodeString(-761838385);
            this.ApplicationTextBox.Size = new System.Drawing.Size(323, 20);
            this.ApplicationTextBox.TabIndex = 2;
            this.ApplicationTextBox.Text = "";
            // 
            // WindowNameTextBox
            // 
            this.WindowNameTextBox.Location = new System.Drawing.Point(21, 127);
            this.WindowNameTextBox.Name = StringDecoder.DecodeString(-761838353);
            this.WindowNameTextBox.Size = new System.Drawing.Size(323, 20);
            this.WindowNameTextBox.TabIndex = 5;
            this.WindowNameTextBox.Text = "";
            // 
            // WindowNameLabel
            // 
            this.WindowNameLabel.AutoSize = true;
            this.WindowNameLabel.Location = new System.Drawing.Point(21, 110);
            this.WindowNameLabel.Name = StringDecoder.DecodeString(-761837593);
            this.WindowNameLabel.Size = new System.Drawing.Size(68, 13);
            this.WindowNameLabel.TabIndex = 4;
            this.WindowNameLabel.Text = StringDecoder.DecodeString(-761838568);
            // 
            // SeparatorLabel
            // 
            this.SeparatorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SeparatorLabel.CausesValidation = false;
            this.SeparatorLabel.Enabled = false;
            this.SeparatorLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SeparatorLabel.Location = new System.Drawing.Point(21, 167);
            this.SeparatorLabel.Name = StringDecoder.DecodeString(-761837800);
            this.SeparatorLabel.Size = new System.Drawing.Size(345, 2);
            this.SeparatorLabel.TabIndex = 9;
            // 
            // CancelFormButton
            // 
            this.CancelFormButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelFormButton.CausesValidation = false;
            this.CancelFormButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelFormButton.Font = new System.Drawing.Font(StringDecoder.DecodeString(-761836598), 9F);
            this.CancelFormButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CancelFormButton.Location = new System.Drawing.Point(293, 184);
            this.CancelFormButton.Name = StringDecoder.DecodeString(-761838588);
            this.CancelFormButton.Size = new System.Drawing.Size(75, 23);
            this.CancelFormButton.TabIndex = 8;
            this.CancelFormButton.Text = StringDecoder.DecodeString(-761838540);
            this.CancelFormButton.UseVisualStyleBackColor = true;
            // 
            // OkButton
            // 
            this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Font = new System.Drawing.Font(StringDecoder.DecodeString(-761836598), 9F);
            this.OkButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.OkButton.Location = new System.Drawing.Point(212, 184);
            this.OkButton.Name = StringDecoder.DecodeString(-761838551);
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 7;
            this.OkButton.Text = StringDecoder.DecodeString(-761838503);
            this.OkButton.UseVisualStyleBackColor = true;
            // 
            // ApplicationHelpPictureBox
            // 
            this.ApplicationHelpPictureBox.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.DecodeString(-761838514))));
            this.ApplicationHelpPictureBox.Location = new System.Drawing.Point(350, 75);
            this.ApplicationHelpPictureBox.Name = StringDecoder.DecodeString(-761837787);
            this.ApplicationHelpPictureBox.Size = new System.Drawing.Size(16, 16);
            this.ApplicationHelpPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ApplicationHelpPictureBox.TabIndex = 10;
            this.ApplicationHelpPictureBox.TabStop = false;
            this.HelpToolTip.SetToolTip(this.ApplicationHelpPictureBox, StringDecoder.DecodeString(-761838474));
            // 
            // WindowNameHelpPictureBox
            // 
            this.WindowNameHelpPictureBox.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.DecodeString(-761832508))));
            this.WindowNameHelpPictureBox.Location = new System.Drawing.Point(350, 129);
            this.WindowNameHelpPictureBox.Name = StringDecoder.DecodeString(-761832468);
            this.WindowNameHelpPictureBox.Size = new System.Drawing.Size(16, 16);
            this.WindowNameHelpPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.WindowNameHelpPictureBox.TabIndex = 11;
            this.WindowNameHelpPictureBox.TabStop = false;
            this.HelpToolTip.SetToolTip(this.WindowNameHelpPictureBox, StringDecoder.DecodeString(-761832678));
            // 
            // AddOrEditApplicationFilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelFormButton;
            this.ClientSize = new System.Drawing.Size(384, 223);
            this.Controls.Add(this.WindowNameHelpPictureBox);
            this.Controls.Add(this.ApplicationHelpPictureBox);
            this.Controls.Add(this.SeparatorLabel);
            this.Controls.Add(this.CancelFormButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.WindowNameTextBox);
            this.Controls.Add(this.WindowNameLabel);
            this.Controls.Add(this.ApplicationTextBox);
            this.Controls.Add(this.ApplicationLabel);
            this.Controls.Add(this.DescriptionLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringDecoder.DecodeString(-761832616);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = StringDecoder.DecodeString(-761832587);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddOrEditApplicationForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.ApplicationHelpPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.WindowNameHelpPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label DescriptionLabel;
        private System.Windows.Forms.Label ApplicationLabel;
        private System.Windows.Forms.TextBox ApplicationTextBox;
        private System.Windows.Forms.TextBox WindowNameTextBox;
        private System.Windows.Forms.Label WindowNameLabel;
        private System.Windows.Forms.Label SeparatorLabel;
        private System.Windows.Forms.Button CancelFormButton;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.PictureBox ApplicationHelpPictureBox;
        private System.Windows.Forms.ToolTip HelpToolTip;
        private System.Windows.Forms.PictureBox WindowNameHelpPictureBox;
    }
}
