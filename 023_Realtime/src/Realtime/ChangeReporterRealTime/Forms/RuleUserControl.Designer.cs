namespace EllaVan.ChangeReporterRealTime.Forms
{
    partial class RuleUserControl<FilterType, AlertTemplateType>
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

        private void InitializeComponent()
        {
            this.ruleImage = new System.Windows.Forms.PictureBox();
            this.enabledCB = new System.Windows.Forms.CheckBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.labelSeparator1 = new System.Windows.Forms.Label();
            this.buttonExpandDescription = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ruleImage)).BeginInit();
            this.SuspendLayout();
            // 
            // ruleImage
            // 
            this.ruleImage.Location = new System.Drawing.Point(18, 59);
            this.ruleImage.Name = "ruleImage";
            this.ruleImage.Size = new System.Drawing.Size(48, 48);
            this.ruleImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ruleImage.TabIndex = 118;
            this.ruleImage.TabStop = false;
            // 
            // enabledCB
            // 
            this.enabledCB.AutoSize = true;
            this.enabledCB.Font = new System.Drawing.Font("Arial", 9F);
            this.enabledCB.ForeColor = System.Drawing.Color.Black;
            this.enabledCB.Location = new System.Drawing.Point(76, 165);
            this.enabledCB.Name = "enabledCB";
            this.enabledCB.Size = new System.Drawing.Size(109, 19);
            this.enabledCB.TabIndex = 2;
            this.enabledCB.Text = "Monitoring Rule";
            this.enabledCB.UseVisualStyleBackColor = true;
            this.enabledCB.CheckedChanged += new System.EventHandler(
                delegate(object sender, System.EventArgs e)
                                                 {
                                                     this.EnableCB_CheckedChanged(this.enabledCB.Checked);
                                                     if (this.ruleFormView.ActionsPaneItems.Count != 0)
                                                     {
                                                         this.ruleFormView.ActionsPaneItems.RemoveAt(0);
                                                         this.AddConfigurationActions();
                                                     }
                                                 });
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.AutoEllipsis = true;
            this.descriptionLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.descriptionLabel.ForeColor = System.Drawing.Color.Black;
            this.descriptionLabel.Location = new System.Drawing.Point(132, 103);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(644, 44);
            this.descriptionLabel.TabIndex = 1;
            this.descriptionLabel.Text = "description";
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.nameLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.nameLabel.Location = new System.Drawing.Point(72, 73);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(79, 21);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "Test Name";
            // 
            // labelSeparator1
            // 
            this.labelSeparator1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSeparator1.Location = new System.Drawing.Point(144, 84);
            this.labelSeparator1.Name = "labelSeparator1";
            this.labelSeparator1.Size = new System.Drawing.Size(669, 2);
            this.labelSeparator1.TabIndex = 114;
            this.labelSeparator1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonExpandDescription
            // 
            this.buttonExpandDescription.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonExpandDescription.Location = new System.Drawing.Point(76, 103);
            this.buttonExpandDescription.Name = "buttonExpandDescription";
            this.buttonExpandDescription.Size = new System.Drawing.Size(29, 27);
            this.buttonExpandDescription.TabIndex = 120;
            this.buttonExpandDescription.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonExpandDescription.UseVisualStyleBackColor = true;
            this.buttonExpandDescription.Click += new System.EventHandler(this.ExpandButton_Click);
            // 
            // RuleUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.buttonExpandDescription);
            this.Controls.Add(this.ruleImage);
            this.Controls.Add(this.enabledCB);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.labelSeparator1);
            this.Name = "RuleUserControl";
            this.Size = new System.Drawing.Size(838, 632);
            this.Controls.SetChildIndex(this.labelSeparator1, 0);
            this.Controls.SetChildIndex(this.nameLabel, 0);
            this.Controls.SetChildIndex(this.descriptionLabel, 0);
            this.Controls.SetChildIndex(this.enabledCB, 0);
            this.Controls.SetChildIndex(this.ruleImage, 0);
            this.Controls.SetChildIndex(this.buttonExpandDescription, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ruleImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.PictureBox ruleImage;
        private System.Windows.Forms.CheckBox enabledCB;
        private System.Windows.Forms.Label descriptionLabel;        
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label labelSeparator1;
        private System.Windows.Forms.Button buttonExpandDescription;

        private void InitializeEditFiltersUserControl()
        {
            this.editfiltersUserControl = new EditFiltersUserControl<FilterType, AlertTemplateType>();
            this.editfiltersUserControl.Location = new System.Drawing.Point(74, 190);
            this.editfiltersUserControl.Name = "editfiltersUserControl";
            this.editfiltersUserControl.Size = new System.Drawing.Size(510, 370);
            this.editfiltersUserControl.TabIndex = 3;
            this.editfiltersUserControl.TemplateChangedEvent += new EditFiltersUserControl<FilterType, AlertTemplateType>.TemplateChanged(this.editfiltersUserControl_TemplateChanged);
            this.Controls.Add(editfiltersUserControl);
            this.Controls.SetChildIndex(editfiltersUserControl, 0);
        } 
    };

}
