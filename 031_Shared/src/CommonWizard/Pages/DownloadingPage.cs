/*
 * Wizard page that downloads the installer into the user's temp folder. On activation it offers to
 * reuse a file that is already downloaded, checks free space on the temp drive, and then starts a
 * BackgroundWorker. The worker's DownloadUrl runs a blocking test download and, if that fails,
 * tries proxy settings from the registry or from a proxy dialog shown on the UI thread. When the
 * worker reports true, the completed handler starts an asynchronous file download, and that
 * download's completion handler moves on to an InstallationPage or an ErrorResultPage. The flags
 * pageInProgress, needTransferPage and secondErrorPage hold back those page changes while a Yes/No
 * confirmation box is open, and ProcessInterruption carries them out if the user answers No.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Windows.Forms;
using EllaVan.SqlWizard;
using EllaVan.SqlWizard.WizardFramework;
using EllaVanLib.WizardFramework;
using System.Net;
using EllaVan.SqlWizard.SharedData.Common;
using EllaVan.SqlWizard.SharedData.Proxy;
using Res = EllaVan.SqlWizard.CommonWizard.Res;

namespace EllaVan.SqlWizard.CommonWizard.Pages
{
    public class DownloadingPage : SQLWizardPage
    {

        #region Private fields

        /// <summary>
        /// Proxy dialog reused across retries; after each OK, ProcessExtendedSettingEdit reads its
        /// Settings, tests them, and writes them to the registry.
        /// </summary>
        private readonly ProxyCredentials _proxyCredentials = new ProxyCredentials();
        private readonly BackgroundWorker bgPrerequisitesWorker = new BackgroundWorker();
        private IContainer components;
        private Label downloadingStatusLabel;
        /// <summary>
        /// Full path of the installer under the temp folder, set by Initialize; it is both the
        /// download target and the path handed to InstallationPage.
        /// </summary>
        private string locationOnDisk = string.Empty;
        private ProgressBar progressBar1;
        private Panel panelTitle;
        private Label titleLabelAuthenticationPage;
        /// <summary>
        /// Expected installer size in bytes, used as the denominator of the progress percentage.
        /// </summary>
        private int totalSize;
        private string urlForDownloading = string.Empty;
        /// <summary>
        /// The one next page this page creates, either an InstallationPage or an ErrorResultPage;
        /// once it is set, later transitions reuse it, so the first kind created wins.
        /// </summary>
        private WizardPage wizardPage;
        /// <summary>
        /// Created on the worker thread in DownloadUrl and reused for the test download, the real
        /// file download and cancellation.
        /// </summary>
        private WebClient webClient;
        /// <summary>
        /// Set when the user confirms the interruption; both completion handlers then return
        /// without changing pages.
        /// </summary>
        private bool isCanceled;
        /// <summary>
        /// True only while the confirmation box is open; completion handlers skip page changes
        /// while it is set.
        /// </summary>
        private bool pageInProgress;
        /// <summary>
        /// Set when the download finished; if that happened while the box was open, answering No
        /// moves on to installation.
        /// </summary>
        private bool needTransferPage;
        /// <summary>
        /// Set when the credential check failed; if the box was open at that time, answering No
        /// opens the error page.
        /// </summary>
        private bool secondErrorPage;

        #endregion

        #region Constructors

        public DownloadingPage(WizardSheet wizard) : base(wizard)
        {
            InitializeDataForDownload();
            InitializeComponent();
            // Must run after InitializeComponent because it writes to downloadingStatusLabel;
            // InitializeDataForDownload has already loaded the URL and size.
            Initialize();
            // Handlers are attached once here, so every activation reuses the same worker and
            // handlers.
            bgPrerequisitesWorker.DoWork += bgPrerequisitesWorker_DoWork;
            bgPrerequisitesWorker.RunWorkerCompleted += bgPrerequisitesWorker_RunWorkerCompleted;
        }

        #endregion

        #region Overridden Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer

        private void InitializeComponent()
        {
            this.downloadingStatusLabel = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.panelTitle = new System.Windows.Forms.Panel();
            this.titleLabelAuthenticationPage = new System.Windows.Forms.Label();
            this.panelTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // downloadingStatusLabel
            // 
            this.downloadingStatusLabel.AutoSize = true;
            this.downloadingStatusLabel.Location = new System.Drawing.Point(16, 101);
            this.downloadingStatusLabel.Name = "downloadingStatusLabel";
            this.downloadingStatusLabel.Size = new System.Drawing.Size(179, 13);
            this.downloadingStatusLabel.TabIndex = 4;
            this.downloadingStatusLabel.Text = "Downloading Microsoft SQL Server";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(20, 121);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(463, 23);
            this.progressBar1.TabIndex = 3;
            // 
            // panelTitle
            // 
            this.panelTitle.BackColor = System.Drawing.Color.White;
            this.panelTitle.Controls.Add(this.titleLabelAuthenticationPage);
            this.panelTitle.Location = new System.Drawing.Point(0, 0);
            this.panelTitle.Name = "panelTitle";
            this.panelTitle.Size = new System.Drawing.Size(500, 53);
            this.panelTitle.TabIndex = 78;
            // 
            // titleLabelAuthenticationPage
            // 
            this.titleLabelAuthenticationPage.AutoSize = true;
            this.titleLabelAuthenticationPage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabelAuthenticationPage.Location = new System.Drawing.Point(17, 11);
            this.titleLabelAuthenticationPage.Name = "titleLabelAuthenticationPage";
            this.titleLabelAuthenticationPage.Size = new System.Drawing.Size(231, 16);
            this.titleLabelAuthenticationPage.TabIndex = 0;
            this.titleLabelAuthenticationPage.Text = "Downloading Microsoft SQL Server Installer";
            // 
            // DownloadingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.panelTitle);
            this.Controls.Add(this.downloadingStatusLabel);
            this.Controls.Add(this.progressBar1);
            this.Name = "DownloadingPage";
            this.Size = new System.Drawing.Size(500, 370);
            this.panelTitle.ResumeLayout(false);
            this.panelTitle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Going back and cancelling share the same confirmation flow; only the message differs.
        /// </summary>
        public override bool OnPrevious()
        {
            return ProcessInterruption(GenericResource.Confirm_interrupt_during_install_process);
        }

        public override bool OnCancel()
        {
            return ProcessInterruption(GenericResource.Confirm_interrupt_instalation);
        }

        /// <summary>
        /// Returns true to let navigation go ahead. When this page is not active, no box is shown
        /// and true is returned. On Yes the download is cancelled; on No, any page change held back
        /// while the box was open is carried out (a finished download takes priority over a failed
        /// check) and navigation is refused.
        /// </summary>
        private bool ProcessInterruption(string message)
        {
            if (Wizard.ActivePage == this)
            {
                // Raised around the modal box so background completions hold back their page
                // changes instead of navigating underneath the dialog.
                pageInProgress = true;
                DialogResult res = MessageBox.Show(message,
                    GenericResource.Caption_name_Installation_Wizard,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);
                pageInProgress = false;
                if (res == DialogResult.Yes)
                {
                    isCanceled = true;
                    webClient.CancelAsync();
                    return true;
                }
                if (res == DialogResult.No && needTransferPage)
                {
                    TransitonToInstallation();
                    return false;
                }
                if (res == DialogResult.No && secondErrorPage)
                {
                    SetupThirdErrorResultPage();
                    return false;
                }
                return false;
            }
            return true;
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Cleared on each activation so a cancel from an earlier visit does not block this
            // run.
            isCanceled = false;
            
            // If a downloaded file already exists and the user accepts it, the download is skipped
            // and the wizard goes straight to installation using locationOnDisk.
            if (SQLWizard.LogicWorker.CheckAlreadyDownloadedFile())
                if (MessageBox.Show(GenericResource.Confirm_use_already_downloaded_file,
                        GenericResource.Caption_name_Installation_Wizard, MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    if (wizardPage == null)
                    {
                        wizardPage = new InstallationPage(Wizard, locationOnDisk);
                        Wizard.AddNextPage(wizardPage);
                    }
                    Wizard.OnNext();
                    return;
                }
            
            // Check free space on disk
            DriveInfo[] drives = DriveInfo.GetDrives();

            // Only the drive whose root is a prefix of the temp path is checked; for example, a
            // temp path under C:\Users matches the root C:\. Free space exactly equal to the
            // installer size also counts as too little.
            foreach (DriveInfo drive in drives)
            {
                if (Path.GetTempPath().StartsWith(drive.RootDirectory.FullName))
                {
                    if (drive.AvailableFreeSpace <= SQLWizard.LogicWorker.GetInstallerSize())
                    {
                        SetupErrorResultPage(String.Format(GenericResource.Error_no_space_available_on_disk, drive.AvailableFreeSpace, SQLWizard.LogicWorker.GetInstallerSize()));
                        return;
                    }
                }
            }

            // DownloadUrl runs off the UI thread, and its bool result is delivered to
            // bgPrerequisitesWorker_RunWorkerCompleted.
            bgPrerequisitesWorker.RunWorkerAsync();
        }
        #endregion

        #region Private methods
        private void Initialize()
        {
            downloadingStatusLabel.Text = GenericResource.Message_info_about_current_operation;

            locationOnDisk = Path.Combine(Path.GetTempPath(), SQLWizard.LogicWorker.GetInstallerName());

        }

        /// <summary>
        /// Creates the installation page only if no next page exists yet, then advances the wizard.
        /// </summary>
        private void TransitonToInstallation()
        {
            if (wizardPage == null)
            {
                wizardPage = new InstallationPage(Wizard, locationOnDisk);
                Wizard.AddNextPage(wizardPage);
            }
            Wizard.OnNext();
        }

        /// <summary>
        /// Runs on the UI thread after DownloadUrl. A true result starts the asynchronous file
        /// download. A false result or any exception sets secondErrorPage and opens the error page,
        /// unless the confirmation box is open, in which case a No answer opens it later.
        /// </summary>
        private void bgPrerequisitesWorker_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (isCanceled) return;

                // If DoWork threw, reading e.Result rethrows that error, and the catch below
                // handles it the same way as a false result.
                if ((bool)e.Result == true)
                {
                    downloadingStatusLabel.Text = GenericResource.Message_downloading_please_wait;
                    // Progress and completion arrive through the lambdas that DownloadUrl
                    // registered on this same webClient.
                    webClient.DownloadFileAsync(new Uri(urlForDownloading), locationOnDisk);
                }
                else
                {
                    secondErrorPage = true;

                    //секция нужна для того чтобы запустить сообщение о
                    //невладении пакетом, только после того как вызчитается диалог на ввод аккаунта. 
                    //В данной секции запускается диалог на нажатие кнопок Yes  No при закрывании мастера. 
                    if (!pageInProgress)
                    {
                        SetupThirdErrorResultPage();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error while check download credentials: " + ex.Message);
                secondErrorPage = true;

                if (!pageInProgress)
                {
                    SetupThirdErrorResultPage();
                }
            }
        }

        /// <summary>
        /// Shows the incorrect-account error; if a next page was already created, that page is
        /// kept. Any page recorded in WelcomePage.TheAfterLastPageForDynamicSetup is removed from
        /// the wizard and the reference cleared before advancing.
        /// </summary>
        private void SetupThirdErrorResultPage()
        {
            if (wizardPage == null)
            {
                wizardPage = new ErrorResultPage(Wizard, GenericResource.Incorrect_Account);
                Wizard.AddNextPage(wizardPage);
            }
            if(WelcomePage.TheAfterLastPageForDynamicSetup != null)
            {
                Wizard.RemovePage(WelcomePage.TheAfterLastPageForDynamicSetup);
                WelcomePage.TheAfterLastPageForDynamicSetup = null;
            }
            Wizard.OnNext();

        }

        /// <summary>
        /// Same flow as SetupThirdErrorResultPage but with a message from the caller, used for
        /// disk-space and download errors.
        /// </summary>
        private void SetupErrorResultPage(String message)
        {
            if (wizardPage == null)
            {
                wizardPage = new ErrorResultPage(Wizard, message);
                Wizard.AddNextPage(wizardPage);
            }
            if (WelcomePage.TheAfterLastPageForDynamicSetup != null)
            {
                Wizard.RemovePage(WelcomePage.TheAfterLastPageForDynamicSetup);
                WelcomePage.TheAfterLastPageForDynamicSetup = null;
            }
            Wizard.OnNext();
        }
        
        /// <summary>
        /// Runs on the worker thread; the bool returned by DownloadUrl becomes e.Result.
        /// </summary>
        private void bgPrerequisitesWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            e.Result = DownloadUrl();
        }

        private void InitializeDataForDownload()
        {
            InitializeCredentials();
            InitializeUrl();
        }
        
        private void InitializeCredentials()
        {
            _proxyCredentials.TopTextLabel = GenericResource.Message_proxy;
        }

        private void InitializeUrl()
        {
            urlForDownloading = SQLWizard.LogicWorker.GetLinkSQLServer();
            totalSize = SQLWizard.LogicWorker.GetInstallerSize();
        }

        /// <summary>
        /// Returns true once the test download succeeds, possibly after proxy setup. Returns false
        /// when the user cancels the proxy dialog or a non-connection error occurs. Next is
        /// disabled through Invoke because this runs on the worker thread.
        /// </summary>
        private bool DownloadUrl()
        {
            Invoke(new MethodInvoker(ChangeBackButtonState));
            bool needLoop = false;

            webClient = new WebClient();
            // Starts with the current user's credentials; SetProxyInformation turns them off when
            // a proxy is applied.
            webClient.UseDefaultCredentials = true;

            while (!needLoop)
            {
                try
                {
                    // Blocking test download of the link; the returned data is discarded, and only
                    // success or the exception matters.
                    webClient.DownloadData(GenericResource.Link_to_install_SQL_server_2005);

                    // Attached only after a successful test, right before the loop ends, so there
                    // is one set of handlers per WebClient. Progress comes from the file length on
                    // disk: for example, 50 MB written of a 200 MB totalSize gives 25.
                    webClient.DownloadProgressChanged += (s, arg) => 
                        {
                            var f2 = new FileInfo(locationOnDisk);

                            if (f2.Exists)
                            {
                                double value = ((double)f2.Length / (double)totalSize) * 100;
                                progressBar1.Value = (int)value;
                            }
                        };

                    // Ignores a cancelled run. On error it opens the error page with the raw
                    // message, which ErrorResultPage.ChangeTextError may translate. On success it
                    // sets needTransferPage and goes to installation, unless the confirmation box
                    // is open.
                    webClient.DownloadFileCompleted += (s, arg) =>
                    {
                        if (isCanceled)
                            return;

                        if (arg.Error != null)
                        {
                            Trace.TraceError("Error while download installer: " + arg.Error.Message);
                            if (!pageInProgress)
                            {
                                SetupErrorResultPage(arg.Error.Message);
                            }
                            return;
                        }

                        needTransferPage = true;

                        if (!pageInProgress)
                        {
                            TransitonToInstallation();
                        }
                    };

                    needLoop = true;
                }
                catch (Exception ex)
                {
                    // Only connection failures, recognised by substrings in the exception message,
                    // lead to proxy handling; any other error ends with false.
                    if (ex.Message.Contains(GenericResource.Statement_about_unavilable_http) ||
                        ex.Message.Contains(GenericResource.Statement_about_unavailable_host) ||
                        ex.Message.Contains(GenericResource.Statement_about_host_name_could_not_resolve))
                    {
                        ProxySettings settings = new ProxySettings();
                        
                        // Proxy values stored earlier are tried first with one more test download;
                        // the dialog appears only if that also fails with a connection error.
                        if (settings.LoadFromRegistry())
                        {
                            //Розширені налаштування збережені в реєстрі але сервіс не доступний для ресурсів Microsoft
                            //через викоритання наборожених значнь поля користувач/домен
                            SetProxyInformation(settings);
                            
                            try
                            {
                                webClient.DownloadData(GenericResource.Link_to_install_SQL_server_2005);
                            }
                            catch (Exception ex2)
                            {
                                //значення збережені в реєстрі доступні для користуацького інтерфейсу, але не доступні для даной конфігурації web-сервісу
                                if (ex2.Message.Contains(GenericResource.Statement_about_unavilable_http) ||
                                    ex2.Message.Contains(GenericResource.Statement_about_unavailable_host) ||
                                    ex2.Message.Contains(GenericResource.Statement_about_host_name_could_not_resolve))
                                {
                                    // When this returns true, needLoop is still false, so the loop
                                    // runs the test download again through the newly applied
                                    // proxy.
                                    if (!ProcessExtendedSettingEdit())
                                    {
                                        return false;
                                    }
                                }

                            }
                        }
                        else //Новий запуски якщо значення в реєстрі відсутні
                        {
                            if (!ProcessExtendedSettingEdit())
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        //інший тип помилки
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Shows the proxy dialog on the UI thread until a test request through the entered proxy
        /// succeeds (returns true) or the user cancels (returns false). Each failed attempt shows a
        /// warning and reopens the dialog.
        /// </summary>
        private bool ProcessExtendedSettingEdit()
        {
            while (true)
            {
                if ((DialogResult)Invoke(new Func<DialogResult>(() => _proxyCredentials.ShowDialog(this))) == DialogResult.Cancel)
                {

                    return false;

                }

                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GenericResource.Link_to_install_SQL_server_2005);

                    request.Proxy = new WebProxy(_proxyCredentials.Settings.PrxyAddress, _proxyCredentials.Settings.PrxyPort);
                    string domain = string.Empty;

                    string[] loginParts = _proxyCredentials.Settings.PrxyUserLogin.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

                    if (loginParts.Length == 2)
                    {
                        domain = loginParts[0];
                        _proxyCredentials.Settings.PrxyUserLogin = loginParts[1];
                    }

                    if (_proxyCredentials.Settings.PrxyUseAuthorization)
                    {
                        request.Proxy.Credentials = new NetworkCredential(_proxyCredentials.Settings.PrxyUserLogin, _proxyCredentials.Settings.PrxyUserPassword, domain);
                    }

                    var response = (HttpWebResponse)request.GetResponse();

                    // This runs inside the outer try, so if opening the key throws, the attempt
                    // counts as a failed connection and the dialog reopens.
                    var CurrentKey = CommonUtils.GetOrCreateWorkedRegistryKey(string.Empty, string.Empty);

                    response.Close();

                    try
                    {
                        // Domain and user are joined again before storing, so the registry keeps
                        // the form the user typed.
                        if (!string.IsNullOrEmpty(domain))
                        {
                            _proxyCredentials.Settings.PrxyUserLogin = string.Format(@"{0}\{1}", domain,
                                _proxyCredentials.Settings.PrxyUserLogin);
                        }

                        _proxyCredentials.Settings.StoreToRegistry();

                        // The dialog's never-remind checkbox is saved with the settings; registry
                        // failures are only traced and do not stop the proxy from being applied.
                        CurrentKey.SetValue(Res.Constant.Parameter_name_ignored_notifacation_agree_for_proxy, _proxyCredentials.cbNeverRemind.Checked);
                        CurrentKey.Close();

                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError("Error while save proxy setting in Windows Registry: " + ex);
                    }
                    // Applies the tested settings to webClient so DownloadUrl's next test download
                    // goes through the proxy.
                    SetProxyInformation(_proxyCredentials.Settings);
                    return true;
                }
                catch
                {
                    Invoke(new MethodInvoker(() => MessageBox.Show(this, Res.Warning.Warning_unable_connect_to_server,
                                    Res.Warning.Warning_unable_connect_to_server, MessageBoxButtons.OK, MessageBoxIcon.Error)));
                }
            }
        }
        
        /// <summary>
        /// When GetProxy returns null, webClient keeps its current settings, including default
        /// credentials.
        /// </summary>
        private void SetProxyInformation(ProxySettings ps)
        {
            WebProxy proxyInformation = ps.GetProxy();
            if (proxyInformation != null)
            {
                webClient.UseDefaultCredentials = false;
                webClient.Proxy = proxyInformation;
                webClient.Proxy.Credentials = proxyInformation.Credentials;
            }
        }
        /// <summary>
        /// Disables the Next button while downloading; DownloadUrl calls it through Invoke from the
        /// worker thread.
        /// </summary>
        private void ChangeBackButtonState()
        {
            Wizard.EnableButton(NavButtonType.Next, false);
        }
        #endregion
    }
   
}
