using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using EllaVan.SqlWizard.CommonWizard;
using EllaVan.SqlWizard.CommonWizard.Pages;
using EllaVan.SqlWizard.SharedData.Common;
using EllaVan.SqlWizard.SharedData.Database;
using EllaVan.SqlWizard.SharedData.SRS;
using EllaVanLib;
using EllaVanLib.WizardFramework;
using sessioninterfaces.Tests;
using Xunit;
using static EllaVan.SqlWizard.Tests.WizardDriver;

namespace EllaVan.SqlWizard.Tests
{
    public class WizardTests
    {
        private const string DatabaseSettings = "Database Settings";

        [Fact]
        public void TheWizardRefusesAnEmptyServerABadReportServerUrlAndAServerThatDoesNotAnswer()
        {
            using (TestProduct product = new TestProduct())
            {
                bool configured = true;
                List<string> messages = Drive(() => configured = new SqlWizard(null).Run(product.Id), sheet =>
                {
                    Assert.IsType<SelectSQLServerInstancePage>(sheet.ActivePage);
                    Assert.False(IsEnabled(sheet, "Back"));
                    Assert.False(IsEnabled(sheet, "Finish"));
                    Find<RadioButton>(sheet, "_radioBtnYes").Checked = true;
                    Click(sheet, "Next");

                    ConfiguringPage page = Assert.IsType<ConfiguringPage>(sheet.ActivePage);
                    Assert.Equal(Environment.MachineName.ToLower() + "\\SQLEXPRESS", page.tbServer.Text);
                    Assert.Equal("http://" + Environment.MachineName + "/ReportServer_SQLEXPRESS", page.tbRS.Text);
                    Assert.True(page.cbIntegrated.Checked);
                    Assert.False(page.tbDb.Visible);

                    page.tbServer.Text = string.Empty;
                    Click(sheet, "Next");
                    Assert.Same(page, sheet.ActivePage);

                    page.tbServer.Text = "127.0.0.1,1";
                    page.tbRS.Text = "reportserver";
                    Click(sheet, "Next");
                    Assert.Same(page, sheet.ActivePage);

                    page.tbRS.Text = "http://127.0.0.1:1/ReportServer";
                    Click(sheet, "Next");
                    Assert.Same(page, sheet.ActivePage);

                    Click(sheet, "Back");
                    Assert.IsType<SelectSQLServerInstancePage>(sheet.ActivePage);
                    Click(sheet, "Cancel");
                });

                Assert.False(configured);
                Assert.Equal(3, messages.Count);
                Assert.Equal("Please specify server name.", messages[0]);
                Assert.Equal("URL has a not correct format.", messages[1]);
                Assert.NotEmpty(messages[2]);
                Assert.Null(DB_Utils.GetRegistryDBSetting(DatabaseSettings, product.Id, "server"));
            }
        }

        [Fact]
        public void AProductWizardAsksForTheDatabaseAndTheRetention()
        {
            using (TestProduct product = new TestProduct())
            {
                SqlWizardConfig config = new SqlWizardConfig();
                config.DbVersion = OlapDbVersion.Version13;
                config.ProductId = ProductIds.ChangeReporter;
                config.IsShowRetention = true;
                config.IsCommonWizard = false;
                config.RegistryPathToWrite = product.Id + "\\task";

                List<string> messages = Drive(() => new SqlWizard(null).Run(config), sheet =>
                {
                    Find<RadioButton>(sheet, "_radioBtnYes").Checked = true;
                    Click(sheet, "Next");
                    ConfiguringPage page = Assert.IsType<ConfiguringPage>(sheet.ActivePage);
                    Assert.True(page.tbDb.Visible);
                    Assert.Equal("EllaVan " + product.Id, page.tbDb.Text);
                    Assert.True(page.cbStoreRecEnabled.Visible);

                    page.tbDb.Text = string.Empty;
                    Click(sheet, "Next");
                    Assert.Same(page, sheet.ActivePage);
                    Click(sheet, "Cancel");
                });

                Assert.Equal(new[] { "Please specify Database name." }, messages);
            }
        }

