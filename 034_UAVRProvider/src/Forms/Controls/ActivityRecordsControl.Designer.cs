namespace EllaVan.UAVRProvider.Forms.Controls
{
    partial class ActivityRecordsControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivityRecordsControl));
            this.headerSplitContainer = new System.Windows.Forms.SplitContainer();
            this.headerPictureBox = new System.Windows.Forms.PictureBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.titleLabel = new System.Windows.Forms.Label();
            this.shapeContainer = new Microsoft.VisualBasic.PowerPacks.ShapeContainer();
            this.separatorLine = new Microsoft.VisualBasic.PowerPacks.LineShape();
            this.quickReport = new QuickReportControl();
            this.reportViewer = new ReportViewerControl();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).BeginInit();
            this.headerSplitContainer.Panel1.SuspendLayout();
            this.headerSplitContainer.Panel2.SuspendLayout();
            this.headerSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.headerPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel.AutoScroll = true;
            this.panel.Controls.Add(this.headerSplitContainer);
            this.panel.Dock = System.Windows.Forms.DockStyle.None;
            this.panel.Margin = new System.Windows.Forms.Padding(0);
            this.panel.MinimumSize = new System.Drawing.Size(833, 569);
            this.panel.Size = new System.Drawing.Size(833, 569);
            this.panel.Controls.SetChildIndex(this.EllavanEMC, 0);
            this.panel.Controls.SetChildIndex(this.license, 0);
            this.panel.Controls.SetChildIndex(this.headerSplitContainer, 0);
            // 
            // license
            // 
            this.license.AutoSize = false;
            this.license.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.license.MinimumSize = new System.Drawing.Size(424, 21);
            // 
            // EllavanEMC
            // 
            this.EllavanEMC.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.DecodeString(-761834120))));
            this.EllavanEMC.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.EllavanEMC.MinimumSize = new System.Drawing.Size(800, 40);
            this.EllavanEMC.Size = new System.Drawing.Size(800, 40);
            this.EllavanEMC.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            // 
            // headerSplitContainer
            // 
            this.headerSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headerSplitContainer.CausesValidation = false;
            this.headerSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.headerSplitContainer.IsSplitterFixed = true;
            this.headerSplitContainer.Location = new System.Drawing.Point(32, 65);
            this.headerSplitContainer.MinimumSize = new System.Drawing.Size(794, 499);
            this.headerSplitContainer.Name = StringDecoder.DecodeString(-761833208);
            this.headerSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // headerSplitContainer.Panel1
            // 
            this.headerSplitContainer.Panel1.AutoScroll = true;
            this.headerSplitContainer.Panel1.Controls.Add(this.headerPictureBox);
            this.headerSplitContainer.Panel1.Controls.Add(this.descriptionLabel);
            this.headerSplitContainer.Panel1.Controls.Add(this.titleLabel);
            this.headerSplitContainer.Panel1.Controls.Add(this.shapeContainer);
            this.headerSplitContainer.Panel1MinSize = 0;
            // 
            // headerSplitContainer.Panel2
            // 
            this.headerSplitContainer.Panel2.AutoScroll = true;
            this.headerSplitContainer.Panel2.Controls.Add(this.quickReport);
            this.headerSplitContainer.Panel2.Controls.Add(this.reportViewer);
            this.headerSplitContainer.Panel2MinSize = 0;
            this.headerSplitContainer.Size = new System.Drawing.Size(794, 499);
            this.headerSplitContainer.SplitterDistance = 72;
            this.headerSplitContainer.SplitterWidth = 1;
            this.headerSplitContainer.TabIndex = 193;
            // 
            // headerPictureBox
            // 
            this.headerPictureBox.Image = ImageResources.at();
            this.headerPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.headerPictureBox.Location = new System.Drawing.Point(2, 8);
            this.headerPictureBox.Name = StringDecoder.DecodeString(-761832468);
            this.headerPictureBox.Size = new System.Drawing.Size(48, 48);
            this.headerPictureBox.TabIndex = 188;
            this.headerPictureBox.TabStop = false;
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Font = new System.Drawing.Font(StringDecoder.DecodeString(-761836598), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.descriptionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.descriptionLabel.Location = new System.Drawing.Point(65, 38);
            this.descriptionLabel.Name = StringDecoder.DecodeString(-761835147);
            this.descriptionLabel.Size = new System.Drawing.Size(204, 15);
            this.descriptionLabel.TabIndex = 190;
            this.descriptionLabel.Text = StringDecoder.DecodeString(-761834141);
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font(StringDecoder.DecodeString(-761836598), 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.titleLabel.ForeColor = System.Drawing.Color.Black;
            this.titleLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.titleLabel.Location = new System.Drawing.Point(65, 0);
            this.titleLabel.Name = StringDecoder.DecodeString(-761833561);
            this.titleLabel.Size = new System.Drawing.Size(161, 30);
            this.titleLabel.TabIndex = 189;
            this.titleLabel.Text = StringDecoder.DecodeString(-761834311);
            // 
            // shapeContainer
            // 
            this.shapeContainer.Location = new System.Drawing.Point(0, 0);
            this.shapeContainer.Margin = new System.Windows.Forms.Padding(0);
            this.shapeContainer.Name = StringDecoder.DecodeString(-761835011);
            this.shapeContainer.Shapes.AddRange(new Microsoft.VisualBasic.PowerPacks.Shape[] {
            this.separatorLine});
            this.shapeContainer.Size = new System.Drawing.Size(794, 72);
            this.shapeContainer.TabIndex = 191;
            this.shapeContainer.TabStop = false;
            // 
            // separatorLine
            // 
            this.separatorLine.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.separatorLine.BorderStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.separatorLine.Enabled = false;
            this.separatorLine.Name = StringDecoder.DecodeString(-761833687);
            this.separatorLine.X1 = 2;
            this.separatorLine.X2 = 786;
            this.separatorLine.Y1 = 67;
            this.separatorLine.Y2 = 67;
            // 
            // quickReport
            // 
            this.quickReport.AutoScroll = true;
            this.quickReport.BackColor = System.Drawing.Color.White;
            this.quickReport.Location = new System.Drawing.Point(-1, 5);
            this.quickReport.Margin = new System.Windows.Forms.Padding(0);
            this.quickReport.MinimumSize = new System.Drawing.Size(788, 413);
            this.quickReport.Name = StringDecoder.DecodeString(-761834336);
            this.quickReport.Size = new System.Drawing.Size(788, 413);
            this.quickReport.TabIndex = 0;
            // 
            // reportViewer
            // 
            this.reportViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.reportViewer.AutoScroll = true;
            this.reportViewer.Font = new System.Drawing.Font(StringDecoder.DecodeString(-761833166), 8.25F);
            this.reportViewer.Location = new System.Drawing.Point(-1, 5);
            this.reportViewer.Margin = new System.Windows.Forms.Padding(0);
            this.reportViewer.MinimumSize = new System.Drawing.Size(764, 416);
            this.reportViewer.Name = StringDecoder.DecodeString(-761834298);
            this.reportViewer.Size = new System.Drawing.Size(764, 416);
            this.reportViewer.TabIndex = 1;
            // 
            // ActivityRecordsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(800, 600);
            this.BackColor = System.Drawing.Color.White;
            this.DoubleBuffered = true;
            this.Name = StringDecoder.DecodeString(-761834259);
            this.Size = new System.Drawing.Size(838, 600);
            this.panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).EndInit();
            this.headerSplitContainer.Panel1.ResumeLayout(false);
            this.headerSplitContainer.Panel1.PerformLayout();
            this.headerSplitContainer.Panel2.ResumeLayout(false);
            this.headerSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.headerPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        private QuickReportControl quickReport;
        private ReportViewerControl reportViewer;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.PictureBox headerPictureBox;
        private Microsoft.VisualBasic.PowerPacks.LineShape separatorLine;
        private Microsoft.VisualBasic.PowerPacks.ShapeContainer shapeContainer;
        private System.Windows.Forms.SplitContainer headerSplitContainer;
    }
}
