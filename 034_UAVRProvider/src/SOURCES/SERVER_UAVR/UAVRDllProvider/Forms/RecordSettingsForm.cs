/*
 * Dialog that edits the video, session and retention settings of a ServerConfiguration. The
 * constructor builds the controls, then LoadConfiguration converts the stored values into display
 * units and trackbar positions. The OK click runs SaveConfiguration, which converts them back into
 * mCfg, while Cancel writes nothing. The frame rate trackbar indexes the Frames table, and its
 * label is refreshed whenever the position changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EllaVan.UAVRProvider.Forms
{
    public class RecordSettingsForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label label2;
        private Label label3;
        private NumericUpDown freeMemoryTextBox;
        private NumericUpDown idleTextBox;
        private Label label4;
        private NumericUpDown maximumSessionTextBox;
        private NumericUpDown daysEdit;
        private CheckBox enableRetentionEdit;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private TrackBar compressionTrackBar;
        private CheckBox grayscaleCheckbox;
        private TrackBar framerateTrackBar;
        private Label label9;
        private Label label10;
        private Button cancelButton;
        private Button okButton;
        private Label framerateEdit;
        private Label separator1;
        private Label separator2;
        private Label separator3;
        private Label separator4;
        private Label label11;
        private LinkLabel videoRetentionOptionLink;
        private Label label12;
        private Label label13;
        private Label label14;
        private Label label15;
        private Configuration.ServerConfiguration mCfg;

        public RecordSettingsForm(Configuration.ServerConfiguration cfg)
        {
            InitializeComponent();

            this.mCfg = cfg;
            this.LoadConfiguration();
        }

        // The session settings are kept in milliseconds and bytes; the form shows hours, minutes and megabytes.
        private const uint HourMs = 3600000, MinuteMs = 60000;
        private const long MegaByte = 1048576;

        /// <summary>
        /// Frame rates selectable on the trackbar, whose Maximum of 5 matches the six entries;
        /// position 1 means 1 fps.
        /// </summary>
        private static readonly double[] Frames = new double[]{0.5, 1, 2, 5, 10, 15};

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordSettingsForm));
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.freeMemoryTextBox = new NumericUpDown();
            this.idleTextBox = new NumericUpDown();
            this.label4 = new Label();
            this.maximumSessionTextBox = new NumericUpDown();
            this.daysEdit = new NumericUpDown();
            this.enableRetentionEdit = new CheckBox();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.compressionTrackBar = new TrackBar();
            this.grayscaleCheckbox = new CheckBox();
            this.framerateTrackBar = new TrackBar();
            this.label9 = new Label();
            this.label10 = new Label();
            this.cancelButton = new Button();
            this.okButton = new Button();
            this.framerateEdit = new Label();
            this.separator1 = new Label();
            this.separator2 = new Label();
            this.separator3 = new Label();
            this.separator4 = new Label();
            this.label11 = new Label();
            this.videoRetentionOptionLink = new LinkLabel();
            this.label12 = new Label();
            this.label13 = new Label();
            this.label14 = new Label();
            this.label15 = new Label();
            ((ISupportInitialize)this.freeMemoryTextBox).BeginInit();
            ((ISupportInitialize)this.idleTextBox).BeginInit();
            ((ISupportInitialize)this.maximumSessionTextBox).BeginInit();
            ((ISupportInitialize)this.daysEdit).BeginInit();
            ((ISupportInitialize)this.compressionTrackBar).BeginInit();
            ((ISupportInitialize)this.framerateTrackBar).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(this.label1, global::StringDecoder.DecodeString(-761828438));
            this.label1.Name = global::StringDecoder.DecodeString(-761828438);

            resources.ApplyResources(this.label2, global::StringDecoder.DecodeString(-761837593));
            this.label2.Name = global::StringDecoder.DecodeString(-761837593);

            resources.ApplyResources(this.label3, global::StringDecoder.DecodeString(-761836765));
            this.label3.Name = global::StringDecoder.DecodeString(-761836765);

            resources.ApplyResources(this.freeMemoryTextBox, global::StringDecoder.DecodeString(-761828397));
            this.freeMemoryTextBox.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.freeMemoryTextBox.Name = global::StringDecoder.DecodeString(-761828397);
            this.freeMemoryTextBox.Value = new decimal(new int[] { 500, 0, 0, 0 });

            resources.ApplyResources(this.idleTextBox, global::StringDecoder.DecodeString(-761828361));
            this.idleTextBox.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.idleTextBox.Name = global::StringDecoder.DecodeString(-761828361);

            resources.ApplyResources(this.label4, global::StringDecoder.DecodeString(-761839246));
            this.label4.Name = global::StringDecoder.DecodeString(-761839246);

            resources.ApplyResources(this.maximumSessionTextBox, global::StringDecoder.DecodeString(-761828583));
            this.maximumSessionTextBox.Maximum = new decimal(new int[] { 240, 0, 0, 0 });
            this.maximumSessionTextBox.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.maximumSessionTextBox.Name = global::StringDecoder.DecodeString(-761828583);
            this.maximumSessionTextBox.Value = new decimal(new int[] { 5, 0, 0, 0 });

            resources.ApplyResources(this.daysEdit, global::StringDecoder.DecodeString(-761828550));
            this.daysEdit.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.daysEdit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.daysEdit.Name = global::StringDecoder.DecodeString(-761828550);
            this.daysEdit.Value = new decimal(new int[] { 7, 0, 0, 0 });

            resources.ApplyResources(this.enableRetentionEdit, global::StringDecoder.DecodeString(-761828513));
            this.enableRetentionEdit.Name = global::StringDecoder.DecodeString(-761828513);
            this.enableRetentionEdit.UseVisualStyleBackColor = true;
            this.enableRetentionEdit.CheckedChanged += new EventHandler(this.enableRetentionEdit_CheckedChanged);

            resources.ApplyResources(this.label5, global::StringDecoder.DecodeString(-761835219));
            this.label5.Name = global::StringDecoder.DecodeString(-761835219);

            resources.ApplyResources(this.label6, global::StringDecoder.DecodeString(-761835147));
            this.label6.Name = global::StringDecoder.DecodeString(-761835147);

            resources.ApplyResources(this.label7, global::StringDecoder.DecodeString(-761834847));
            this.label7.Name = global::StringDecoder.DecodeString(-761834847);

            resources.ApplyResources(this.label8, global::StringDecoder.DecodeString(-761834824));
            this.label8.Name = global::StringDecoder.DecodeString(-761834824);

            this.compressionTrackBar.LargeChange = 1;
            resources.ApplyResources(this.compressionTrackBar, global::StringDecoder.DecodeString(-761828537));
            this.compressionTrackBar.Maximum = 3;
            this.compressionTrackBar.Name = global::StringDecoder.DecodeString(-761828537);

            resources.ApplyResources(this.grayscaleCheckbox, global::StringDecoder.DecodeString(-761828495));
            this.grayscaleCheckbox.Name = global::StringDecoder.DecodeString(-761828495);
            this.grayscaleCheckbox.UseVisualStyleBackColor = true;

            this.framerateTrackBar.LargeChange = 1;
            resources.ApplyResources(this.framerateTrackBar, global::StringDecoder.DecodeString(-761828711));
            this.framerateTrackBar.Maximum = 5;
            this.framerateTrackBar.Name = global::StringDecoder.DecodeString(-761828711);
            this.framerateTrackBar.ValueChanged += new EventHandler(this.frameRateTabControl_ValueChanged);

            resources.ApplyResources(this.label9, global::StringDecoder.DecodeString(-761834863));
            this.label9.Name = global::StringDecoder.DecodeString(-761834863);

            resources.ApplyResources(this.label10, global::StringDecoder.DecodeString(-761833561));
            this.label10.Name = global::StringDecoder.DecodeString(-761833561);

            resources.ApplyResources(this.cancelButton, global::StringDecoder.DecodeString(-761836795));
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Name = global::StringDecoder.DecodeString(-761836795);
            this.cancelButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.okButton, global::StringDecoder.DecodeString(-761836752));
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Name = global::StringDecoder.DecodeString(-761836752);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.OkButton_Click);

            resources.ApplyResources(this.framerateEdit, global::StringDecoder.DecodeString(-761828729));
            this.framerateEdit.Name = global::StringDecoder.DecodeString(-761828729);

            resources.ApplyResources(this.separator1, global::StringDecoder.DecodeString(-761837800));
            this.separator1.BorderStyle = BorderStyle.Fixed3D;
            this.separator1.CausesValidation = false;
            this.separator1.Name = global::StringDecoder.DecodeString(-761837800);

            resources.ApplyResources(this.separator2, global::StringDecoder.DecodeString(-761833511));
            this.separator2.BorderStyle = BorderStyle.Fixed3D;
            this.separator2.CausesValidation = false;
            this.separator2.Name = global::StringDecoder.DecodeString(-761833511);

            resources.ApplyResources(this.separator3, global::StringDecoder.DecodeString(-761833525));
            this.separator3.BorderStyle = BorderStyle.Fixed3D;
            this.separator3.CausesValidation = false;
            this.separator3.Name = global::StringDecoder.DecodeString(-761833525);

            resources.ApplyResources(this.separator4, global::StringDecoder.DecodeString(-761835115));
            this.separator4.BorderStyle = BorderStyle.Fixed3D;
            this.separator4.CausesValidation = false;
            this.separator4.Name = global::StringDecoder.DecodeString(-761835115);

            resources.ApplyResources(this.label11, global::StringDecoder.DecodeString(-761828685));
            this.label11.Name = global::StringDecoder.DecodeString(-761828685);

            resources.ApplyResources(this.videoRetentionOptionLink, global::StringDecoder.DecodeString(-761828699));
            this.videoRetentionOptionLink.Name = global::StringDecoder.DecodeString(-761828699);
            this.videoRetentionOptionLink.TabStop = true;
            this.videoRetentionOptionLink.UseCompatibleTextRendering = true;
            this.videoRetentionOptionLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.videoRetentionOptionLink_LinkClicked);

            resources.ApplyResources(this.label12, global::StringDecoder.DecodeString(-761828654));
            this.label12.Name = global::StringDecoder.DecodeString(-761828654);

            resources.ApplyResources(this.label13, global::StringDecoder.DecodeString(-761828668));
            this.label13.Name = global::StringDecoder.DecodeString(-761828668);

            resources.ApplyResources(this.label14, global::StringDecoder.DecodeString(-761828618));
            this.label14.Name = global::StringDecoder.DecodeString(-761828618);

            resources.ApplyResources(this.label15, global::StringDecoder.DecodeString(-761828632));
            this.label15.Name = global::StringDecoder.DecodeString(-761828632);

            resources.ApplyResources(this, global::StringDecoder.DecodeString(-761836677));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.videoRetentionOptionLink);
            this.Controls.Add(this.separator4);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.separator3);
            this.Controls.Add(this.separator2);
            this.Controls.Add(this.separator1);
            this.Controls.Add(this.framerateEdit);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.grayscaleCheckbox);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.framerateTrackBar);
            this.Controls.Add(this.compressionTrackBar);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.enableRetentionEdit);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.daysEdit);
            this.Controls.Add(this.freeMemoryTextBox);
            this.Controls.Add(this.idleTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.maximumSessionTextBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = global::StringDecoder.DecodeString(-761828838);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((ISupportInitialize)this.freeMemoryTextBox).EndInit();
            ((ISupportInitialize)this.idleTextBox).EndInit();
            ((ISupportInitialize)this.maximumSessionTextBox).EndInit();
            ((ISupportInitialize)this.daysEdit).EndInit();
            ((ISupportInitialize)this.compressionTrackBar).EndInit();
            ((ISupportInitialize)this.framerateTrackBar).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void LoadConfiguration()
        {
			this.grayscaleCheckbox.Checked = this.mCfg.videoCfg.grayscale;
			// The stored bitLoss becomes the trackbar position directly, so it must lie within 0
			// to 3.
			this.compressionTrackBar.Value = this.mCfg.videoCfg.bitLoss;

			// Falls back to position 1 (1 fps) when the stored fps is not one of the table values,
			// e.g. 3 makes FindIndex return -1.
			int indx = 1;
	        try
	        {
		        indx = Array.FindIndex(Frames, f => (f == this.mCfg.videoCfg.fps));
	        }
	        catch (Exception)
	        {
	        }

	        if (indx < 0)
		        indx = 1;

	        this.framerateTrackBar.Value = indx;
	        
			// Integer division truncates: 5,400,000 ms shows as 1 hour and 90,000 ms idle as 1
			// minute. Each result must lie within its control's Minimum..Maximum or NumericUpDown
			// rejects it; the session length needs 1 to 240 hours.
			this.maximumSessionTextBox.Value = Convert.ToInt32(this.mCfg.sessionCfg.maxSessionLength / HourMs);
			this.idleTextBox.Value = Convert.ToInt32(this.mCfg.sessionCfg.idleTimeout / MinuteMs);
			this.freeMemoryTextBox.Value = Convert.ToInt32(this.mCfg.sessionCfg.minFreeSpace / MegaByte);

            this.enableRetentionEdit.Checked = this.mCfg.videoRetentionEnabled;
            // A stored period outside 1..100000 days shows the default of 7 instead of failing.
            this.daysEdit.Value = this.mCfg.videoRetentionPeriodDays < daysEdit.Minimum || this.mCfg.videoRetentionPeriodDays > daysEdit.Maximum ? 7 : this.mCfg.videoRetentionPeriodDays;
            this.daysEdit.Enabled = enableRetentionEdit.Checked;
        }

        private void SaveConfiguration()
        {
            this.mCfg.videoCfg.grayscale = this.grayscaleCheckbox.Checked;
            this.mCfg.videoCfg.bitLoss = this.compressionTrackBar.Value;
            // Reads back the rate at the trackbar position, e.g. position 3 stores 5 fps.
            this.mCfg.videoCfg.fps = Frames[this.framerateTrackBar.Value];
            var sesCfg = this.mCfg.sessionCfg;
            // Back to storage units: 5 hours gives 18,000,000 ms and 500 MB gives 524,288,000
            // bytes.
            sesCfg.maxSessionLength = Convert.ToUInt32(this.maximumSessionTextBox.Value) * HourMs;
		    sesCfg.idleTimeout = Convert.ToUInt32(this.idleTextBox.Value) * MinuteMs;
		    sesCfg.minFreeSpace = Convert.ToInt64(this.freeMemoryTextBox.Value) * MegaByte;

            this.mCfg.videoRetentionEnabled = enableRetentionEdit.Checked;
            this.mCfg.videoRetentionPeriodDays = (int)daysEdit.Value == 0 ? 7 : (int)daysEdit.Value;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            this.SaveConfiguration();
        }

        private void frameRateTabControl_ValueChanged(object sender, EventArgs e)
        {
            // Shows the rate for the current position through the localized format string, e.g.
            // position 0 passes 0.5.
            this.framerateEdit.Text = String.Format(global::LocalizedStrings.LocalizedString19(), Frames[this.framerateTrackBar.Value]);
        }

        private void enableRetentionEdit_CheckedChanged(object sender, EventArgs e)
        {
            daysEdit.Enabled = enableRetentionEdit.Checked;
        }

        private void videoRetentionOptionLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hands the localized string to Process.Start, which opens it through the shell.
            System.Diagnostics.Process.Start(global::LocalizedStrings.LocalizedString31());
        }
    }
}