        [Fact]
        public void AProductConfiguresItsDatabaseThroughDbUtils()
        {
            using (TestProduct product = new TestProduct())
            {
                bool configured = true;
                Drive(() => configured = DB_Utils.ConfigureDB(DatabaseSettings, product.Id, false, ProductIds.ChangeReporter, OlapDbVersion.Version13, null, false), sheet =>
                {
                    ConfiguringPage page = Assert.IsType<ConfiguringPage>(sheet.ActivePage);
                    Assert.True(page.tbDb.Visible);
                    Assert.False(page.cbStoreRecEnabled.Visible);
                    Assert.False(IsEnabled(sheet, "Back"));
                    Click(sheet, "Cancel");
                });
                Assert.False(configured);
            }
        }

        [Fact]
        public void TheSavedSettingsAreWhereTheProductsAndTheSettingsDialogReadThem()
        {
            using (TestProduct product = new TestProduct())
            {
                // The page saves once SQL Server has accepted the settings; no SQL Server is here, so the saving
                // step the page hands to its logic worker is called directly.
                using (DatabaseConfigDialog dialog = new DatabaseConfigDialog(product.Id))
                {
                    dialog.WizardConfig.IsCommonWizard = false;
                    dialog.WizardConfig.IsShowRetention = true;
                    ConfiguringPage page = ConfiguringPage.GetConfigurationPage(dialog, true);
                    page.tbServer.Text = "dbhost\\INST";
                    page.tbDb.Text = "Audit";
                    page.cbIntegrated.Checked = false;
                    page.tbUser.Text = "auditor";
                    page.tbPwd.Text = "s3cret";
                    page.tbRS.Text = "http://dbhost/ReportServer_INST";
                    page.tbRM.Text = "http://dbhost/Reports_INST";
                    page.cbStoreRecEnabled.Checked = true;
                    page.tbStoreRecDays.Value = 30;
                    typeof(ConfiguringPage).GetMethod("SaveConnectionSettings", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);
                }

                Assert.Equal("Data Source=dbhost\\INST;Database=Audit;user id=auditor;password=s3cret;Connect Timeout=15;",
                    DB_Utils.GetDBConnectString(DatabaseSettings, product.Id));
                Assert.NotEqual("s3cret", DB_Utils.GetDBPassword(DatabaseSettings, product.Id));
                Assert.Equal(0, DB_Utils.GetShowDBConfigureDialog(DatabaseSettings, product.Id));
                Assert.True(DB_Utils.GetAREnabled(DatabaseSettings, product.Id));
                Assert.Equal("http://dbhost/Reports_INST", DB_Utils.GetDBReportManager(DatabaseSettings, product.Id));
                Assert.Equal("30", DB_Utils.GetRegistryDBSetting(DatabaseSettings, product.Id, "retention_days"));

                DialogResult edited = DialogResult.None;
                Drive(() =>
                {
                    using (DatabaseConfigDialog dialog = new DatabaseConfigDialog(null, product.Id))
                    {
                        dialog.CheckIsWizardConfigured = true;
                        edited = dialog.Run();
                    }
                }, sheet =>
                {
                    ConfiguringPage page = Assert.IsType<ConfiguringPage>(sheet.ActivePage);
                    Assert.Equal("dbhost\\INST", page.tbServer.Text);
                    Assert.False(page.cbIntegrated.Checked);
                    Assert.Equal("auditor", page.tbUser.Text);
                    Assert.Equal("s3cret", page.tbPwd.Text);
                    Assert.Equal("http://dbhost/ReportServer_INST", page.tbRS.Text);
                    Click(sheet, "Cancel");
                });
                Assert.Equal(DialogResult.Cancel, edited);
            }
        }

        [Fact]
        public void WithoutSqlServerTheWizardChecksThePrerequisitesOfTheSetupAndListsTheMissingOnes()
        {
            using (TestProduct product = new TestProduct())
            using (StringWriter trace = new StringWriter())
            {
                TextWriterTraceListener listener = new TextWriterTraceListener(trace);
                Trace.Listeners.Add(listener);
                bool configured = true;
                try
                {
                    Drive(() => configured = new SqlWizard(null).Run(product.Id), sheet =>
                    {
                        Find<RadioButton>(sheet, "_radioBtnNot").Checked = true;
                        Click(sheet, "Next");
                        ErrorResultPage page = Assert.IsType<ErrorResultPage>(sheet.ActivePage);
                        Assert.True(Find<LinkLabel>(page, "linkFramework").Visible);
                        Assert.False(IsEnabled(sheet, "Back"));
                        Assert.False(IsEnabled(sheet, "Cancel"));
                        Click(sheet, "Finish");
                    });
                }
                finally
                {
                    Trace.Listeners.Remove(listener);
                }

                Assert.False(configured);
                listener.Flush();
                Assert.Contains("- Microsoft Windows Installer 3.1 is not installed.", trace.ToString());
                Assert.Contains("- Microsoft PowerShell 1.0 is not installed.", trace.ToString());
            }
        }

