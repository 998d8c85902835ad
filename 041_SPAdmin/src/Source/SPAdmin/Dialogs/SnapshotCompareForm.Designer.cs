using System;
using System.Windows.Forms;
using EllaVanLib;

partial class SnapshotCompareForm
{
    public SnapshotCompareForm(MailNotifier globalEnv, bool isShowadv)
    {
        bool isRunFirstTime = false;

        System.Threading.Thread updateInfoRetriever;
        try
        {
            isUpdateAvailable = isRunFirstTime;
            if (!About.licenseHelperInfo.bIsSupportExpire)
            {

                if (Updater.IsUpdateOn(About.productCode) && Program.IsSetupMode == false)
                {
                    updater = new Updater();
                    updateInfoRetriever = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ThreadProc));
                    updateInfoRetriever.Start();
                    checkUpdateTimer.Tick += new EventHandler(doAfterUpdate);
                    checkUpdateTimer.Interval = 2000;
                    checkUpdateTimer.Start();
                }
            }

            InitializeComponent();
            Icon = BoolLabels.GetAppIcon();
            this.checkboxShowAllPublicObjects.Visible = isShowadv;
            this.HealthAnalyzerCheckBox.Visible = isShowadv;
            About.AppendSystemMenu(this.Handle.ToInt32());
            if (Program.IsFullVersion)
            {
                label7.Visible = false;
                viewOpenComparisonReportInBrowserLink.Visible = false;
                isUpdateAvailableC.Visible = false;
            }



            AcceptButton = okB;
            CancelButton = cancelB;
            this.iconPB.Image = (System.Drawing.Image)BoolLabels.GetAppIcon().ToBitmap();

            if (!InitializeServersFromIni())
            {
                string message = BoolLabels.noSnapshotsFoundWarningMessage();
                    MessageBox.Show(message,
                            BoolLabels.warningMessageBoxTitle(), 
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning
                        );
                return;
            }

            if (!InitializeSnapshotsFromIni())
            {
                this.Load += delegate { this.Close(); };

            }

            this.Context = globalEnv;
        }

        catch (System.Exception ex)
        {

            MessageBox.Show(BoolLabels.exceptionMessageFormat() + ex.Message, BoolLabels.errorMessageBoxTitle(), MessageBoxButtons.OK,
                                MessageBoxIcon.Error
                        );
            this.Load += delegate { this.Close(); };
        }
    
    }

    private CheckBox checkboxShowAllPublicObjects;
    private CheckBox HealthAnalyzerCheckBox;
    #region Windows Form Designer generated code
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.ComboBox oldSnapshotC;

    private System.Windows.Forms.ComboBox newSnapshotC;

    private System.Windows.Forms.Label label2;

    private System.Windows.Forms.PictureBox iconPB;

    private System.Windows.Forms.Label label6;

    private System.Windows.Forms.Label label1;

    private System.Windows.Forms.LinkLabel label3;

    private System.Windows.Forms.LinkLabel goToForumLink;

    private System.Windows.Forms.Label label4;

    private LinkLabel viewOpenComparisonReportInBrowserLink;

    private System.Windows.Forms.Button okB;

    private System.Windows.Forms.Button cancelB;

    private System.Windows.Forms.Label licenseFL;

    private System.Windows.Forms.Label label7;

    private Label isUpdateAvailableC;

    private Label label5;
    private ComboBox serverCB;
    private LinkLabel DownloadFromProductPageLink;

    #endregion


}
