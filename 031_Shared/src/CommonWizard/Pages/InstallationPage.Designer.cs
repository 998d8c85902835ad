using System;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace EllaVan.SqlWizard.CommonWizard.Pages
{
    public class InstallationPage : SQLWizardPage
    {
        private IContainer _components;

        Label _label;
        Panel _panel;
        Label _label1;
        ProgressBar _progressBar;

        private readonly string _path = string.Empty;
        private string _error = string.Empty;

        private bool _installationIsSuccessful = true;
        private bool _active = true;

        public InstallationPage(EllaVanLib.WizardFramework.WizardSheet wizard, string path)
          : base(wizard)
        {
            _path = path;
            InitializeComponent();
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null)) _components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _label = new Label();
            _panel = new Panel();
            _label1 = new Label();
            _progressBar = new ProgressBar();
            _panel.SuspendLayout();
            SuspendLayout();
            // 
            // _label
            // 
            _label.AutoSize = true;
            _label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold,
                                                 System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            _label.Location = new System.Drawing.Point(17, 11);
            _label.Name = "_label";
            _label.Size = new System.Drawing.Size(203, 16);
            _label.TabIndex = 0;
            _label.Text = "Please wait. Installing SQL server...";
            // 
            // _panel
            // 
            _panel.BackColor = System.Drawing.Color.White;
            _panel.Controls.Add(_label);
            _panel.Location = new System.Drawing.Point(0, 0);
            _panel.Name = "_panel";
            _panel.Size = new System.Drawing.Size(500, 53);
            _panel.TabIndex = 79;
            // 
            // _label1
            // 
            _label1.AutoSize = true;
            _label1.Location = new System.Drawing.Point(17, 101);
            _label1.Name = "_label1";
            _label1.Size = new System.Drawing.Size(158, 13);
            _label1.TabIndex = 82;
            _label1.Text = "This process requires a while...";
            // 
            // _progressBar
            // 
            _progressBar.Location = new System.Drawing.Point(20, 121);
            _progressBar.Name = "_progressBar";
            _progressBar.RightToLeft = RightToLeft.Yes;
            _progressBar.Size = new System.Drawing.Size(465, 23);
            _progressBar.Style = ProgressBarStyle.Marquee;
            _progressBar.TabIndex = 81;
            // 
            // InstallationPage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(_label1);
            Controls.Add(_progressBar);
            Controls.Add(_panel);
            Name = "InstallationPage";
            Size = new System.Drawing.Size(500, 370);
            _panel.ResumeLayout(false);
            _panel.PerformLayout();
            ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public override void OnActivated()
        {
            var thread = new Thread(Installing);
            thread.Start();
        }

        private static string GetProcessLaucherBasePath()
        {
            string basePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (basePath.EndsWith("\\")) return basePath;

            basePath += "\\"; //common case
            return basePath;
        }

        private bool ExecuteElevationProcess(string file, string args, ref int errorCode)
        {
            bool result;
            Trace.TraceInformation("Start elevation process: " + SQLWizard.Title + " " + Environment.NewLine + args);
            string tempFileName = Path.GetTempFileName();
            try
            {
                if ((file.IndexOf(' ') != -1) && !file.StartsWith("\""))
                {
                    file = "\"" + file + "\"";
                }
                var info = new ProcessStartInfo(GetProcessLaucherBasePath() + "ProcessLauncher.exe");
                info.Arguments = "-resultfile " + "\"" + tempFileName + "\"" + " " + "\"" + file + "\"" + " " + args;
                
                var process = new Process {StartInfo = info};
                process.Start();
                process.WaitForExit();
                int returnCode = process.ExitCode;
                Trace.TraceInformation("Temporaty result: " + returnCode);
                result = returnCode == 0;
                try
                {
                    Trace.TraceInformation("Start read operation result file: " + tempFileName);
                    using (var reader = new StreamReader(tempFileName))
                    {
                        string line = reader.ReadLine();
                        Trace.TraceInformation("Temporaty result: " + line);
                        errorCode = Convert.ToInt32(line);
                        while ((line = reader.ReadLine()) != null)
                        {
                            Trace.TraceInformation("Message: " + line);
                        }
                    }
                }
                catch (System.Exception exc)
                {
                    Trace.TraceInformation("There is a problem with working with the file: " + exc.Message);
                }
            }
            catch (System.Exception exception)
            {
                Trace.TraceInformation("Introduced UAC: " + exception.Message);
                result = false;
            }
            File.Delete(tempFileName);
            return result;
        }


        void Installing()
        {
            _active = true;

            Invoke(new MethodInvoker(() =>
                                         {
                                             Wizard.EnableButton(EllaVanLib.WizardFramework.NavButtonType.Next, false);
                                             Wizard.EnableButton(EllaVanLib.WizardFramework.NavButtonType.Previous, false);
                                             Wizard.EnableButton(EllaVanLib.WizardFramework.NavButtonType.Cancel, false);
                                         }));


            try
            {
                var info = new ProcessStartInfo(_path);
                info.Arguments = SQLWizard.LogicWorker.GetInstallerArgs();

                if (new System.Collections.Generic.List<string>(info.Verbs).Contains("runas"))
                {
                    info.Verb = "runas";
                    info.UseShellExecute = true;
                }

                int processExitCode = 0;
                DateTime date = DateTime.Now;
                if (!ExecuteElevationProcess(_path, info.Arguments, ref processExitCode))
                {
                    var process = new Process {StartInfo = info};
                    Trace.TraceInformation("Start process: " + SQLWizard.Title +" " + Environment.NewLine + process.StartInfo.Arguments);
                    process.Start();
                    process.WaitForExit();

                    processExitCode = process.ExitCode;
                }


                if (processExitCode != 0)
                {
                    _installationIsSuccessful = false;
                    SQLWizard.LogicWorker.GetInstallationError(ref _error, date);
                    if (string.IsNullOrEmpty(_error))
                    {
                        _error = string.Format(Loc.Process_has_finished_with_error_tcl_Error_number_d, processExitCode);
                    }
                    if (processExitCode == 5)
                        _error = Loc.Error5your_account_has_no_admin_rights;

                    Trace.TraceError("Installation process has finished with error: " + _error);
                }
            }
            catch (System.ComponentModel.Win32Exception exception)
            {
                Trace.TraceError("Installation process has stopped with error: " + exception);

                _error = SelectInstallationTypePage.IsDownloading ? Loc.downloadingPage_downloading_unexpected_error : exception.Message;
                _installationIsSuccessful = false;
            }
            catch (Exception exception)
            {
                Trace.TraceError("Installation process has stopped with error: " + exception);
                _error = exception.Message;
                _installationIsSuccessful = false;
            }


            Trace.TraceInformation("Installation status: " + !_installationIsSuccessful);

            var checkErrCode = 0;
            string err;
            bool installed = RequirementsChecker.IsDbIsAlreadyInstalled(ref checkErrCode, out err);
            if (installed)
            {
                if (!_installationIsSuccessful)
                {
                    Trace.TraceInformation("SQL Server is installed, but installation reported about error.");
                }
            }
            else
            {
                if (checkErrCode == 0) Trace.TraceError("SQL Server is NOT installed (code = 0): " + err);
                if (string.IsNullOrEmpty(_error)) _error = Loc.SQLServerIsNotInstalled;
            }

            _installationIsSuccessful = installed || _installationIsSuccessful;
            Trace.TraceInformation("Installed status: " + installed);

            _active = false;
            Invoke(new MethodInvoker(() =>
                                         {
                                             Wizard.AddNextPage(GoToNextPage());

                                             if (!_installationIsSuccessful
                                                 && WelcomePage.TheAfterLastPageForDynamicSetup != null)
                                             {
                                                 Wizard.RemovePage(WelcomePage.TheAfterLastPageForDynamicSetup);
                                                 WelcomePage.TheAfterLastPageForDynamicSetup = null;
                                                 Wizard.OnNext();
                                             }
                                             else
                                             {
                                                 Wizard.OnNext();
                                             }
                                         }));
        }

        public override bool OnCancel()
        {
            return !_active;
        }

        EllaVanLib.WizardFramework.WizardPage GoToNextPage()
        {
            return _installationIsSuccessful
                       ? ConfiguringPage.GetConfigurationPage(Wizard, false)
                       : new ErrorResultPage(Wizard, _error);
        }
    }
}
