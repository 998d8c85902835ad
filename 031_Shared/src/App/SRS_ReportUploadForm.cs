/*
 * Runs a modal progress dialog that uploads report definition files to a Reporting Services server
 * on a worker thread while the UI thread stays responsive. StartSRSConfig stores the server,
 * folder, data source and credential settings, then shows the dialog, whose Load handler sizes the
 * progress bar and starts CreateSRSConfig on a new thread. The worker connects, configures a data
 * source per MSSQL2000* subfolder and uploads each subfolder's .rdl files, pushing status,
 * progress and errors back through the Change* helpers, which marshal to the UI thread. Cancel
 * sets a flag the worker polls between steps, and the OK button closes the dialog with OK only
 * once the worker has set m_IsReady.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.SqlWizard.SharedData.Common;
using EllaVanLib;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Threading;

namespace EllaVan.SqlWizard.SharedData.SRS
{
    public partial class ReportUploadForm : Form
    {
        /// <summary>
        /// Delegate shapes let each UI helper re-invoke itself on the control's thread when called
        /// from the worker.
        /// </summary>
        private delegate void DelegateChangeMarqueeText(string text);
        private delegate void DelegateChangeButtonState(bool state, bool text);
        private delegate void DelegateChangeExceptionConsoleText(string text);
        private delegate void DelegateIncreaseProgressBar(int filesUploaded);

        /// <summary>
        /// Progress bar maximum: the .rdl file count plus three steps (initialize, connect,
        /// completion).
        /// </summary>
        private int m_NumOfFilesCount;
        /// <summary>
        /// Screen DPI captured in the Load handler, used to scale the collapsed and expanded window
        /// heights.
        /// </summary>
        private float cDpiX;
        private float cDpiY;

        #region Common Exception vars
        private Exception m_Except;
        private bool m_IsException;
        /// <summary>
        /// Failure details copied here on the error path, alongside m_Except and m_IsException.
        /// </summary>
        public bool m_ExFlag = false;
        public string m_ExMessage = "";
        public string m_ExStackTrace = "";
        #endregion
        /// <summary>
        /// Written by the UI thread in the button handler and read by the worker in
        /// IsCanceledCheck.
        /// </summary>
        private bool m_IsCanceled;
        /// <summary>
        /// Set by the worker only after a full upload, which lets the button close the dialog with
        /// OK instead of requesting cancellation.
        /// </summary>
        private bool m_IsReady;
        private SRS_Util m_SRS_Util;
        private string m_ConnectionString;
        private int m_CurrentFileCount;
        private bool m_UploadStatus = true;
        private string m_DataSourceName;
        private string m_FolderName;
        private string m_ReportServerURL;
        private string m_SupportPackPath;
        private string m_SQLUserName;
        private string m_SQLPassword;
       
        public ReportUploadForm()
        {
            InitializeComponent();
            // Reading Handle here forces the window handle to exist before the form is shown.
            ControlForm.DisableCloseButton(this.Handle);
        }
        public bool UploadStatus
        {
            get
            {
                return m_UploadStatus;
            }
            set
            {
                m_UploadStatus = value;
            }
        }

        public bool IsCanceled
        {
            get { return m_IsCanceled; }
        }

        public bool IsException
        {
            get { return m_IsException; }
        }

        public Exception Except
        {
            get { return m_Except; }
        }

        /// <summary>
        /// Runs on the worker thread and uploads every .rdl file under one report subfolder,
        /// checking for cancellation before each file.
        /// </summary>
        public void UploadAllReports(string rdlPath, string folderName,string dataSourceName)
        {
            // The caller passes a subfolder name with the base path removed, so concatenation
            // rebuilds the full path; for example base "C:\pack\" and "MSSQL2000_A" give
            // "C:\pack\MSSQL2000_A".
            string[] _Files = Directory.GetFiles(rdlPath + folderName, "*.rdl", SearchOption.AllDirectories);
            foreach (string _File in _Files)
            {
                if (IsCanceledCheck())
                    break;
                string _ReportName = Path.GetFileNameWithoutExtension(_File);
                // The counter starts at 2 from the Load handler, so the first file moves the bar
                // to 3, just past the connect step.
                m_CurrentFileCount++;
                ChangeMarqueeText(String.Format("Uploading report: {0}",
                    _ReportName));
                IncreaseProgressBar(m_CurrentFileCount);
                m_SRS_Util.UploadReportDefintion(
                    rdlPath + folderName+@"\",
                    _File,
                    folderName,
                    _ReportName,
                    dataSourceName
                );
            }
        }

        /// <summary>
        /// Shows the current task text, re-entering itself through Invoke when called off the UI
        /// thread; Invoke blocks the worker until the text is set.
        /// </summary>
        private void ChangeMarqueeText(string text)
        {
            if (lblMarqueeText.InvokeRequired)
            {
                DelegateChangeMarqueeText _DelegateChangeMarqueeText =
                    new DelegateChangeMarqueeText(ChangeMarqueeText);
                lblMarqueeText.Invoke(_DelegateChangeMarqueeText, new object[] { text });
            }
            else
            {
                lblMarqueeText.Text = text;
            }
        }
        private void ChangeExceptionConsoleText(string text)
        {
            if (tbException.InvokeRequired)
            {
                DelegateChangeExceptionConsoleText _DelegateChangeExceptionConsoleText =
                    new DelegateChangeExceptionConsoleText(ChangeExceptionConsoleText);
                tbException.Invoke(_DelegateChangeExceptionConsoleText, new object[] { text });
            }
            else
            {
                // Besides showing the error text, the window is grown so the error box below the
                // button becomes visible.
                tbException.Text = text;
                Height = 300;
                // Heights scale the 300-pixel base by DPI: 300 × 1.48 = 444 at 140 DPI or more,
                // 300 × 1.2 = 360 at 120 DPI or more.
                if (Convert.ToInt32(cDpiX) >= 140 ||
                    Convert.ToInt32(cDpiY) >= 140)
                {
                    Height = Convert.ToInt32(444);
                }
                else if (Convert.ToInt32(cDpiX) >= 120 ||
                    Convert.ToInt32(cDpiY) >= 120)
                {
                    Height = Convert.ToInt32(360);
                }
                else
                {
                    Height = 300;
                }
            }
        }
        /// <summary>
        /// state enables the button; text true switches it to "OK" with DialogResult.Cancel, so a
        /// click on a finished or failed dialog closes it with Cancel unless the Click handler sets
        /// OK.
        /// </summary>
        private void ChangeButtonState(bool state, bool text)
        {
            if (btnCancelOK.InvokeRequired)
            {
                DelegateChangeButtonState _DelegateChangeButtonState =
                    new DelegateChangeButtonState(ChangeButtonState);
                btnCancelOK.Invoke(_DelegateChangeButtonState, new object[] { state, text });
            }
            else
            {
                btnCancelOK.Enabled = state;
                btnCancelOK.Text = text ? "OK" : "Cancel";
                btnCancelOK.DialogResult = text ? DialogResult.Cancel : DialogResult.None;
            }
        }
        private void IncreaseProgressBar(int filesUploaded)
        {
            if (prbUploading.InvokeRequired)
            {
                DelegateIncreaseProgressBar _DelegateIncreaseProgressBar =
                    new DelegateIncreaseProgressBar(IncreaseProgressBar);
                // Invokes through the form rather than the bar; both run on the same UI thread.
                this.Invoke(_DelegateIncreaseProgressBar, new object[] { filesUploaded });
            }
            else
            {
                prbUploading.Value = filesUploaded;
            }
        }
        /// <summary>
        /// Polled by the worker between steps; when cancellation was requested it reports it and
        /// turns the button into an enabled OK so the user can close.
        /// </summary>
        private bool IsCanceledCheck()
        {
            if (m_IsCanceled)
            {
                ChangeMarqueeText("Upload canceled by user.");
                ChangeButtonState(true, true);
            }
            return m_IsCanceled;
        }
        /// <summary>
        /// Worker-thread body: initialize, connect, then configure and upload per subfolder,
        /// retrying the whole sequence after the user supplies new credentials on a 401 response.
        /// </summary>
        private void CreateSRSConfig()
        {
            DialogResult result = DialogResult.None;
            // The loop repeats only when the catch block leaves this true, which happens when the
            // user answers Yes to the credentials prompt.
            bool _TryAgain = true;
            while (_TryAgain)
            {
                try
                {
                    m_IsException = false;
                    m_Except = null;
                    UploadStatus = true;
                    // On a retry pass, the credentials dialog must run on the UI thread, so it is
                    // shown through Invoke; cancelling it keeps the previous user name and
                    // password.
                    if (result == DialogResult.Yes)
                    {
                        Invoke(new MethodInvoker(delegate
                        {
                            CredentialFormOnePass _CF = new CredentialFormOnePass(
                                "SQL Server Reporting Services Upload", string.Empty);
                            _CF.Text = "SQL Server Reporting Services Credentials";
                            _CF.BtmLabel = false;
                            _CF.WarnAboutWrongCreds = false;
                            DialogResult _Res = _CF.ShowDialog(this);
                            if (_Res == DialogResult.OK)
                            {
                                m_SQLUserName = _CF.ctrlUserName.Text;
                                m_SQLPassword = _CF.ctrlPasswd.Text;
                            }
                        }));
                        result = DialogResult.None;
                    }
                    if (result == DialogResult.None)
                    {
                        #region Get All Dirs with reports
                        // Only top-level folders whose names start with MSSQL2000 are processed;
                        // each is turned into a name relative to the support pack path.
                        string[] _dirs = Directory.GetDirectories(m_SupportPackPath, "MSSQL2000*", SearchOption.TopDirectoryOnly);
                        for (int i = 0; i < _dirs.Length; i++)
                        {
                            _dirs[i] = _dirs[i].Replace(m_SupportPackPath, "");
                        }
                        #endregion
                        ChangeMarqueeText("Initializing...");
                        m_SRS_Util = new SRS_Util();
                        // Progress steps 1 and 2 mark initialization and connection; file uploads
                        // continue from 3.
                        IncreaseProgressBar(1);
                        if (IsCanceledCheck())
                            break;
                        ChangeMarqueeText("Connecting to SQL Server.");
                        m_SRS_Util.Connect(
                            m_ReportServerURL,
                            m_SQLUserName,
                            m_SQLPassword);
                        if (IsCanceledCheck())
                            break;
                        IncreaseProgressBar(2);
                        foreach (string item in _dirs)
                        {
                            m_SRS_Util.DirFlg = false;
                            ChangeMarqueeText("Configuring new Datasource.");
                            m_SRS_Util.ConfigureDataSource(
                              m_DataSourceName,
                              item,
                              m_FolderName,
                              m_ConnectionString,
                              m_SQLUserName,
                              m_SQLPassword
                            );
                            // return leaves both the subfolder loop and the retry loop, so no
                            // completion state is set after a cancel.
                            if (IsCanceledCheck())
                                return;
                            ChangeMarqueeText("Uploading reports");
                            UploadAllReports(
                            m_SupportPackPath,
                            item,
                            m_DataSourceName
                            );

                        }
                        ChangeMarqueeText("Upload Complete");
                        // Filling the bar to its maximum marks completion; with 4 files, the
                        // maximum of 7 is reached here after values 1 through 6.
                        IncreaseProgressBar(m_NumOfFilesCount);
                        ChangeButtonState(true, true);
                        m_IsReady = true;
                    }
                    _TryAgain = false;
                }
                catch (Exception _ex)
                {
                    // Only web errors get special handling; an HTTP 401 response offers a retry
                    // with new credentials.
                    WebException _WebException = _ex as WebException;
                    if (_WebException != null)
                    {
                        var _Response = (HttpWebResponse)_WebException.Response;
                        Trace.TraceError("Web Exception: " + _WebException.Message);
                        Trace.TraceError("Stack Trace: " + _WebException.StackTrace);
                        if (_Response != null && _Response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // The Yes/No prompt is shown on the UI thread and its answer flows
                            // back to the worker; Yes leaves _TryAgain set so the loop repeats
                            // with the credentials dialog.
                            result = (DialogResult)Invoke(new Func<DialogResult>(() => MessageBox.Show(this, "To continue, you need to provide SQL Server Reporting Services credentials. \r\n" +
                            "Try again now?", "Upload Reports to SQL Server", MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1)));

                        }
                        // A No answer, or any web error other than 401, falls through to the same
                        // failure handling used for non-web exceptions.
                        if (result == DialogResult.No || result == DialogResult.None)
                        {
                            ChangeMarqueeText("Upload Reports to SQL Server");
                            IncreaseProgressBar(m_NumOfFilesCount);
                            ChangeExceptionConsoleText(_ex.Message);
                            ChangeButtonState(true, true);
                            m_IsReady = false;
                            m_ExFlag = true;
                            m_ExMessage = _ex.Message;
                            m_ExStackTrace = _ex.StackTrace;
                            UploadStatus = false;
                            m_Except = _ex;
                            m_IsException = true;
                           
                            _TryAgain = false;
                            if (m_SRS_Util != null)
                                m_SRS_Util.Dispose();
                        }
                    }
                    else
                    {
                        // Failure path: fills the bar, shows and records the exception, switches
                        // the button to OK and ends the loop.
                        ChangeMarqueeText("Upload Reports to SQL Server");
                        IncreaseProgressBar(m_NumOfFilesCount);
                        ChangeExceptionConsoleText(_ex.Message);
                        ChangeButtonState(true, true);
                        m_IsReady = false;
                        m_ExFlag = true;
                        m_ExMessage = _ex.Message;
                        m_ExStackTrace = _ex.StackTrace;
                        UploadStatus = false;
                        m_Except = _ex;
                        m_IsException = true;
                        _TryAgain = false;
                        if (m_SRS_Util != null)
                            m_SRS_Util.Dispose();
                    }
                }
            }
        }

       /// <summary>
       /// Must be called instead of ShowDialog directly, because the Load handler reads the support
       /// pack path stored here; returns true when the dialog ends with OK, which the button
       /// handler sets once the upload has finished.
       /// </summary>
       public bool StartSRSConfig(IWin32Window parent, string serverURL,string folderName, string dataSourceName, string rdlFilesPath, string connectionString,string userName,string password)
       {
           m_IsReady = false;
           m_IsCanceled = false;

           m_ReportServerURL = serverURL;
           m_FolderName = folderName;
           m_DataSourceName = dataSourceName;
           m_SupportPackPath = rdlFilesPath;
           m_SQLUserName = userName;
           m_SQLPassword = password;
           m_ConnectionString = connectionString;

           
           return (ShowDialog(parent) == DialogResult.OK);
       }

        /// <summary>
        /// Runs on the UI thread; before completion a click only disables the button and raises the
        /// flag the worker polls.
        /// </summary>
        private void btnCancelOK_Click(object sender, EventArgs e)
        {
            if (m_IsReady)
            {
                Close();
                DialogResult = DialogResult.OK;
                return;
            }
            btnCancelOK.Enabled = false;
            m_IsCanceled = true;
        }

        /// <summary>
        /// Measures DPI, sets a collapsed height that hides the error box, sizes the progress bar
        /// and starts the worker thread.
        /// </summary>
        private void ReportUploadForm_Load(object sender, EventArgs e)
        {
            Graphics _Graphics = this.CreateGraphics();
            cDpiX = _Graphics.DpiX;
            cDpiY = _Graphics.DpiY;
            _Graphics.Dispose();
            // Collapsed heights scale 160 by the same factors as the expanded ones: 160 × 1.2 =
            // 192 and 160 × 1.48 = 236.8, rounded to 237.
            Height = 160;
            if (Convert.ToInt32(cDpiX) >= 140 ||
                Convert.ToInt32(cDpiY) >= 140)
            {
                Height = Convert.ToInt32(236.8);
            }
            else if (Convert.ToInt32(cDpiX) >= 120 ||
                Convert.ToInt32(cDpiY) >= 120)
            {
                Height = Convert.ToInt32(192.0);
            }
            else
            {
                Height = 160;
            }
            // Counts .rdl files in every subfolder of the support pack path to size the progress
            // bar.
            string[] _Files = Directory.GetFiles(m_SupportPackPath, "*.rdl", SearchOption.AllDirectories);
            prbUploading.Value = 0;
            m_NumOfFilesCount = _Files.Length + 3;
            prbUploading.Maximum = m_NumOfFilesCount;
            // Starting at 2 lines up file progress after the initialize and connect steps.
            m_CurrentFileCount = 2;
            btnCancelOK.Enabled = true;
            btnCancelOK.Text = "Cancel";
            Thread _Thread = null;
            // The worker is started after the progress settings above are in place, since it reads
            // m_NumOfFilesCount and m_CurrentFileCount.
            _Thread = new Thread(new ThreadStart(CreateSRSConfig));
            _Thread.Start();
        }

        /// <summary>
        /// Wired to FormClosing but leaves the event arguments untouched, so closing is never
        /// blocked here.
        /// </summary>
        private void onFormShown(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Disposes designer-created components when disposing managed resources, then lets the
        /// base form release the window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
