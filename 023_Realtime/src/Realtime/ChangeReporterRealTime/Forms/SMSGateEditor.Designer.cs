namespace EllaVan.ChangeReporterRealTime.Forms
{
    using System.Windows.Forms;
    using System.Drawing;
    using EllaVan.ChangeReporterRealTime.Forms;

    partial class SMSGateEditor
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {              
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SMSGateEditor));

            this.bOK = new Button();
            this.bCancel = new Button();
            this.lPhoneNumber = new Label();
            this.lProvider = new Label();
            this.cbProviders = new ComboBox();
            this.phoneTextBox = new EllaVanLib.EmailEditBox();
            this.bVerify = new Button();
            this.SuspendLayout();

            // bOK.
            this.bOK.DialogResult = DialogResult.OK;
            this.bOK.Location = new Point( 198, 86 );
            this.bOK.Name = "bOK";
            this.bOK.Size = new Size( 75, 23 );
            this.bOK.TabIndex = 4;
            this.bOK.Text = "OK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.BOK_Click);

            // bCancel
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.bCancel.Location = new Point( 279, 86 );
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new Size( 75, 23 );
            this.bCancel.TabIndex = 5;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = true;

            // lPhoneNumber
            this.lPhoneNumber.AutoSize = true;
            this.lPhoneNumber.Location = new Point(7, 19);
            this.lPhoneNumber.Name = "lPhoneNumber";
            this.lPhoneNumber.Size = new Size(79, 13);
            this.lPhoneNumber.TabIndex = 0;
            this.lPhoneNumber.Text = "Phone Number";

            // lProvider
            this.lProvider.AutoSize = true;
            this.lProvider.Location = new Point(7, 49);
            this.lProvider.Name = "lProvider";
            this.lProvider.Size = new Size(40, 13);
            this.lProvider.TabIndex = 2;
            this.lProvider.Text = "Provider";
            
            // cbProviders
            this.cbProviders.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbProviders.FormattingEnabled = true;
            this.cbProviders.Location = new Point(94, 46);
            this.cbProviders.Name = "cbProviders";
            this.cbProviders.Size = new Size(260, 21);
            this.cbProviders.TabIndex = 3;
           
            // phoneTextBox
            this.phoneTextBox.AutoSave = false;
            this.phoneTextBox.DefaultEmail = "";
            this.phoneTextBox.EditMode = false;
            this.phoneTextBox.FormattingEnabled = true;
            this.phoneTextBox.Items.AddRange(new object[] { "(XXX)", "XXX", "XXXXXXX"});
            this.phoneTextBox.Location = new Point(94, 15);
            this.phoneTextBox.MaxLength = 30;
            this.phoneTextBox.Name = "phoneTextBox";
            this.phoneTextBox.OnlyNumbers = true;
            this.phoneTextBox.RegKeyName = "PhoneNumber";
            this.phoneTextBox.RightToLeft = RightToLeft.No;
            this.phoneTextBox.Size = new Size(179, 21);
            this.phoneTextBox.TabIndex = 1;
           
            // verifyButton.
            this.bVerify.Location = new Point(279, 13);
            this.bVerify.Name = "bVerify";
            this.bVerify.Size = new Size(75, 23);
            this.bVerify.TabIndex = 2;
            this.bVerify.Text = "Verify";
            this.bVerify.UseVisualStyleBackColor = true;            
            this.bVerify.Click += new System.EventHandler(this.BVerify_Click);

            // SMSGateEditor
            this.AcceptButton = this.bOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new Size(366, 121);
            this.Controls.Add(this.bVerify);
            this.Controls.Add(this.cbProviders);
            this.Controls.Add(this.phoneTextBox);
            this.Controls.Add(this.lProvider);
            this.Controls.Add(this.lPhoneNumber);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SMSGateEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add/Edit Mobile Gateway";

            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SMSGateEditor_FormClosing);

            this.ResumeLayout(false);
            this.PerformLayout();
        }               

        private Button bOK;
        private Button bCancel;
        private Label lPhoneNumber;
        private Label lProvider;
        private EllaVanLib.EmailEditBox phoneTextBox;
        private ComboBox cbProviders;
        private Button bVerify;
    }    
}                 
