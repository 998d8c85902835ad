using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces.Forms
{
    /// <summary>
    /// Represents a form with a progress.
    /// </summary>
    public class Progress : Form
    {
        /// <summary>
        /// Occurs when the cancel button is clicked.
        /// </summary>
        public event CancelEventHandler Cancel = null;

        /// <summary>
        /// Clicking Cancel only raises the Cancel event with Cancel set to true. The form never
        /// closes or hides itself, so a handler has to do that.
        /// </summary>
        public Progress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the progress bar style.
        /// </summary>
        public ProgressBarStyle Style
        {
            get
            {
                return this.ProgressBar.Style;
            }
            set
            {
                // In Marquee style the bar animates continuously and ignores Value, Minimum and
                // Maximum.
                this.ProgressBar.Style = value;
            }
        }

        /// <summary>
        /// Gets or sets the current value of the progress bar.
        /// </summary>
        public int ProgressBarValue
        {
            get
            {
                return this.ProgressBar.Value;
            }
            set
            {
                // WinForms throws ArgumentOutOfRangeException when the value is outside
                // Minimum..Maximum, so set the range before the value.
                this.ProgressBar.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the lower bound of the range this <see cref="T:System.Windows.Forms.ProgressBar"/> is working with.
        /// </summary>
        public int Minimum
        {
            get
            {
                return this.ProgressBar.Minimum;
            }
            set
            {
                // A negative value throws. A value above Maximum raises Maximum to match.
                this.ProgressBar.Minimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the upper bound of the range this progress bar is working with.
        /// </summary>
        public int Maximum
        {
            get
            {
                return this.ProgressBar.Maximum;
            }
            set
            {
                // A negative value throws. A value below Minimum lowers Minimum to match.
                this.ProgressBar.Maximum = value;
            }
        }

        private IContainer components;
        private ProgressBar ProgressBar;
        private Button btnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Progress));
            this.ProgressBar = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ProgressBar
            // 
            this.ProgressBar.Location = new System.Drawing.Point(16, 77);
            this.ProgressBar.Name = "ProgressBar";
            this.ProgressBar.Size = new System.Drawing.Size(300, 23);
            this.ProgressBar.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(127, 106);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(delegate(object sender, EventArgs args)
            {
                if (Cancel != null)
                    Cancel(this, new CancelEventArgs(true));
            } );
            // 
            // Progress
            // 
            this.ClientSize = new System.Drawing.Size(331, 134);
            this.Controls.Add(ProgressBar);
            this.Controls.Add(btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Progress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