        [Fact]
        public void TheInstallerFileIsCheckedThenRunAndItsFailureShown()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (TestProduct product = new TestProduct())
            {
                try
                {
                    List<string> messages = Drive(() =>
                    {
                        using (CommonSqlWizard wizard = new CommonSqlWizard(null, product.Id))
                        {
                            wizard.RemovePage(0);
                            wizard.AddPage(new SelectInstallationTypePage(wizard));
                            WelcomePage.TheAfterLastPageForDynamicSetup = new WizardPage();
                            wizard.AddPage(WelcomePage.TheAfterLastPageForDynamicSetup);
                            wizard.Start(null);
                        }
                    }, sheet =>
                    {
                        string installer = Path.Combine(folder, "setup.exe");
                        File.WriteAllText(installer, "#!/bin/sh\nexit 3\n");
                        using (FileStream file = File.OpenWrite(installer))
                            file.SetLength(((CommonSqlWizard)sheet).LogicWorker.GetInstallerSize());
                        Process.Start("chmod", "+x \"" + installer + "\"").WaitForExit();
                        string other = Path.Combine(folder, "other.exe");
                        File.WriteAllText(other, "not an installer");

                        Find<RadioButton>(sheet, "_radioBtnUseDistributionFile").Checked = true;
                        Click(sheet, "Next");
                        TextBox path = Find<TextBox>(sheet, "_txtFileName");
                        path.Text = other;
                        Click(sheet, "Next");
                        Assert.IsType<SelectInstallationTypePage>(sheet.ActivePage);

                        path.Text = installer;
                        Click(sheet, "Next");
                        WaitFor(() => sheet.ActivePage is ErrorResultPage);
                        Assert.Equal("The SQL Server setup has finished with error 3.", Find<TextBox>(sheet.ActivePage, "textBoxMainText").Text);
                        Click(sheet, "Finish");
                    });

                    Assert.Equal(new[] { "You haven't specified any file.", "The file you specified is not the SQL Server 2012 Express installer." }, messages);
                }
                finally
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void TheReportUploadKeepsItsDialogOpenUntilItsWorkerHasStoppedThenItsButtonClosesIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "MSSQL2000Reports"));
            File.WriteAllText(Path.Combine(folder, "MSSQL2000Reports", "Changes.rdl"), "<Report />");
            // A report server that takes the connection and answers only when the test lets it: it then drops it.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            ManualResetEvent answer = new ManualResetEvent(false);
            bool asked = false;
            Thread serverThread = new Thread(() =>
            {
                using (TcpClient client = server.AcceptTcpClient())
                {
                    asked = true;
                    answer.WaitOne(TimeSpan.FromSeconds(60));
                }
                server.Stop();
            });
            serverThread.IsBackground = true;
            serverThread.Start();
            try
            {
                bool uploaded = true;
                Exception failure = null;
                using (ReportUploadForm upload = new ReportUploadForm())
                {
                    new DialogWatcher().Run(() => uploaded = upload.StartSRSConfig(null,
                        "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/ReportServer", "Product", "Product DataSource",
                        folder + Path.DirectorySeparatorChar, "Data Source=dbhost;Initial Catalog=Audit", string.Empty, string.Empty), form =>
                    {
                        Button button = Find<Button>(form, "btnCancelOK");
                        try
                        {
                            WaitFor(() => asked);
                            Assert.Equal("Cancel", button.Text);
                            button.PerformClick();
                            Assert.Equal(DialogResult.None, form.DialogResult);
                            Assert.False(button.Enabled);

                            answer.Set();
                            WaitFor(() => button.Enabled);
                            Assert.Equal("OK", button.Text);
                            button.PerformClick();
                            Assert.Equal(DialogResult.Cancel, form.DialogResult);
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                            answer.Set();
                            form.DialogResult = DialogResult.Abort;
                        }
                    });
                }
                if (failure != null)
                    ExceptionDispatchInfo.Capture(failure).Throw();
                Assert.False(uploaded);
            }
            finally
            {
                answer.Set();
                Directory.Delete(folder, true);
            }
        }
    }
}
