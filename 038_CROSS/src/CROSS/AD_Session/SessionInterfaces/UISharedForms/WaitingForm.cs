/*
 * Small dialog shown during long work, with an animated ProgressIndicator, a fixed heading, a
 * read-only step text set through DescriptionText, and a Cancel button hidden until ShowCancel is
 * set. CancelClicked forwards to the button's Click, and ClosingForm forwards to the form's
 * FormClosing. The form has no control box, and KeyPreview lets it catch Alt+F4 so the user cannot
 * close it that way.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces
{
    /// <summary>
    /// Displays progress indicator with two text strings and cancel button
    /// </summary>
    public class WaitingForm : Form
    {
        private IContainer components;
        private Label lblDescription;
        private ProgressIndicator progressIndicator1;
        private Button buttonCancel;
        private TextBox textBoxStepDescription;
        /// <summary>
        /// Set by KeyDown on Alt+F4 and cleared by the next FormClosing, which links the two
        /// handlers.
        /// </summary>
        private bool _getkeysdown = false;

        public WaitingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Represents a .NET framework WinForms Dispose(Boolean) method
        /// </summary>
        /// <param name="disposing">TRUE to release both managed and unmanaged resources; FALSE to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates and lays out the controls of the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(WaitingForm));
            lblDescription = new Label();
            this.buttonCancel = new Button();
            this.progressIndicator1 = new ProgressIndicator();
            this.textBoxStepDescription = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            lblDescription.AutoSize = true;
            lblDescription.Font = new Font("Tahoma", 12, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(204)));
            lblDescription.Location = new Point(84, 9);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = new Size(96, 21);
            lblDescription.TabIndex = 3;
            lblDescription.Text = "Processing...";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new Point(219, 72);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Visible = false;
            // 
            // progressIndicator1
            // 
            this.progressIndicator1.AnimationSpeed = 50;
            this.progressIndicator1.AutoStart = true;
            this.progressIndicator1.BackColor = System.Drawing.SystemColors.Control;
            this.progressIndicator1.CircleColor = Color.FromArgb(0, 51, 153);
            this.progressIndicator1.Location = new Point(3, 12);
            this.progressIndicator1.Name = "progressIndicator1";
            this.progressIndicator1.Size = new Size(76, 76);
            this.progressIndicator1.TabIndex = 2;
            this.progressIndicator1.Text = "progressIndicator1";
            // 
            // textBoxStepDescription
            // 
            this.textBoxStepDescription.Location = new System.Drawing.Point(88, 33);
            this.textBoxStepDescription.Multiline = true;
            this.textBoxStepDescription.Name = "textBoxStepDescription";
            this.textBoxStepDescription.ReadOnly = true;
            this.textBoxStepDescription.ScrollBars = ScrollBars.Vertical;
            this.textBoxStepDescription.Size = new Size(206, 33);
            this.textBoxStepDescription.TabIndex = 4;
            // 
            // WaitingForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(299, 102);
            this.ControlBox = false;
            this.Controls.Add(this.textBoxStepDescription);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.progressIndicator1);
            this.Controls.Add(lblDescription);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(componentResourceManager.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitingForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Processing...";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WaitingForm_FormClosingByKeys);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WaitingForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private void WaitingForm_FormClosingByKeys(object sender, FormClosingEventArgs e)
        {
            // A close that Alt+F4 did not start passes through untouched.
            if (!_getkeysdown)
                return;
            // Only a UserClosing close is cancelled, so closes for other reasons, such as
            // shutdown, still proceed.
            if (e.CloseReason == CloseReason.UserClosing)
                e.Cancel = true;
            // Cleared on every flagged close, so only the close right after the key press is
            // judged.
            _getkeysdown = false;
        }

        private void WaitingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            progressIndicator1.Stop();
        }

        /// <summary>
        /// Gets or sets a text description under the Waiting Form progress indicator.
        /// </summary>
        public string DescriptionText
        {
            get { return this.textBoxStepDescription.Text; }
            set { this.textBoxStepDescription.Text = value; }
        }

        /// <summary>
        /// Represents a method that an WaitingForm will cancel dialog operation in some place.
        /// </summary>
        public event EventHandler CancelClicked
        {
            add { this.buttonCancel.Click += value; }
            remove { this.buttonCancel.Click -= value; }
        }

        /// <summary>
        /// Represents a method that will handle closing form logic.
        /// </summary>
        public event FormClosingEventHandler ClosingForm
        {
            add { this.FormClosing += value; }
            remove { this.FormClosing -= value; }
        }

        /// <summary>
        /// Indicates whether the cancel is enabled or disabled.
        /// </summary>
        public bool ShowCancel
        {
            get { return this.buttonCancel.Visible; }
            // Showing or hiding the button also moves focus to it.
            set { this.buttonCancel.Visible = value; this.buttonCancel.Focus(); }
        }

        private void WaitingForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see this key before any child control does.
            if (!(e.Alt == true && e.KeyCode == Keys.F4))
                return;
            _getkeysdown = true;
        }
    }
}
