/*
 * Modal dialog that collects a company name, a license count and one or more license codes. OK
 * closes the dialog with DialogResult.OK only after all three inputs pass validation, and Cancel
 * is wired as the form's CancelButton. Callers read CompanyName, LicensCount and Codes after it
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EllaVan.ChangeReporterSnapIn
{
    public class LicenseForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox textBox2;
        private TextBox textBox1;
        private Label label1;
        private Label label2;
        private Button OK_Button;
        private Button Cancel_Button;
        private Label label3;
        private Label label4;
        private PictureBox pictureBox1;
        private NumericUpDown numericUpDown1;

        public LicenseForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so its bounds replace the designer's Minimum and
            // Maximum.
            SetComponentsSettings();
        }

        /// <summary>
        /// Codes may be separated by any whitespace, comma or semicolon.
        /// </summary>
        private static readonly char[] LicenseEntryDelimiters = new char[] { ' ', '\r', '\n', '\t', ',', ';' };

        private void SetComponentsSettings()
        {
            // number of licenses
            this.numericUpDown1.Minimum = 1;
            numericUpDown1.Maximum = decimal.MaxValue;
        }

        /// <summary>
        /// Returned without surrounding whitespace.
        /// </summary>
        public string CompanyName { get { return textBox2.Text.Trim(); } }

        /// <summary>
        /// Cast from the control's decimal value; Minimum keeps it at 1 or more.
        /// </summary>
        public int LicensCount { get { return (int)numericUpDown1.Value; } }

        public List<string> Codes
        {
            get
            {
                var licCodes = new List<string>();

                // Empty text yields an empty list; otherwise empty fragments are dropped, so "A,
                // B;;C" gives A, B and C.
                if (!string.IsNullOrEmpty(textBox1.Text))
                    licCodes.AddRange(textBox1.Text.Split(LicenseEntryDelimiters, StringSplitOptions.RemoveEmptyEntries));

                return licCodes;
            }
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            if (IsValidInputParameters())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private bool IsValidNumericUpDown()
        {
            string n = numericUpDown1.Text;
            int o;
            // Checks the control's displayed text, so text that does not parse as an int fails
            // validation.
            return int.TryParse(n, out o);
        }

        private bool IsValidInputParameters()
        {
            // All three inputs are required; one message box covers any missing one, and the
            // dialog stays open.
            if ((string.IsNullOrEmpty(textBox2.Text))||(!IsValidNumericUpDown())||(string.IsNullOrEmpty(textBox1.Text)))
            {
                MessageBox.Show("All fields required", SecondaryResources.GetSecondaryText008(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseForm));
            this.textBox2 = new TextBox();
            this.textBox1 = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.OK_Button = new Button();
            this.Cancel_Button = new Button();
            this.label3 = new Label();
            this.label4 = new Label();
            this.pictureBox1 = new PictureBox();
            this.numericUpDown1 = new NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox2
            // 
            this.textBox2.Location = new Point(99, 75);
            this.textBox2.Name = ResourceStrings.LookupString(2076768133);
            this.textBox2.Size = new Size(293, 20);
            this.textBox2.TabIndex = 2;
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(99, 127);
            this.textBox1.Multiline = true;
            this.textBox1.Name = ResourceStrings.LookupString(2076768136);
            this.textBox1.Size = new Size(293, 109);
            this.textBox1.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(16, 78);
            this.label1.Name = ResourceStrings.LookupString(2076768158);
            this.label1.Size = new Size(83, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = ResourceStrings.LookupString(2076768173);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(16, 130);
            this.label2.Name = ResourceStrings.LookupString(2076768185);
            this.label2.Size = new Size(79, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = ResourceStrings.LookupString(2076768335);
            // 
            // OK_Button
            // 
            this.OK_Button.Location = new Point(236, 242);
            this.OK_Button.Name = ResourceStrings.LookupString(2076768346);
            this.OK_Button.Size = new Size(75, 23);
            this.OK_Button.TabIndex = 7;
            this.OK_Button.Text = ResourceStrings.LookupString(2076745815);
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new EventHandler(this.OK_Button_Click);
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.DialogResult = DialogResult.Cancel;
            this.Cancel_Button.Location = new Point(317, 242);
            this.Cancel_Button.Name = ResourceStrings.LookupString(2076768367);
            this.Cancel_Button.Size = new Size(75, 23);
            this.Cancel_Button.TabIndex = 8;
            this.Cancel_Button.Text = ResourceStrings.LookupString(2076740698);
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.Location = new Point(66, 11);
            this.label3.Name = ResourceStrings.LookupString(2076768380);
            this.label3.Size = new Size(326, 57);
            this.label3.TabIndex = 0;
            this.label3.Text = ResourceStrings.LookupString(2076768258);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(16, 104);
            this.label4.Name = ResourceStrings.LookupString(2076768579);
            this.label4.Size = new Size(77, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = ResourceStrings.LookupString(2076768593);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image)(resources.GetObject(ResourceStrings.LookupString(2076747705))));
            this.pictureBox1.Location = new Point(12, 12);
            this.pictureBox1.Name = ResourceStrings.LookupString(2076747857);
            this.pictureBox1.Size = new Size(48, 48);
            this.pictureBox1.TabIndex = 152;
            this.pictureBox1.TabStop = false;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new Point(272, 102);
            this.numericUpDown1.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            this.numericUpDown1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown1.Name = ResourceStrings.LookupString(2076768620);
            this.numericUpDown1.Size = new Size(120, 20);
            this.numericUpDown1.TabIndex = 4;
            this.numericUpDown1.TextAlign = HorizontalAlignment.Right;
            this.numericUpDown1.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // LicenseForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new Size(404, 277);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.Cancel_Button);
            this.Controls.Add(this.OK_Button);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.textBox2);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject(ResourceStrings.LookupString(2076740869))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ResourceStrings.LookupString(2076768518);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = ResourceStrings.LookupString(2076768528);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
