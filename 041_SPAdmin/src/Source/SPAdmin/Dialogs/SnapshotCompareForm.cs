using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EllaVanLib;
using System.IO;
using System.Xml;
using System.Diagnostics;

public sealed partial class SnapshotCompareForm : System.Windows.Forms.Form
{
    private System.Collections.Generic.List<System.DateTime> allChangeDates;
    private string[] servers;
    public MailNotifier Context;
    private static bool isUpdateAvailable;
    private static Updater updater;

    #region Windows Form Designer generated code

    private static System.Windows.Forms.Timer checkUpdateTimer = new System.Windows.Forms.Timer();

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region "Designer Code"
    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        this.oldSnapshotC = new System.Windows.Forms.ComboBox();
        this.newSnapshotC = new System.Windows.Forms.ComboBox();
        this.label2 = new System.Windows.Forms.Label();
        this.label6 = new System.Windows.Forms.Label();
        this.iconPB = new System.Windows.Forms.PictureBox();
        this.label1 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.LinkLabel();
        this.goToForumLink = new System.Windows.Forms.LinkLabel();
        this.label4 = new System.Windows.Forms.Label();
        this.viewOpenComparisonReportInBrowserLink = new System.Windows.Forms.LinkLabel();
        this.okB = new System.Windows.Forms.Button();
        this.cancelB = new System.Windows.Forms.Button();
        this.licenseFL = new System.Windows.Forms.Label();
        this.label7 = new System.Windows.Forms.Label();
        this.isUpdateAvailableC = new System.Windows.Forms.Label();
        this.label5 = new System.Windows.Forms.Label();
        this.serverCB = new System.Windows.Forms.ComboBox();
        this.DownloadFromProductPageLink = new System.Windows.Forms.LinkLabel();
        this.checkboxShowAllPublicObjects = new System.Windows.Forms.CheckBox();
        this.HealthAnalyzerCheckBox = new System.Windows.Forms.CheckBox();
        ((System.ComponentModel.ISupportInitialize)(this.iconPB)).BeginInit();
        this.SuspendLayout();
        // 
        // oldSnapshotC
        // 
        this.oldSnapshotC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.oldSnapshotC.FormattingEnabled = true;
        this.oldSnapshotC.Location = new System.Drawing.Point(143, 89);
        this.oldSnapshotC.Name = "oldSnapshotC";
        this.oldSnapshotC.Size = new System.Drawing.Size(200, 21);
        this.oldSnapshotC.TabIndex = 1;
        // 
        // newSnapshotC
        // 
        this.newSnapshotC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.newSnapshotC.FormattingEnabled = true;
        this.newSnapshotC.Location = new System.Drawing.Point(143, 116);
        this.newSnapshotC.Name = "newSnapshotC";
        this.newSnapshotC.Size = new System.Drawing.Size(200, 21);
        this.newSnapshotC.TabIndex = 2;
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(12, 92);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(75, 13);
        this.label2.TabIndex = 33;
        this.label2.Text = BoolLabels.oldSnapshot;
        // 
        // label6
        // 
        this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
        this.label6.Location = new System.Drawing.Point(50, 12);
        this.label6.Name = "label6";
        this.label6.Size = new System.Drawing.Size(283, 47);
        this.label6.TabIndex = 27;
        this.label6.Text = BoolLabels.selectSnapshotsForComparisonMessage;
        // 
        // iconPB
        // 
        this.iconPB.BackColor = System.Drawing.SystemColors.Control;
        this.iconPB.Location = new System.Drawing.Point(12, 12);
        this.iconPB.Name = "iconPB";
        this.iconPB.Size = new System.Drawing.Size(32, 32);
        this.iconPB.TabIndex = 32;
        this.iconPB.TabStop = false;
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(12, 119);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(93, 13);
        this.label1.TabIndex = 34;
        this.label1.Text = BoolLabels.newSnapshot;

        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(15, 275);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(262, 13);
        this.label3.TabIndex = 39;
        this.label3.TabStop = true;
        this.label3.Text = "Visit the product forum";
        this.label3.LinkClicked += new LinkLabelLinkClickedEventHandler(label3LinkClicked);
        // 
        // goToForumLink
        // 
        this.goToForumLink.AutoSize = true;
        this.goToForumLink.Location = new System.Drawing.Point(206, 257);
        this.goToForumLink.Name = "goToForumLink";
        this.goToForumLink.Size = new System.Drawing.Size(121, 13);
        this.goToForumLink.TabIndex = 38;
        this.goToForumLink.TabStop = true;
        this.goToForumLink.Text = BoolLabels.goToForum;
        this.goToForumLink.LinkClicked += new LinkLabelLinkClickedEventHandler(goToForumLink_LinkClicked);
        // 
        // label4
        // 
        this.label4.AutoSize = true;
        this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
        this.label4.Location = new System.Drawing.Point(15, 257);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(195, 13);
        this.label4.TabIndex = 37;
        this.label4.Text = "If something goes wrong just give us a feedback on ";
        // 
        // viewOpenComparisonReportInBrowserLink
        // 
        this.viewOpenComparisonReportInBrowserLink.AutoSize = true;
        this.viewOpenComparisonReportInBrowserLink.Location = new System.Drawing.Point(83, 321);
        this.viewOpenComparisonReportInBrowserLink.Name = "viewOpenComparisonReportInBrowserLink";
        this.viewOpenComparisonReportInBrowserLink.Size = new System.Drawing.Size(86, 13);
        this.viewOpenComparisonReportInBrowserLink.TabIndex = 44;
        this.viewOpenComparisonReportInBrowserLink.TabStop = true;
        this.viewOpenComparisonReportInBrowserLink.Text = BoolLabels.viewComparisonReport;
        this.viewOpenComparisonReportInBrowserLink.LinkClicked += new LinkLabelLinkClickedEventHandler(ViewOpenComparisonReportInBrowserClick);
        this.viewOpenComparisonReportInBrowserLink.Click += new EventHandler(viewOpenComparisonReportInBrowserLink_Click);
        // 
        // okB
        // 
        this.okB.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.okB.Location = new System.Drawing.Point(267, 168);
        this.okB.Name = "okB";
        this.okB.Size = new System.Drawing.Size(75, 23);
        this.okB.TabIndex = 10;
        this.okB.Text = BoolLabels.okB;
        this.okB.UseVisualStyleBackColor = true;
        this.okB.Click += new System.EventHandler(okBClick);
        // 
        // cancelB
        // 
        this.cancelB.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelB.Location = new System.Drawing.Point(267, 216);
        this.cancelB.Name = "cancelB";
        this.cancelB.Size = new System.Drawing.Size(75, 23);
        this.cancelB.TabIndex = 36;
        this.cancelB.Text = BoolLabels.cancelB;
        this.cancelB.UseVisualStyleBackColor = true;
        this.cancelB.Click += new System.EventHandler(cancelBClick);
        // 
        // licenseFL
        // 
        this.licenseFL.AutoSize = true;
        this.licenseFL.Location = new System.Drawing.Point(12, 173);
        this.licenseFL.Name = "licenseFL";
        this.licenseFL.Size = new System.Drawing.Size(221, 13);
        this.licenseFL.TabIndex = 41;
        this.licenseFL.Text = "License information";
        // 
        // label7
        // 
        this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
        this.label7.Location = new System.Drawing.Point(14, 295);
        this.label7.Name = "label7";
        this.label7.Size = new System.Drawing.Size(341, 47);
        this.label7.TabIndex = 43;
        this.label7.Text = "More features are available in the full version.";
        // 
        // isUpdateAvailableC
        // 
        this.isUpdateAvailableC.Location = new System.Drawing.Point(166, 321);
        this.isUpdateAvailableC.Name = "isUpdateAvailableC";
        this.isUpdateAvailableC.Size = new System.Drawing.Size(144, 17);
        this.isUpdateAvailableC.TabIndex = 45;
        this.isUpdateAvailableC.Text = BoolLabels.checkForUpdatesLabel;
        // 
        // label5
        // 
        this.label5.AutoSize = true;
        this.label5.Location = new System.Drawing.Point(12, 65);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(96, 13);
        this.label5.TabIndex = 48;
        this.label5.Text = BoolLabels.serverC;
        // 
        // serverCB
        // 
        this.serverCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.serverCB.FormattingEnabled = true;
        this.serverCB.Location = new System.Drawing.Point(143, 62);
        this.serverCB.Name = "serverCB";
        this.serverCB.Size = new System.Drawing.Size(200, 21);
        this.serverCB.TabIndex = 0;
        this.serverCB.SelectedIndexChanged += new System.EventHandler(serverCBSelectedIndexChanged);
        // 
        // DownloadFromProductPageLink
        // 
        this.DownloadFromProductPageLink.AutoSize = true;
        this.DownloadFromProductPageLink.Location = new System.Drawing.Point(12, 198);
        this.DownloadFromProductPageLink.Name = "DownloadFromProductPageLink";
        this.DownloadFromProductPageLink.Size = new System.Drawing.Size(161, 13);
        this.DownloadFromProductPageLink.TabIndex = 49;
        this.DownloadFromProductPageLink.TabStop = true;
        this.DownloadFromProductPageLink.Text = BoolLabels.downloadFromProductPageLink;
        this.DownloadFromProductPageLink.LinkClicked += new LinkLabelLinkClickedEventHandler(DownloadFromProductPageLinkClicked);

