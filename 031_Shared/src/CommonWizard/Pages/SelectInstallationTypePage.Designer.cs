using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EllaVan.SqlWizard.CommonWizard.Pages
{
    public class SelectInstallationTypePage : SQLWizardPage
    {
        public static bool IsDownloading;

        string _fileName = string.Empty;

        private EllaVanLib.WizardFramework.WizardPage _wizardNextPage;

        #region Designer

        private IContainer _components;

        private RadioButton _radioBtnDownload;
        private RadioButton _radioBtnUseDistributionFile;
        private Button _btnPushFile;
        private TextBox _txtFileName;
        private Panel _panelTop;
        private Label _labelTop;

        public SelectInstallationTypePage(EllaVanLib.WizardFramework.WizardSheet wizard)
          : base(wizard)
        {
            InitializeComponent();
            _radioBtnDownload.Text = string.Format(_radioBtnDownload.Text, SQLWizard.LogicWorker.Title);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null)) _components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            _radioBtnUseDistributionFile = new RadioButton();
            _radioBtnDownload = new RadioButton();
            _btnPushFile = new Button();
            _txtFileName = new TextBox();
            _panelTop = new Panel();
            _labelTop = new Label();
            _panelTop.SuspendLayout();
            SuspendLayout();
            // 
            // _radioBtnUseDistributionFile
            // 
            _radioBtnUseDistributionFile.AutoSize = true;
            _radioBtnUseDistributionFile.Location = new System.Drawing.Point(14, 106);
            _radioBtnUseDistributionFile.Name = "_radioBtnUseDistributionFile";
            _radioBtnUseDistributionFile.Size = new System.Drawing.Size(156, 17);
            _radioBtnUseDistributionFile.TabIndex = 47;
            _radioBtnUseDistributionFile.Text = "Use SQL server installer path";
            _radioBtnUseDistributionFile.UseVisualStyleBackColor = true;
            _radioBtnUseDistributionFile.CheckedChanged += (sender, args) =>
                                                               {
                                                                   _txtFileName.Enabled = _radioBtnUseDistributionFile.Checked;
                                                                   _btnPushFile.Enabled = _radioBtnUseDistributionFile.Checked;
                                                               }; 
            // 
            // _radioBtnDownload
            // 
            _radioBtnDownload.AutoSize = true;
            _radioBtnDownload.Checked = true;
            _radioBtnDownload.Location = new System.Drawing.Point(14, 77);
            _radioBtnDownload.Name = "_radioBtnDownload";
            _radioBtnDownload.Size = new System.Drawing.Size(90, 17);
            _radioBtnDownload.TabIndex = 46;
            _radioBtnDownload.TabStop = true;
            _radioBtnDownload.Text = "Download {0}";
            _radioBtnDownload.UseVisualStyleBackColor = true;
            // 
            // _btnPushFile
            // 
            _btnPushFile.Enabled = false;
            _btnPushFile.Location = new System.Drawing.Point(446, 128);
            _btnPushFile.Name = "_btnPushFile";
            _btnPushFile.Size = new System.Drawing.Size(25, 20);
            _btnPushFile.TabIndex = 50;
            _btnPushFile.Text = "...";
            _btnPushFile.UseVisualStyleBackColor = true;
            _btnPushFile.Click += (sender, args) =>
                                      {
                                          var openFileDialog = new OpenFileDialog();
                                          if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                                          {
                                              _txtFileName.Text = openFileDialog.FileName;
                                          }
                                          else
                                          {
                                              return;
                                          }
                                          _fileName = openFileDialog.FileName;
                                      };
            // 
            // _txtFileName
            // 
            _txtFileName.Enabled = false;
            _txtFileName.Location = new System.Drawing.Point(33, 128);
            _txtFileName.Name = "_txtFileName";
            _txtFileName.Size = new System.Drawing.Size(407, 20);
            _txtFileName.TabIndex = 49;
            _txtFileName.TextChanged += OnTextChanged;
            // 
            // _panelTop
            // 
            _panelTop.BackColor = System.Drawing.Color.White;
            _panelTop.Controls.Add(_labelTop);
            _panelTop.Location = new System.Drawing.Point(0, 0);
            _panelTop.Name = "_panelTop";
            _panelTop.Size = new System.Drawing.Size(500, 53);
            _panelTop.TabIndex = 75;
            // 
            // _labelTop
            // 
            _labelTop.AutoSize = true;
            _labelTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold,
                                                    System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _labelTop.Location = new System.Drawing.Point(17, 11);
            _labelTop.Name = "_labelTop";
            _labelTop.Size = new System.Drawing.Size(136, 16);
            _labelTop.TabIndex = 0;
            _labelTop.Text = "Select installation type";
            // 
            // SelectInstallationTypePage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(_panelTop);
            Controls.Add(_btnPushFile);
            Controls.Add(_txtFileName);
            Controls.Add(_radioBtnUseDistributionFile);
            Controls.Add(_radioBtnDownload);
            Name = "SelectInstallationTypePage";
            Size = new System.Drawing.Size(500, 370);
            _panelTop.ResumeLayout(false);
            _panelTop.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #endregion

        void OnTextChanged(object sender, EventArgs e)
        {
            _fileName = _txtFileName.Text;
        }

        public override bool OnNext()
        {
            if (_radioBtnDownload.Checked || SQLWizard.LogicWorker.CheckInstallerFile(_fileName))
            {
                if (_wizardNextPage == null)
                {
                    _wizardNextPage = GoToNextPage();
                    Wizard.AddNextPage(_wizardNextPage);
                }
                return base.OnNext();
            }
            else
            {
                return false;
            }
        }

        public override void OnActivated()
        {
            if (_wizardNextPage != null)
            {
                Wizard.RemovePage(_wizardNextPage);
            }
            else
            {
                return;
            }
            _wizardNextPage = null;
        }

        EllaVanLib.WizardFramework.WizardPage GoToNextPage()
        {
            IsDownloading = _radioBtnDownload.Checked;
            return !IsDownloading ? new InstallationPage(Wizard, _fileName) : new DownloadingPage(Wizard);
        }
    }
}
