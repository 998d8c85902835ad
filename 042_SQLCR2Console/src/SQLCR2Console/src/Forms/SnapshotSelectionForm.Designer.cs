partial class SnapshotSelectionForm
{
    private System.Windows.Forms.ComboBox cboFirstSnapshot;
    private System.Windows.Forms.ComboBox cboSecondSnapshot;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.LinkLabel linkLabel1;
    private System.Windows.Forms.LinkLabel linkLabel2;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Button UpdateGeneration;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label lblAboutText;
    private System.Windows.Forms.LinkLabel useTCPIP;
    private System.Windows.Forms.Label lblUsingTcpipProtocolMessage;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.ComboBox cboSnapShotName;
    private System.Windows.Forms.ComboBox cboIncludeType;
    private System.Windows.Forms.Label label10;

    private System.Collections.Generic.List<string> list;

    public SQLCRLib.ServerSessions.Version1.CTaskInfo TaskInfo;

    private SQLCRLib.ServerSessions.ServerSessionKeeper _sessionKeeper;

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

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapshotSelectionForm));
        this.cboFirstSnapshot = new System.Windows.Forms.ComboBox();
        this.cboSecondSnapshot = new System.Windows.Forms.ComboBox();
        this.label1 = new System.Windows.Forms.Label();
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.label2 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.linkLabel1 = new System.Windows.Forms.LinkLabel();
        this.linkLabel2 = new System.Windows.Forms.LinkLabel();
        this.label5 = new System.Windows.Forms.Label();
        this.UpdateGeneration = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.label6 = new System.Windows.Forms.Label();
        this.label7 = new System.Windows.Forms.Label();
        this.lblAboutText = new System.Windows.Forms.Label();
        this.useTCPIP = new System.Windows.Forms.LinkLabel();
        this.lblUsingTcpipProtocolMessage = new System.Windows.Forms.Label();
        this.label9 = new System.Windows.Forms.Label();
        this.btnClose = new System.Windows.Forms.Button();
        this.label8 = new System.Windows.Forms.Label();
        this.cboSnapShotName = new System.Windows.Forms.ComboBox();
        this.cboIncludeType = new System.Windows.Forms.ComboBox();
        this.label10 = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        this.SuspendLayout();
        // 
        // cboFirstSnapshot
        // 
        this.cboFirstSnapshot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboFirstSnapshot.FormattingEnabled = true;
        this.cboFirstSnapshot.Location = new System.Drawing.Point(94, 108);
        this.cboFirstSnapshot.Name = StringTable.LookupString(484540049);
        this.cboFirstSnapshot.Size = new System.Drawing.Size(261, 21);
        this.cboFirstSnapshot.TabIndex = 4;
        // 
        // cboSecondSnapshot
        // 
        this.cboSecondSnapshot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboSecondSnapshot.FormattingEnabled = true;
        this.cboSecondSnapshot.Location = new System.Drawing.Point(94, 135);
        this.cboSecondSnapshot.Name = StringTable.LookupString(484540067);
        this.cboSecondSnapshot.Size = new System.Drawing.Size(261, 21);
        this.cboSecondSnapshot.TabIndex = 6;
        // 
        // label1
        // 
        this.label1.Location = new System.Drawing.Point(50, 14);
        this.label1.Name = StringTable.LookupString(484540082);
        this.label1.Size = new System.Drawing.Size(292, 30);
        this.label1.TabIndex = 0;
        this.label1.Text = StringTable.LookupString(484535323);
        // 
        // pictureBox1
        // 
        this.pictureBox1.BackColor = System.Drawing.SystemColors.Control;
        this.pictureBox1.Location = new System.Drawing.Point(12, 12);
        this.pictureBox1.Name = StringTable.LookupString(484540207);
        this.pictureBox1.Size = new System.Drawing.Size(32, 32);
        this.pictureBox1.TabIndex = 32;
        this.pictureBox1.TabStop = false;
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(12, 111);
        this.label2.Name = StringTable.LookupString(484540220);
        this.label2.Size = new System.Drawing.Size(75, 13);
        this.label2.TabIndex = 3;
        this.label2.Text = StringTable.LookupString(484540233);
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(12, 138);
        this.label3.Name = StringTable.LookupString(484540240);
        this.label3.Size = new System.Drawing.Size(76, 13);
        this.label3.TabIndex = 5;
        this.label3.Text = StringTable.LookupString(484535408);
        // 
        // linkLabel1
        // 
        this.linkLabel1.AutoSize = true;
        this.linkLabel1.Location = new System.Drawing.Point(13, 275);
        this.linkLabel1.Name = StringTable.LookupString(484537476);
        this.linkLabel1.Size = new System.Drawing.Size(262, 13);
        this.linkLabel1.TabIndex = 15;
        this.linkLabel1.TabStop = true;
        this.linkLabel1.Text = StringTable.LookupString(484540316);
        this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler((object s, System.Windows.Forms.LinkLabelLinkClickedEventArgs args) => { this.linkLabel1.LinkVisited = true; try { System.Diagnostics.Process.Start(StringTable.LookupString(484540026)); } catch { } });
        // 
        // linkLabel2
        // 
        this.linkLabel2.AutoSize = true;
        this.linkLabel2.Location = new System.Drawing.Point(204, 257);
        this.linkLabel2.Name = StringTable.LookupString(484535450);
        this.linkLabel2.Size = new System.Drawing.Size(121, 13);
        this.linkLabel2.TabIndex = 14;
        this.linkLabel2.TabStop = true;
        this.linkLabel2.Text = StringTable.LookupString(484539993);
        this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
        // 
        // label5
        // 
        this.label5.AutoSize = true;
        this.label5.Location = new System.Drawing.Point(13, 257);
        this.label5.Name = StringTable.LookupString(484540392);
        this.label5.Size = new System.Drawing.Size(195, 13);
        this.label5.TabIndex = 13;
        this.label5.Text = StringTable.LookupString(484540410);
        // 
        // UpdateGeneration
        // 
        this.UpdateGeneration.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.UpdateGeneration.Location = new System.Drawing.Point(280, 193);
        this.UpdateGeneration.Name = StringTable.LookupString(484539412);
        this.UpdateGeneration.Size = new System.Drawing.Size(75, 23);
        this.UpdateGeneration.TabIndex = 10;
        this.UpdateGeneration.Text = StringTable.LookupString(484535466);
        this.UpdateGeneration.UseVisualStyleBackColor = true;
        this.UpdateGeneration.Click += new System.EventHandler(this.btnRun_Click);
        // 
        // btnCancel
        // 
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(280, 164);
        this.btnCancel.Name = StringTable.LookupString(484535460);
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 8;
        this.btnCancel.Text = StringTable.LookupString(484535478);
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
        // 
        // label6
        // 
        this.label6.AutoSize = true;
        this.label6.Location = new System.Drawing.Point(12, 169);
        this.label6.Name = StringTable.LookupString(484539473);
        this.label6.Size = new System.Drawing.Size(219, 13);
        this.label6.TabIndex = 7;
        this.label6.Text = StringTable.LookupString(484535514);
        // 
        // label7
        // 
        this.label7.AutoSize = true;
        this.label7.Location = new System.Drawing.Point(12, 198);
        this.label7.Name = StringTable.LookupString(484539819);
        this.label7.Size = new System.Drawing.Size(122, 13);
        this.label7.TabIndex = 9;
        this.label7.Text = StringTable.LookupString(484535566);
        // 
        // lblAboutText
        // 
        this.lblAboutText.Location = new System.Drawing.Point(12, 295);
        this.lblAboutText.Name = StringTable.LookupString(484539536);
        this.lblAboutText.Size = new System.Drawing.Size(341, 47);
        this.lblAboutText.TabIndex = 16;
        this.lblAboutText.Text = StringTable.LookupString(484539555);
        // 
        // useTCPIP
        // 
        this.useTCPIP.AutoSize = true;
        this.useTCPIP.Location = new System.Drawing.Point(81, 321);
        this.useTCPIP.Name = StringTable.LookupString(484539713);
        this.useTCPIP.Size = new System.Drawing.Size(86, 13);
        this.useTCPIP.TabIndex = 17;
        this.useTCPIP.TabStop = true;
        this.useTCPIP.Text = StringTable.LookupString(484539728);
        this.useTCPIP.Click += new System.EventHandler(this.useTCPIP_Click);
        // 
        // lblUsingTcpipProtocolMessage
        // 
        this.lblUsingTcpipProtocolMessage.Location = new System.Drawing.Point(164, 321);
        this.lblUsingTcpipProtocolMessage.Name = StringTable.LookupString(484539770);
        this.lblUsingTcpipProtocolMessage.Size = new System.Drawing.Size(144, 17);
        this.lblUsingTcpipProtocolMessage.TabIndex = 18;
        this.lblUsingTcpipProtocolMessage.Text = StringTable.LookupString(484539765);
        // 
        // label9
        // 
        this.label9.AutoSize = true;
        this.label9.Location = new System.Drawing.Point(12, 227);
        this.label9.Name = StringTable.LookupString(484538187);
        this.label9.Size = new System.Drawing.Size(241, 13);
        this.label9.TabIndex = 11;
        this.label9.Text = StringTable.LookupString(484535598);
        // 
        // btnClose
        // 
        this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnClose.Location = new System.Drawing.Point(280, 222);
        this.btnClose.Name = StringTable.LookupString(484535634);
        this.btnClose.Size = new System.Drawing.Size(75, 23);
        this.btnClose.TabIndex = 12;
        this.btnClose.Text = StringTable.LookupString(484539431);
        this.btnClose.UseVisualStyleBackColor = true;
        this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
        // 
        // label8
        // 
        this.label8.AutoSize = true;
        this.label8.Location = new System.Drawing.Point(12, 57);
        this.label8.Name = StringTable.LookupString(484538216);
        this.label8.Size = new System.Drawing.Size(65, 13);
        this.label8.TabIndex = 1;
        this.label8.Text = StringTable.LookupString(484539812);
        // 
        // cboSnapShotName
        // 
        this.cboSnapShotName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboSnapShotName.FormattingEnabled = true;
        this.cboSnapShotName.Location = new System.Drawing.Point(94, 54);
        this.cboSnapShotName.Name = StringTable.LookupString(484539851);
        this.cboSnapShotName.Size = new System.Drawing.Size(261, 21);
        this.cboSnapShotName.TabIndex = 2;
        this.cboSnapShotName.SelectedIndexChanged += new System.EventHandler(this.cboSnapShotName_SelectedIndexChanged);
        // 
        // cboIncludeType
        // 
        this.cboIncludeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboIncludeType.FormattingEnabled = true;
        this.cboIncludeType.Items.AddRange(new object[] {
        StringTable.LookupString(484539070),
        StringTable.LookupString(484539091)});
        this.cboIncludeType.Location = new System.Drawing.Point(94, 81);
        this.cboIncludeType.Name = StringTable.LookupString(484539132);
        this.cboIncludeType.Size = new System.Drawing.Size(261, 21);
        this.cboIncludeType.TabIndex = 3;
        // 
        // label10
        // 
        this.label10.AutoSize = true;
        this.label10.Font = new System.Drawing.Font(StringTable.LookupString(484538995), 8.25F);
        this.label10.ForeColor = System.Drawing.SystemColors.ControlText;
        this.label10.Location = new System.Drawing.Point(12, 84);
        this.label10.Name = StringTable.LookupString(484539038);
        this.label10.Size = new System.Drawing.Size(52, 13);
        this.label10.TabIndex = 170;
        this.label10.Text = StringTable.LookupString(484539054);
        // 
        // SnapshotSelectionForm
        // 
        this.AcceptButton = this.UpdateGeneration;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.btnClose;
        this.ClientSize = new System.Drawing.Size(367, 342);
        this.Controls.Add(this.cboIncludeType);
        this.Controls.Add(this.label10);
        this.Controls.Add(this.label8);
        this.Controls.Add(this.cboSnapShotName);
        this.Controls.Add(this.label9);
        this.Controls.Add(this.btnClose);
        this.Controls.Add(this.lblUsingTcpipProtocolMessage);
        this.Controls.Add(this.useTCPIP);
        this.Controls.Add(this.lblAboutText);
        this.Controls.Add(this.label7);
        this.Controls.Add(this.label6);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.linkLabel1);
        this.Controls.Add(this.linkLabel2);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.UpdateGeneration);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.pictureBox1);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.cboSecondSnapshot);
        this.Controls.Add(this.cboFirstSnapshot);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.LookupString(484539266))));
        this.MaximizeBox = false;
        this.Name = StringTable.LookupString(484535660);
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = StringTable.LookupString(484535666);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
}