        this.checkboxShowAllPublicObjects.AutoSize = true;
        this.checkboxShowAllPublicObjects.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.checkboxShowAllPublicObjects.Location = new System.Drawing.Point(12, 143);
        this.checkboxShowAllPublicObjects.Name = "checkboxshowpublic";
        this.checkboxShowAllPublicObjects.Size = new System.Drawing.Size(163, 17);
        this.checkboxShowAllPublicObjects.TabIndex = 50;
        this.checkboxShowAllPublicObjects.Text = BoolLabels.showPublicObjects;
        this.checkboxShowAllPublicObjects.UseVisualStyleBackColor = true;
        this.checkboxShowAllPublicObjects.Visible = false;

        this.HealthAnalyzerCheckBox.AutoSize = true;
        this.HealthAnalyzerCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.HealthAnalyzerCheckBox.Location = new System.Drawing.Point(12, 224);
        this.HealthAnalyzerCheckBox.Name = "checkbox_healthanalyzer";
        this.HealthAnalyzerCheckBox.Size = new System.Drawing.Size(194, 17);
        this.HealthAnalyzerCheckBox.TabIndex = 50;
        this.HealthAnalyzerCheckBox.Text = BoolLabels.includeHealthAnalyzerR;
        this.HealthAnalyzerCheckBox.UseVisualStyleBackColor = true;
        this.HealthAnalyzerCheckBox.Visible = false;
        this.HealthAnalyzerCheckBox.CheckedChanged += new EventHandler((sender, e) =>
            {

                RootObjectStore.SetCachingEnabled(HealthAnalyzerCheckBox.Checked);
            });
        // 
        // SnapshotCompareForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(355, 357);
        this.Controls.Add(this.HealthAnalyzerCheckBox);
        this.Controls.Add(this.checkboxShowAllPublicObjects);
        this.Controls.Add(this.DownloadFromProductPageLink);
        this.Controls.Add(this.okB);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.serverCB);
        this.Controls.Add(this.isUpdateAvailableC);
        this.Controls.Add(this.viewOpenComparisonReportInBrowserLink);
        this.Controls.Add(this.label7);
        this.Controls.Add(this.licenseFL);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.goToForumLink);
        this.Controls.Add(this.label4);
        this.Controls.Add(this.cancelB);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.iconPB);
        this.Controls.Add(this.label6);
        this.Controls.Add(this.newSnapshotC);
        this.Controls.Add(this.oldSnapshotC);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.Name = "OptionsF";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = BoolLabels.optionsFormName;
        ((System.ComponentModel.ISupportInitialize)(this.iconPB)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    #endregion "Designer Code"

    #endregion Windows Form Designer generated code

    public bool HasSnapshots()
    {
        return (this.serverCB.Items.Count > 0);

    }

    private static void ThreadProc(object o)
    {
        string res = updater.GetUpdateInfo(About.productCode, About.version);

        isUpdateAvailable = true;
    }


    private static void doAfterUpdate(object obj, EventArgs e)
    {
        if (isUpdateAvailable)
        {
            checkUpdateTimer.Stop();
            if (!About.IsVisible)
            {
                updater.CheckUpdates(About.productCode, About.version, true, false, About.title);

            }
        }
    }

    #region Support Methods
    private bool InitializeServersFromIni()
    {
        this.servers = ScopeCollection.GetServicesName();
        this.serverCB.Items.Clear();
        if (servers.Length < 1)
            return false;

        foreach (string server in servers)
        {
            if (ScopeCollection.GetSnapshotsFromServer(server).Count >= 2)
            {
                serverCB.Items.Add(server);
            }
        }

        if (serverCB.Items.Count < 1)
            return false;

        serverCB.SelectedIndex = 0;


        return true;

    }

    private bool InitializeSnapshotsFromIni()
    {
        allChangeDates = ScopeCollection.GetSnapshotsFromServer(serverCB.Text);

        oldSnapshotC.Items.Clear();
        newSnapshotC.Items.Clear();

        if (allChangeDates.Count >= 2)
        {

            foreach (DateTime date in allChangeDates)
            {
                oldSnapshotC.Items.Add(date.ToLocalTime().ToString());
                newSnapshotC.Items.Add(date.ToLocalTime().ToString());
            }

            oldSnapshotC.SelectedIndex = allChangeDates.Count - 2;
            newSnapshotC.SelectedIndex = allChangeDates.Count - 1;
        }
        else
        {
            return false;
        }

        return true;

    }



    private void okBClick(object sender, System.EventArgs e)
    {
        if (string.IsNullOrEmpty(serverCB.Text) || string.IsNullOrEmpty(oldSnapshotC.Text) || string.IsNullOrEmpty(newSnapshotC.Text))
        {
            string message = BoolLabels.allFieldsShouldBeSelectedMessage();
            MessageBox.Show(
                    message,
                    BoolLabels.warningMessageBoxTitle(),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
            return;
        }
        if (oldSnapshotC.SelectedIndex >= newSnapshotC.SelectedIndex)
        {
            string message = BoolLabels.oldChangeAtLaterTimeMessage();
            MessageBox.Show(
                    message,
                    BoolLabels.warningMessageBoxTitle(),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
            return;
        }
        // save file dialog
        OpenFileDialog reportFileDialog = new OpenFileDialog();
        reportFileDialog.Filter = "HTML files (*.html)|*.html";
        reportFileDialog.FileName = BoolLabels.defaultFileName + ".html";
        reportFileDialog.CheckFileExists = false;
        reportFileDialog.CheckPathExists = true;
        reportFileDialog.Title = BoolLabels.saveReportDialogTitle();

        if (reportFileDialog.ShowDialog() == DialogResult.OK)
        {
            string reportFileName = reportFileDialog.FileName;

            System.Windows.Forms.Cursor originalC = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                string curretChangeFileName1 = Path.Combine(ScopeCollection.GetServerFolder(serverCB.Text), ScopeCollection.GetChangeFileName(allChangeDates[oldSnapshotC.SelectedIndex]));
                string curretChangeFileName2 = Path.Combine(ScopeCollection.GetServerFolder(serverCB.Text), ScopeCollection.GetChangeFileName(allChangeDates[newSnapshotC.SelectedIndex]));

                StreamWriter sw = new StreamWriter(reportFileName);

                XmlDocument chengeXml = null;

                if (!checkboxShowAllPublicObjects.Checked)
                {
                    chengeXml = new XmlDocument();
                    chengeXml.XmlResolver = null;
                    chengeXml.Load(this.Context.ReportPath);
                }
                sw.Write(ReportWriter.Compare(curretChangeFileName2, curretChangeFileName1, chengeXml));
                sw.Close();
                System.Diagnostics.Process.Start("file:///" + reportFileName);
            }
            finally
            {
                Cursor.Current = originalC;
            }
        }

    }
    #endregion
    private void ViewOpenComparisonReportInBrowserClick(object sender, LinkLabelLinkClickedEventArgs e)
    {

    }

    private void label3LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        label3.LinkVisited = true;
        try
        {
            System.Diagnostics.Process.Start("http://forum.example/forumdisplay.php?f=6");

        }
        catch (Exception)
        {
        }
    }

    private void cancelBClick(object sender, EventArgs e)
    {
        Close();
    }
    #region iconPB_DoubleClick
    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
        try
        {

            base.WndProc(ref m);


            //Test if the About item was selected from the system menu
            if ((m.Msg == 0x112))
            {
                if ((m.WParam.ToInt32() == 775))
                {
                    About.Show();
                    return;
                }
            }

        }
        catch (Exception)
        {

        }
    }
    #endregion iconPB_DoubleClick
    private void serverCBSelectedIndexChanged(object sender, System.EventArgs e)
    {
        InitializeSnapshotsFromIni();
    }
    private void DownloadFromProductPageLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        DownloadFromProductPageLink.LinkVisited = true;
        try
        {

            string linkForActualVersionSPAdmin;
            
            if (Program.IsFullVersion)
            {
                linkForActualVersionSPAdmin = MailNotifier.GetRegistryDomain();
                if (string.IsNullOrEmpty(linkForActualVersionSPAdmin))
                {
                    string message = BoolLabels.noLinkInfoInInitionFileMessage();
                    MessageBox.Show(message, BoolLabels.errorMessageBoxTitle(),
                                                    MessageBoxButtons.OK,
                                                                    MessageBoxIcon.Warning);
                }
                else
                {
                    System.Diagnostics.Process.Start(linkForActualVersionSPAdmin);
                }
            }
            else
            {
                MessageBox.Show(BoolLabels.availableInFullVersionMessage(), BoolLabels.errorMessageBoxTitle(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DisableCkeckUpdate();
            }
        }
        catch (System.Exception ex)
        {
            System.Diagnostics.Trace.TraceError("OptionsF: exception during opening the download url: " + ex.ToString());
        }
    }

    private void goToForumLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        goToForumLink.LinkVisited = true;
        try
        {
            System.Diagnostics.Process.Start(BoolLabels.goToForum);
        }
        catch (Exception)
        {
        }
    }

    private void DisableCkeckUpdate()
    {

        DownloadFromProductPageLink.Enabled = false;
    }

    private void viewOpenComparisonReportInBrowserLink_Click(object sender, EventArgs e)
    {
        viewOpenComparisonReportInBrowserLink.LinkVisited = true;
        try
        {
            System.Diagnostics.Process.Start("http://www.product.example/sample-report.html");
        }
        catch (Exception)
        {
        }
    }
}
