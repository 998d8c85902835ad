partial class ScheduledTaskAccountDialog
{
  /// <summary>Required designer variable.</summary>
  private System.ComponentModel.IContainer components = null;

  /// <summary>Clean up any resources being used.</summary>
  /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
  protected override void Dispose(bool disposing)
  {
    if (disposing && (components != null))
      components.Dispose();
    base.Dispose(disposing);
  }
  #region Windows Form Designer generated code

  /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
  private void InitializeComponent()
  {
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduledTaskAccountDialog));
    this.confirmPasswordBox = new System.Windows.Forms.TextBox();
    this.PasswordBox = new System.Windows.Forms.TextBox();
    this.AccountBox = new System.Windows.Forms.TextBox();
    this.confirmPasswordLabel = new System.Windows.Forms.Label();
    this.passwordLabel = new System.Windows.Forms.Label();
    this.accountLabel = new System.Windows.Forms.Label();
    this.okButton = new System.Windows.Forms.Button();
    this.cancelButton = new System.Windows.Forms.Button();
    this.promptLabel = new System.Windows.Forms.Label();
    this.accountFormatLabel = new System.Windows.Forms.Label();
    this.SuspendLayout();
    // 
    // confirmPasswordBox
    // 
    this.confirmPasswordBox.Location = new System.Drawing.Point(111, 115);
    this.confirmPasswordBox.Name = "mConfirmPassword";
    this.confirmPasswordBox.PasswordChar = '*';
    this.confirmPasswordBox.Size = new System.Drawing.Size(207, 20);
    this.confirmPasswordBox.TabIndex = 8;
    this.confirmPasswordBox.UseSystemPasswordChar = true;
    this.confirmPasswordBox.TextChanged += new System.EventHandler(InputChanged);
    // 
    // PasswordBox
    // 
    this.PasswordBox.Location = new System.Drawing.Point(111, 89);
    this.PasswordBox.Name = "mPassword";
    this.PasswordBox.PasswordChar = '*';
    this.PasswordBox.Size = new System.Drawing.Size(207, 20);
    this.PasswordBox.TabIndex = 6;
    this.PasswordBox.UseSystemPasswordChar = true;
    this.PasswordBox.TextChanged += new System.EventHandler(InputChanged);
    // 
    // AccountBox
    // 
    this.AccountBox.Location = new System.Drawing.Point(111, 43);
    this.AccountBox.Name = "mTaskUser";
    this.AccountBox.Size = new System.Drawing.Size(208, 20);
    this.AccountBox.TabIndex = 3;
    this.AccountBox.TextChanged += new System.EventHandler(InputChanged);
    // 
    // confirmPasswordLabel
    // 
    this.confirmPasswordLabel.AutoSize = true;
    this.confirmPasswordLabel.Location = new System.Drawing.Point(12, 118);
    this.confirmPasswordLabel.Name = "label3";
    this.confirmPasswordLabel.Size = new System.Drawing.Size(93, 13);
    this.confirmPasswordLabel.TabIndex = 7;
    this.confirmPasswordLabel.Text = "Confirm Password:";
    // 
    // passwordLabel
    // 
    this.passwordLabel.AutoSize = true;
    this.passwordLabel.Location = new System.Drawing.Point(12, 92);
    this.passwordLabel.Name = "label2";
    this.passwordLabel.Size = new System.Drawing.Size(56, 13);
    this.passwordLabel.TabIndex = 5;
    this.passwordLabel.Text = "Password:";
    // 
    // accountLabel
    // 
    this.accountLabel.AutoSize = true;
    this.accountLabel.Location = new System.Drawing.Point(12, 46);
    this.accountLabel.Name = "label1";
    this.accountLabel.Size = new System.Drawing.Size(79, 13);
    this.accountLabel.TabIndex = 2;
    this.accountLabel.Text = "User/Account:";
    // 
    // okButton
    // 
    this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
    this.okButton.Location = new System.Drawing.Point(158, 145);
    this.okButton.Name = "mOK";
    this.okButton.Size = new System.Drawing.Size(77, 23);
    this.okButton.TabIndex = 9;
    this.okButton.Text = "OK";
    this.okButton.UseVisualStyleBackColor = true;
    this.okButton.Click += new System.EventHandler(OkButton_Click);
    // 
    // cancelButton
    // 
    this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    this.cancelButton.Location = new System.Drawing.Point(242, 145);
    this.cancelButton.Name = "mCancel";
    this.cancelButton.Size = new System.Drawing.Size(77, 23);
    this.cancelButton.TabIndex = 10;
    this.cancelButton.Text = "Cancel";
    this.cancelButton.UseVisualStyleBackColor = true;
    // 
    // promptLabel
    // 
    this.promptLabel.Location = new System.Drawing.Point(10, 6);
    this.promptLabel.Name = "label4";
    this.promptLabel.Size = new System.Drawing.Size(308, 30);
    this.promptLabel.TabIndex = 0;
    this.promptLabel.Text = "Specify the Username, Domain or Server Name, and Password to use to run 2Net-SQL-" +
    "Modification-Reporter Server:";
    // 
    // accountFormatLabel
    // 
    this.accountFormatLabel.AutoSize = true;
    this.accountFormatLabel.Location = new System.Drawing.Point(91, 68);
    this.accountFormatLabel.Name = "label5";
    this.accountFormatLabel.Size = new System.Drawing.Size(228, 13);
    this.accountFormatLabel.TabIndex = 4;
    this.accountFormatLabel.Text = "(as DomainName\\UserName or ServerName\\UserName)";
    // 
    // ScheduledTaskAccountDialog
    // 
    this.AcceptButton = this.okButton;
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.CancelButton = this.cancelButton;
    this.ClientSize = new System.Drawing.Size(330, 178);
    this.Controls.Add(this.accountFormatLabel);
    this.Controls.Add(this.promptLabel);
    this.Controls.Add(this.cancelButton);
    this.Controls.Add(this.okButton);
    this.Controls.Add(this.confirmPasswordBox);
    this.Controls.Add(this.PasswordBox);
    this.Controls.Add(this.AccountBox);
    this.Controls.Add(this.confirmPasswordLabel);
    this.Controls.Add(this.passwordLabel);
    this.Controls.Add(this.accountLabel);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
    this.Location = new System.Drawing.Point(7, 31);
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = "mTaskAccountForm";
    this.ShowInTaskbar = false;
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
    this.Text = "2Net-SQL-Modification-Reporter Task Account";
    this.ResumeLayout(false);
    this.PerformLayout();
  }
  #endregion

  private System.Windows.Forms.Label accountLabel;
  public System.Windows.Forms.TextBox PasswordBox;
  public System.Windows.Forms.TextBox AccountBox;
  private System.Windows.Forms.Label passwordLabel;
  private System.Windows.Forms.TextBox confirmPasswordBox;
  private System.Windows.Forms.Label confirmPasswordLabel;
  private System.Windows.Forms.Button okButton;
  private System.Windows.Forms.Button cancelButton;
  private System.Windows.Forms.Label promptLabel;
  private System.Windows.Forms.Label accountFormatLabel;
}
