using System;
using System.Windows.Forms;
using EllaVanLib.Controls;

sealed partial class ReportNoticeControl
{
	private System.ComponentModel.IContainer components;
	private EllaVan.ChangeReporterSnapIn.NoticePanel noticePanel;
	private EllaVan.ChangeReporterSnapIn.CAHeaderUserControl cAHeaderUserControl;
	private System.Windows.Forms.Label noticeLabel;
	private System.Windows.Forms.Button m_verifyButton;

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
		this.noticeLabel = new System.Windows.Forms.Label();
		this.m_verifyButton = new System.Windows.Forms.Button();
		this.noticePanel = new EllaVan.ChangeReporterSnapIn.NoticePanel();
		this.cAHeaderUserControl = new EllaVan.ChangeReporterSnapIn.CAHeaderUserControl();
		this.SuspendLayout();
		// 
		// noticeLabel
		// 
		this.noticeLabel.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
		this.noticeLabel.Location = new System.Drawing.Point(20, 148);
		this.noticeLabel.Name = ResourceStrings.LookupString(2076746560);
		this.noticeLabel.Size = new System.Drawing.Size(587, 37);
		this.noticeLabel.TabIndex = 117;
		this.noticeLabel.Text = ResourceStrings.LookupString(2076743500);
		// 
		// m_verifyButton
		// 
		this.m_verifyButton.Location = new System.Drawing.Point(23, 199);
		this.m_verifyButton.Name = "m_verifyButton";
		this.m_verifyButton.Size = new System.Drawing.Size(75, 23);
		this.m_verifyButton.TabIndex = 118;
		this.m_verifyButton.Text = "Verify";
		this.m_verifyButton.UseVisualStyleBackColor = true;
		this.m_verifyButton.Click += new System.EventHandler(this.PressVerifyButton);
		// 
		// cAHeaderUserControl
		// 
		this.cAHeaderUserControl.BackColor = System.Drawing.Color.Transparent;
		this.cAHeaderUserControl.Location = new System.Drawing.Point(0, 60);
		this.cAHeaderUserControl.Name = "cAHeaderUserControl";
		this.cAHeaderUserControl.Size = new System.Drawing.Size(620, 96);
		this.cAHeaderUserControl.TabIndex = 2;
		// 
		// noticePanel
		// 
		this.noticePanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.noticePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(147)))), ((int)(((byte)(52)))));
		this.noticePanel.Location = new System.Drawing.Point(0, 0);
		this.noticePanel.Name = "noticePanel";
		this.noticePanel.NoticeText = ResourceStrings.LookupString(2076743683);
		this.noticePanel.PanelColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(147)))), ((int)(((byte)(52)))));
		this.noticePanel.Size = new System.Drawing.Size(620, 38);
		this.noticePanel.TabIndex = 1;
		// 
		// ReportNoticeControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.Transparent;
		this.Controls.Add(this.m_verifyButton);
		this.Controls.Add(this.noticeLabel);
		this.Controls.Add(this.cAHeaderUserControl);
		this.Controls.Add(this.noticePanel);
		this.Name = "VerifyMessageUserControl";
		this.Size = new System.Drawing.Size(620, 260);
		this.ResumeLayout(false);
	}
}
