using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EllaVan.ComputerCollectionCRProviderType.Forms
{
    partial class PlatformEditor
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

        #region Windows Form Designer generated code

        private List<int> existedPlatformIDs = new List<int>();
        private List<string> existedPlatformNames = new List<string>();

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.PlatformID = new System.Windows.Forms.NumericUpDown();
            this.PlatformName = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.PlatformID)).BeginInit();
            this.SuspendLayout();
            // 
            // PlatformID
            // 
            this.PlatformID.Location = new System.Drawing.Point(95, 38);
            this.PlatformID.Maximum = new decimal(new int[] {
            65536,
            0,
            0,
            0});
            this.PlatformID.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.PlatformID.Name = "PlatformID";
            this.PlatformID.Size = new System.Drawing.Size(75, 20);
            this.PlatformID.TabIndex = 1;
            this.PlatformID.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // PlatformName
            // 
            this.PlatformName.Location = new System.Drawing.Point(95, 12);
            this.PlatformName.Name = "PlatformName";
            this.PlatformName.Size = new System.Drawing.Size(156, 20);
            this.PlatformName.TabIndex = 0;
            this.PlatformName.Text = "Platform Name";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(12, 15);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(77, 13);
            this.label21.TabIndex = 2;
            this.label21.Text = "Platform ID";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(12, 40);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(62, 13);
            this.label22.TabIndex = 3;
            this.label22.Text = "Platform ID";
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(95, 75);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 2;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += (object sender, EventArgs e) =>
                {
                    if (String.IsNullOrEmpty(PlatformName.Text))
                    {
                        MessageBox.Show("Name is mandatory field","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
                        return;
                    }
                    if (existedPlatformIDs.Contains((int)PlatformID.Value))
                    {
                        MessageBox.Show("The value is not unique", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    if (existedPlatformNames.Contains(PlatformName.Text))
                     {
                        MessageBox.Show("The value is not unique", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                     }
                    
                    
                    DialogResult = DialogResult.OK;
                    Close(); 
                };
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(176, 75);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 3;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // PlatformEditor
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(263, 110);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.label22);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.PlatformName);
            this.Controls.Add(this.PlatformID);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlatformEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Platform Editor";
           
            this.Load += new EventHandler(PlatformEditor_Load);
            ((System.ComponentModel.ISupportInitialize)(this.PlatformID)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private NumericUpDown PlatformID;
        private TextBox PlatformName;
        private Label label21;
        private Label label22;
        private Button okBtn;
        private Button cancelBtn;
    }
}
