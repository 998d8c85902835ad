/*
 * User control that lays out a notice panel, a header control and a link label in code. Clicking
 * the label passes the stored site string to Process.Start. Any exception from that launch is
 * caught and discarded, so a failure gives no feedback. UpdateControl leaves the control
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using EllaVan.ChangeReporterSnapIn;

#region Notice and Logo Control 
internal sealed class PurchaseInfoControl : UserControl, IControlUpdater
{
    private System.ComponentModel.IContainer components = null;
    private EllaVan.ChangeReporterSnapIn.NoticePanel noticeAndLogoTopPanel1;
    private EllaVan.ChangeReporterSnapIn.CAHeaderUserControl noticeAndLogoTopPanel81;
    private System.Windows.Forms.LinkLabel noticeLabel;
    private readonly string noticingSite = "http://go.vendor.example/git_sl_noticing";
    
    public PurchaseInfoControl()
        : this(null)
    {
    }

    public PurchaseInfoControl(NodeState state)
    {
        InitializeComponent();
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // Only the designer component container is disposed here; child controls added to Controls
        // are disposed by the base Control.Dispose.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.noticeAndLogoTopPanel81 = new EllaVan.ChangeReporterSnapIn.CAHeaderUserControl();
        this.noticeLabel = new System.Windows.Forms.LinkLabel();
        this.noticeAndLogoTopPanel1 = new EllaVan.ChangeReporterSnapIn.NoticePanel();
        this.SuspendLayout();
        // 
        // noticeAndLogoTopPanel81
        // 
        this.noticeAndLogoTopPanel81.BackColor = System.Drawing.Color.Transparent;
        this.noticeAndLogoTopPanel81.Location = new System.Drawing.Point(0, 60);
        this.noticeAndLogoTopPanel81.Name = "noticeAndLogoTopPanel81";
        this.noticeAndLogoTopPanel81.Size = new System.Drawing.Size(620, 96);
        this.noticeAndLogoTopPanel81.TabIndex = 1;
        // 
        // noticeLabel
        // 
        this.noticeLabel.AutoSize = true;
        this.noticeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
        this.noticeLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 45);
        this.noticeLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(112)))), ((int)(((byte)(192)))));
        this.noticeLabel.Location = new System.Drawing.Point(20, 161);
        this.noticeLabel.Name = "noticeLabel";
        this.noticeLabel.Size = new System.Drawing.Size(450, 21);
        this.noticeLabel.TabIndex = 2;
        this.noticeLabel.TabStop = true;
        this.noticeLabel.Text = "You can manage your change reporting process centrally, via Ellavan Reporting Cons" +
            "ole.";
        this.noticeLabel.UseCompatibleTextRendering = true;
        this.noticeLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler((object sender, LinkLabelLinkClickedEventArgs e) => 
        {
            try
            {
                Process.Start(noticingSite);
            }
            catch (Exception)
            {
            }
        });
        // 
        // noticeAndLogoTopPanel1
        // 
        this.noticeAndLogoTopPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.noticeAndLogoTopPanel1.BackColor = System.Drawing.SystemColors.Control;
        this.noticeAndLogoTopPanel1.Location = new System.Drawing.Point(0, 0);
        this.noticeAndLogoTopPanel1.Name = "noticeAndLogoTopPanel1";
        this.noticeAndLogoTopPanel1.NoticeText = "This is the main management console of the ELLAVAN''s Change Reporter. It is used " +
            "to start monitoring, configure reports and view the execution status of the acti" +
            "ve monitoring sessions.";
        this.noticeAndLogoTopPanel1.PanelColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(123)))), ((int)(((byte)(128)))));
        this.noticeAndLogoTopPanel1.Size = new System.Drawing.Size(626, 38);
        this.noticeAndLogoTopPanel1.TabIndex = 0;
        // 
        // NoticeAndLogoControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.BackColor = System.Drawing.Color.Transparent;
        this.Controls.Add(this.noticeLabel);
        this.Controls.Add(this.noticeAndLogoTopPanel81);
        this.Controls.Add(this.noticeAndLogoTopPanel1);
        this.Name = "NoticeAndLogoControl";
        this.Size = new System.Drawing.Size(623, 260);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #region IControlUpdater
    /// <summary>
    /// IControlUpdater
    /// </summary>
    public void UpdateControl()
    {
    }
    #endregion
}
#endregion
