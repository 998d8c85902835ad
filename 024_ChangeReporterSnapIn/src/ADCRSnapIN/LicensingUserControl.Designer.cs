namespace EllaVan.ChangeReporterSnapIn
{
    partial class LicensingUserControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicensingUserControl));
            this.deleteButton = new System.Windows.Forms.Button();
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.registerButton = new System.Windows.Forms.Button();
            this.helpLinkLabel = new System.Windows.Forms.LinkLabel();
            this.infoLinkLabel = new System.Windows.Forms.LinkLabel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.separatorLabel = new System.Windows.Forms.Label();
            this.licenseGrid = new System.Windows.Forms.ListView();
            this.nameColumn = new System.Windows.Forms.ColumnHeader();
            this.providerColumn = new System.Windows.Forms.ColumnHeader();
            this.editionColumn = new System.Windows.Forms.ColumnHeader();
            this.expirationColumn = new System.Windows.Forms.ColumnHeader();
            this.supportExpirationColumn = new System.Windows.Forms.ColumnHeader();
            this.licensedCountColumn = new System.Windows.Forms.ColumnHeader();
            this.monitoredCountColumn = new System.Windows.Forms.ColumnHeader();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.AutoScroll = true;
            this.panel.Controls.Add(this.deleteButton);
            this.panel.Controls.Add(this.logoPictureBox);
            this.panel.Controls.Add(this.registerButton);
            this.panel.Controls.Add(this.helpLinkLabel);
            this.panel.Controls.Add(this.infoLinkLabel);
            this.panel.Controls.Add(this.titleLabel);
            this.panel.Controls.Add(this.separatorLabel);
            this.panel.Controls.Add(this.licenseGrid);
            this.panel.Size = new System.Drawing.Size(829, 485);
            this.panel.Controls.SetChildIndex(this.EllavanEMC, 0);
            this.panel.Controls.SetChildIndex(this.license, 0);
            this.panel.Controls.SetChildIndex(this.licenseGrid, 0);
            this.panel.Controls.SetChildIndex(this.separatorLabel, 0);
            this.panel.Controls.SetChildIndex(this.titleLabel, 0);
            this.panel.Controls.SetChildIndex(this.infoLinkLabel, 0);
            this.panel.Controls.SetChildIndex(this.helpLinkLabel, 0);
            this.panel.Controls.SetChildIndex(this.registerButton, 0);
            this.panel.Controls.SetChildIndex(this.logoPictureBox, 0);
            this.panel.Controls.SetChildIndex(this.deleteButton, 0);
            // 
            // license
            // 
            this.license.Location = new System.Drawing.Point(215, 40);
            // 
            // deleteButton
            // 
            this.deleteButton.Location = new System.Drawing.Point(179, 351);
            this.deleteButton.Name = ResourceStrings.LookupString(2076754552);
            this.deleteButton.Size = new System.Drawing.Size(81, 23);
            this.deleteButton.TabIndex = 164;
            this.deleteButton.Text = ResourceStrings.LookupString(2076748267);
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Image = ((System.Drawing.Image)(resources.GetObject(ResourceStrings.LookupString(2076747705))));
            this.logoPictureBox.Location = new System.Drawing.Point(23, 63);
            this.logoPictureBox.Name = ResourceStrings.LookupString(2076747857);
            this.logoPictureBox.Size = new System.Drawing.Size(48, 48);
            this.logoPictureBox.TabIndex = 162;
            this.logoPictureBox.TabStop = false;
            // 
            // registerButton
            // 
            this.registerButton.Location = new System.Drawing.Point(81, 351);
            this.registerButton.Name = ResourceStrings.LookupString(2076754440);
            this.registerButton.Size = new System.Drawing.Size(92, 23);
            this.registerButton.TabIndex = 163;
            this.registerButton.Text = ResourceStrings.LookupString(2076754463);
            this.registerButton.UseVisualStyleBackColor = true;
            this.registerButton.Click += new System.EventHandler(this.OnRegisterProduct);
            // 
            // helpLinkLabel
            // 
            this.helpLinkLabel.DisabledLinkColor = System.Drawing.Color.Black;
            this.helpLinkLabel.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.helpLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 7);
            this.helpLinkLabel.Location = new System.Drawing.Point(81, 389);
            this.helpLinkLabel.Name = ResourceStrings.LookupString(2076745839);
            this.helpLinkLabel.Size = new System.Drawing.Size(723, 39);
            this.helpLinkLabel.TabIndex = 165;
            this.helpLinkLabel.TabStop = true;
            this.helpLinkLabel.Text = ResourceStrings.LookupString(2076754482);
            this.helpLinkLabel.UseCompatibleTextRendering = true;
            this.helpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.helpLinkLabel_LinkClicked);
            // 
            // infoLinkLabel
            // 
            this.infoLinkLabel.DisabledLinkColor = System.Drawing.Color.Black;
            this.infoLinkLabel.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.infoLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(88, 7);
            this.infoLinkLabel.Location = new System.Drawing.Point(79, 100);
            this.infoLinkLabel.Name = ResourceStrings.LookupString(2076745925);
            this.infoLinkLabel.Size = new System.Drawing.Size(725, 20);
            this.infoLinkLabel.TabIndex = 161;
            this.infoLinkLabel.Text = ResourceStrings.LookupString(2076754560);
            this.infoLinkLabel.UseCompatibleTextRendering = true;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 12F);
            this.titleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.titleLabel.Location = new System.Drawing.Point(77, 65);
            this.titleLabel.Name = ResourceStrings.LookupString(2076747651);
            this.titleLabel.Size = new System.Drawing.Size(68, 21);
            this.titleLabel.TabIndex = 160;
            this.titleLabel.Text = ResourceStrings.LookupString(2076766853);
            // 
            // separatorLabel
            // 
            this.separatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.separatorLabel.Location = new System.Drawing.Point(158, 76);
            this.separatorLabel.Name = ResourceStrings.LookupString(2076747691);
            this.separatorLabel.Size = new System.Drawing.Size(660, 2);
            this.separatorLabel.TabIndex = 159;
            this.separatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // licenseGrid
            // 
            this.licenseGrid.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColumn,
            this.providerColumn,
            this.editionColumn,
            this.expirationColumn,
            this.supportExpirationColumn,
            this.licensedCountColumn,
            this.monitoredCountColumn});
            this.licenseGrid.FullRowSelect = true;
            this.licenseGrid.GridLines = true;
            this.licenseGrid.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.licenseGrid.Location = new System.Drawing.Point(81, 120);
            this.licenseGrid.MultiSelect = false;
            this.licenseGrid.Name = ResourceStrings.LookupString(2076754790);
            this.licenseGrid.Size = new System.Drawing.Size(737, 221);
            this.licenseGrid.TabIndex = 158;
            this.licenseGrid.UseCompatibleStateImageBehavior = false;
            this.licenseGrid.View = System.Windows.Forms.View.Details;
            this.licenseGrid.SelectedIndexChanged += new System.EventHandler(this.licenseGrid_SelectedIndexChanged);
            // 
            // nameColumn
            // 
            this.nameColumn.Text = ResourceStrings.LookupString(2076754806);
            this.nameColumn.Width = 91;
            // 
            // providerColumn
            // 
            this.providerColumn.Text = ResourceStrings.LookupString(2076742107);
            this.providerColumn.Width = 57;
            // 
            // editionColumn
            // 
            this.editionColumn.Text = ResourceStrings.LookupString(2076754691);
            this.editionColumn.Width = 76;
            // 
            // expirationColumn
            // 
            this.expirationColumn.Text = ResourceStrings.LookupString(2076754716);
            this.expirationColumn.Width = 89;
            // 
            // supportExpirationColumn
            // 
            this.supportExpirationColumn.Text = ResourceStrings.LookupString(2076754730);
            this.supportExpirationColumn.Width = 116;
            // 
            // licensedCountColumn
            // 
            this.licensedCountColumn.Text = ResourceStrings.LookupString(2076754892);
            this.licensedCountColumn.Width = 97;
            // 
            // monitoredCountColumn
            // 
            this.monitoredCountColumn.Text = ResourceStrings.LookupString(2076754906);
            this.monitoredCountColumn.Width = 83;
            // 
            // LicensingUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = ResourceStrings.LookupString(2076754934);
            this.ShowLicense = true;
            this.Size = new System.Drawing.Size(829, 485);
            this.Resize += new System.EventHandler(this.LicensingUserControl_Resize);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.PictureBox logoPictureBox;
        private System.Windows.Forms.Button registerButton;
        private System.Windows.Forms.LinkLabel helpLinkLabel;
        private System.Windows.Forms.LinkLabel infoLinkLabel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label separatorLabel;
        private System.Windows.Forms.ListView licenseGrid;
        private System.Windows.Forms.ColumnHeader nameColumn;
        private System.Windows.Forms.ColumnHeader providerColumn;
        private System.Windows.Forms.ColumnHeader editionColumn;
        private System.Windows.Forms.ColumnHeader expirationColumn;
        private System.Windows.Forms.ColumnHeader supportExpirationColumn;
        private System.Windows.Forms.ColumnHeader licensedCountColumn;
        private System.Windows.Forms.ColumnHeader monitoredCountColumn;
    }
}
