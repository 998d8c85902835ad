/*
 * Holds a WinForms dialog that collects an account, password, local path and network path for a
 * file-server connection, plus helpers that ship with it. The dialog keeps the last accepted
 * values in public fields, mirrors them into text boxes, tints fields whose values differ, and
 * copies the boxes back only when the OK click passes validation. Its Verify button probes a web
 * service on each server found for the configured UNC path, first over HTTP and then over HTTPS,
 * and then checks that a folder exists on that server. The same file has a line-based omit list, a
 * pair holder for share content and a dumper, and a session record that sorts by generation time.
 * TRACE is defined so the Trace.TraceInformation and TraceWarning calls here stay compiled in,
 * since those methods are conditional on that symbol.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.IO;
using System.Security.Principal;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.ServiceProcess;
using System.ComponentModel;
using System.Net.Mail;
using System.Xml.Schema;
using System.Runtime.Serialization.Formatters.Binary;
using System.Management;
using System.Runtime.CompilerServices;
using System.Configuration.Install;
using System.Configuration.Internal;
using System.Security.Cryptography;
using System.Windows.Forms.Design;
using sessioninterfaces;
using System.Diagnostics.CodeAnalysis;
using DirectorySearcher = System.DirectoryServices.DirectorySearcher;

using System.DirectoryServices;
using EllaVanLib;
using CollectEngineLib;
using FSCRLib.ShareAnalysis;
using System.Data.SqlClient;
using FileSystemRights = System.Security.AccessControl.FileSystemRights;

using System.Collections.Concurrent;
using System.DirectoryServices.Protocols;
using System.Runtime.Remoting.Messaging;



namespace FSCRLib
{
    public class NetAppSettings : Form
    {

        private IContainer components;
        private Button btnCancel;
        private Button btnOk;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private TextBox lLogin;
        private TextBox lPassword;
        private TextBox lFullPath;
        private TextBox lSharePath;
        private Label label5;
        private Label label6;
        private Label label7;
        private Button btnVerify;
        private Label label8;
        /// <summary>
        /// Callers set this before Verify is clicked; it is the only path handed to
        /// ConvertToUncPath, so leaving it empty gives the share lookup an empty input.
        /// </summary>
        public string UNCPath = string.Empty;
        public string Login = "domain\\login";
        public string Password = string.Empty;
        public string FullPath = @"C:\SourceData";
        public string SharePath = @"\\localhost\SourceData";
        public bool IsDiffLogin = true;
        public bool IsDiffPassword = true;
        public bool IsDiffFullPath = true;
        public bool IsDiffSharePath = true;
        /// <summary>
        /// This is the outcome callers read, separate from the form's own DialogResult. LoadConfig
        /// sets it from whether the stored password could be read, and the OK click sets it to OK
        /// after validation passes.
        /// </summary>
        public DialogResult Result = DialogResult.Cancel;
        /// <summary>
        /// Back colour that marks a box whose value is not shared by every item being edited. Each
        /// box's TextChanged handler turns the box white again and clears its IsDiff flag.
        /// </summary>
        private Color diffColor = Color.SlateGray;

        public NetAppSettings()
        {

            InitializeComponent();
        }

        public void LoadConfig(CTaskInfo.ServerShare ss)
        {
            // Empty values from the share keep the current field, so the defaults declared above
            // survive. Assigning the text boxes afterwards raises TextChanged when the text really
            // changes, and that clears the matching IsDiff flags.
            Login = !string.IsNullOrEmpty(ss.Login) ? ss.Login : Login;
            FullPath = !string.IsNullOrEmpty(ss.FullPath) ? ss.FullPath : FullPath;
            SharePath = !string.IsNullOrEmpty(ss.SharePath) ? ss.SharePath : SharePath;
            lLogin.Text = Login;
            lFullPath.Text = FullPath;
            lSharePath.Text = SharePath;
            try
            {
                // The private-data key is a localized prefix, an underscore and the server name.
                // SavePassword builds the key the same way, so the two must stay in step or a
                // saved password will not be found.
                LSA_Utils LSAU = new LSA_Utils(LocalizedMessages.Message06() + "_" + ss.serverName);
                Password = LSAU.ReadPrivateData();
                Result = DialogResult.OK;
            }
            catch (Exception)
            {
                // Any failure to read the stored password is reported only through Result being
                // Cancel. Password keeps whatever it held before.
                Result = DialogResult.Cancel;
            }
        }


        public void LoadConfig(string login, string fullPath, string sharePath, bool IsDiffLogin, bool IsDiffFullPath, bool IsDiffSharePath)
        {
            Login = !string.IsNullOrEmpty(login) ? login : Login;
            FullPath = !string.IsNullOrEmpty(fullPath) ? fullPath : FullPath;
            SharePath = !string.IsNullOrEmpty(sharePath) ? sharePath : SharePath;
            // The texts are assigned before the flags and colours on purpose. Setting Text fires
            // the TextChanged handlers, which turn the boxes white and clear the flags, so doing
            // it in the other order would wipe out the diff marking.
            lLogin.Text = Login;
            lFullPath.Text = FullPath;
            lSharePath.Text = SharePath;
            this.IsDiffLogin = IsDiffLogin;
            this.IsDiffFullPath = IsDiffFullPath;
            this.IsDiffSharePath = IsDiffSharePath;
            if (IsDiffLogin)
            {
                lLogin.BackColor = diffColor;
            }
            else
            {
                lLogin.BackColor = Color.White;
            }
            if (IsDiffFullPath)
            {
                lFullPath.BackColor = diffColor;
            }
            else
            {
                lFullPath.BackColor = Color.White;
            }
            if (IsDiffSharePath)
            {
                lSharePath.BackColor = diffColor;
            }
            else
            {
                lSharePath.BackColor = Color.White;
            }
            // The password box is always tinted, because the password is never loaded into it
            // here.
            lPassword.BackColor = diffColor;
        }

        public void EnableVerifyButton(bool enabled)
        {

            btnVerify.Enabled = enabled;
        }

        public void SavePassword(string server)
        {
            LSA_Utils LSAU = new LSA_Utils(LocalizedMessages.Message06() + "_" + server);
            // Writes the Password field, not the text box, so it stores only what the last
            // successful OK click copied in.
            LSAU.SavePrivateData(this.Password);
        }

        /// <summary>
        /// Save button click handler
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (ValidateControls())
            {
                Login = lLogin.Text;
                Password = lPassword.Text;
                FullPath = lFullPath.Text;
                SharePath = lSharePath.Text;
                // Only Result and the fields change here. The button itself is set to return
                // Cancel to ShowDialog, so callers must read Result, not the ShowDialog return
                // value.
                Result = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(LocalizedMessages2.GetMessageGw(), LocalizedMessages2.GetMessageHv(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // WinForms assigns the button's DialogResult to the form before raising Click.
                // Resetting it to None here keeps the dialog open so the user can fill in the
                // empty fields.
                DialogResult = DialogResult.None;
            }
        }

        private bool ValidateControls()
        {
            // Every one of the four boxes must be non-empty. Whitespace-only text still passes.
            return !string.IsNullOrEmpty(lLogin.Text)
                && !string.IsNullOrEmpty(lPassword.Text)
                && !string.IsNullOrEmpty(lFullPath.Text)
                && !string.IsNullOrEmpty(lSharePath.Text);
        }

        /// <summary>
        /// Runs the whole check once per server node. It shows one message about web service access
        /// and one about the data folder for each server, and shows nothing at all if the share
        /// lookup fails or returns no nodes.
        /// </summary>
        private void VerifyButton_Click(object sender, EventArgs e)
        {
            List<string> allSharePaths = null;
            List<FSCRLib.ShareAnalysis.SharePath> sharePathList = null;

            string allpaths = "";
            ShareHelper shareh = new ShareHelper();

            List<string> uncPathList = new List<string>();
            uncPathList.Add(shareh.ConvertToUncPath(UNCPath));


            List<Node> serverDataList = new List<Node>();
            try
            {
                List<string> allSh = new List<string>();
                allSharePaths = allSh;
                // BuildSharePaths fills allSharePaths through the list it is passed, and that list
                // is then only traced. sharePathList feeds both arguments of
                // GetPossibleSecurityLogLocation below.
                sharePathList = shareh.BuildSharePaths(uncPathList, allSharePaths);

                foreach (string path in allSharePaths)
                {
                    allpaths = path;
                    Tracer.TraceFormatInfo("   Path:{0}", new object[] { allpaths });
                }
                serverDataList = shareh.GetPossibleSecurityLogLocation(shareh.BuildNodeList(sharePathList), sharePathList);

            }
            catch (Exception ex)
            {

                // A lookup failure is only traced. serverDataList then stays the empty list
                // created above, so the loop that follows shows no messages.
                Tracer.TraceFormatInfo("   Path:{0}", new object[] { ex });
            }
            foreach (Node serverData in serverDataList)
            {
                string server = serverData.ServerData.ServerName;

                string result = "";
                var wr = new WebClient();
                MessageBoxIcon icon = MessageBoxIcon.None;
                try
                {
                    // The probe uses the text typed into the boxes, not the saved fields, so
                    // unsaved edits can be tested. Any HTTP failure sets icon to Error, and that
                    // triggers the HTTPS retry below.
                    var uri = "http://" + server + "/servicefilescr/fsdataservice.asmx";

                    wr.Credentials = new NetworkCredential(lLogin.Text, lPassword.Text);
                    wr.DownloadString(uri);

                    result = string.Format(LocalizedStrings.ResourceString21(), server);
                    icon = MessageBoxIcon.Information;
                }
                catch (WebException ex)
                {
                    if (ex.Response is HttpWebResponse)
                    {
                        var response = (HttpWebResponse)ex.Response;

                        var statusCode = response.StatusCode;

                        // A 401 gets its own message. Other HTTP status codes share one message,
                        // and failures with no HTTP response share another.
                        switch (statusCode)
                        {
                            case HttpStatusCode.Unauthorized:
                                result = string.Format(LocalizedStrings.ResourceString02(), server);
                                Trace.TraceInformation(result + " exception:" + ex.ToString());
                                icon = MessageBoxIcon.Error;
                                break;
                            default:
                                result = string.Format(LocalizedStrings.ResourceString12(), server);
                                Trace.TraceInformation(result + " exception:" + ex.ToString());
                                icon = MessageBoxIcon.Error;
                                break;
                        }
                    }
                    else
                    {
                        result = string.Format(LocalizedStrings.ResourceString13(), server);
                        Trace.TraceInformation(result + " exception:" + ex.ToString());
                        icon = MessageBoxIcon.Error;

                    }
                }
                catch (Exception ex)
                {
                    result = string.Format(LocalizedStrings.ResourceString13(), server);
                    Trace.TraceInformation(result + " exception:" + ex.ToString());
                    icon = MessageBoxIcon.Error;
                }

                if (icon == MessageBoxIcon.Error)
                {
                    // The process-wide certificate callback is swapped only for this HTTPS
                    // attempt. The finally block restores the previous callback even when the
                    // request throws, so other connections in the process keep their own
                    // validation.
                    RemoteCertificateValidationCallback prevCallback = ServicePointManager.ServerCertificateValidationCallback;
                    try
                    {
                        var uri = "https://" + server + "/servicefilescr/fsdataservice.asmx";

                        wr.Credentials = new NetworkCredential(lLogin.Text, lPassword.Text);
                        ServicePointManager.ServerCertificateValidationCallback = FSSnapFunctions.ApproveServerCertificate;

                        wr.DownloadString(uri);

                        // On success this replaces the HTTP error text, so only the HTTPS outcome
                        // is shown. If HTTPS also fails, its error replaces the HTTP one.
                        result = string.Format(LocalizedStrings.ResourceString22(), server);

                        icon = MessageBoxIcon.Information;
                    }
                    catch (WebException ex)
                    {
                        if (ex.Response is HttpWebResponse)
                        {
                            var response = (HttpWebResponse)ex.Response;

                            var statusCode = response.StatusCode;

                            switch (statusCode)
                            {
                                case HttpStatusCode.Unauthorized:
                                    result = string.Format(LocalizedStrings.ResourceString02(), server);
                                    Trace.TraceInformation(result + " exception:" + ex.ToString());
                                    icon = MessageBoxIcon.Error;
                                    break;
                                default:
                                    result = string.Format(LocalizedStrings.ResourceString12(), server);
                                    Trace.TraceInformation(result + " exception:" + ex.ToString());
                                    icon = MessageBoxIcon.Error;
                                    break;
                            }
                        }
                        else
                        {
                            result = string.Format(LocalizedStrings.ResourceString13(), server);
                            Trace.TraceInformation(result + " exception:" + ex.ToString());
                            icon = MessageBoxIcon.Error;

                        }
                    }
                    catch (Exception ex)
                    {
                        result = string.Format(LocalizedStrings.ResourceString13(), server);
                        Trace.TraceInformation(result + " exception:" + ex.ToString());
                        icon = MessageBoxIcon.Error;
                    }
                    finally
                    {
                        ServicePointManager.ServerCertificateValidationCallback = prevCallback;
                    }


                }
                // The clicked button, passed as sender, becomes the owner window of the message
                // box.
                MessageBox.Show((IWin32Window)sender, result, LocalizedStrings.ResourceString30(), MessageBoxButtons.OK, icon);

                // Builds the folder to check by prefixing the server name with two backslashes
                // onto the parent of the typed network path. The default result is the success
                // message with the Information icon.
                var fileResult = @"\\" + server + Win32Unicode.FileInfoU.GetParent(lSharePath.Text);
                result = string.Format(LocalizedStrings.ResourceString19(), fileResult);
                icon = MessageBoxIcon.Information;
                try
                {
                    var dirInfo = new Win32Unicode.FileInfoU(fileResult);

                    if (!dirInfo.Exists())
                    {
                        result = string.Format(LocalizedStrings.ResourceString24(), fileResult);
                        Trace.TraceInformation(result);
                        icon = MessageBoxIcon.Warning;
                    }

                }
                catch (Exception ex)
                {

                    // Both a missing folder and an exception while checking it produce the same
                    // warning text. Only the trace output tells them apart.
                    result = string.Format(LocalizedStrings.ResourceString24(), fileResult);
                    Trace.TraceInformation(result + " exception:" + ex.ToString());
                    icon = MessageBoxIcon.Warning;
                }
                MessageBox.Show((IWin32Window)sender, result, LocalizedStrings.ResourceString31(), MessageBoxButtons.OK, icon);
            }

        }

        /// <summary>
        /// The designer wires this to TextChanged, so programmatic changes to Text clear the diff
        /// state too, not only typing.
        /// </summary>
        private void LoginTextBox_TextChanged(object sender, EventArgs e)
        {
            lLogin.BackColor = Color.White;
            IsDiffLogin = false;
        }

        private void SharePathTextBox_TextChanged(object sender, EventArgs e)
        {
            lSharePath.BackColor = Color.White;
            IsDiffSharePath = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FSCRLib.NetAppSettings));

            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lLogin = new System.Windows.Forms.TextBox();
            this.lPassword = new System.Windows.Forms.TextBox();
            this.lFullPath = new System.Windows.Forms.TextBox();
            this.lSharePath = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btnVerify = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(224, 200);
            this.btnCancel.Name = "cancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler((sender, e) =>
            {
                this.lLogin.Text = Login;
                this.lFullPath.Text = FullPath;
                this.lSharePath.Text = SharePath;
            });            
            // 
            // ok
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnOk.Location = new System.Drawing.Point(143, 200);
            this.btnOk.Name = "ok";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 7;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(SaveButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(156, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Specify WSS Service settings";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(58, 13);
            this.label2.TabIndex = 35;
            this.label2.Text = "Username";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 36;
            this.label3.Text = "Password";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 98);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(229, 13);
            this.label4.TabIndex = 37;
            this.label4.Text = "Local path to File Server Change Reporter folder";
            // 
            // lLogin
            // 
            this.lLogin.BackColor = System.Drawing.SystemColors.Window;
            this.lLogin.Location = new System.Drawing.Point(112, 46);
            this.lLogin.Name = "textBox1";
            this.lLogin.Size = new System.Drawing.Size(187, 20);
            this.lLogin.TabIndex = 2;
            this.lLogin.Text = "domain\\login";
            this.lLogin.TextChanged += new System.EventHandler(LoginTextBox_TextChanged);
            // 
            // lPassword
            // 
            this.lPassword.Location = new System.Drawing.Point(112, 70);
            this.lPassword.Name = "textBox2";
            this.lPassword.PasswordChar = '*';
            this.lPassword.Size = new System.Drawing.Size(187, 20);
            this.lPassword.TabIndex = 3;
            this.lPassword.TextChanged += new System.EventHandler(
                (object sender, EventArgs e) =>
                {
                    this.lPassword.BackColor = System.Drawing.Color.White;
                    this.IsDiffPassword = false;
                });
            // 
            // lFullPath
            // 
            this.lFullPath.Location = new System.Drawing.Point(112, 116);
            this.lFullPath.Name = "fullpathTextBox";
            this.lFullPath.Size = new System.Drawing.Size(187, 20);
            this.lFullPath.TabIndex = 4;
            this.lFullPath.Text = "C:\\SourceData";
            this.lFullPath.TextChanged += new System.EventHandler(
                (object sender, EventArgs e) =>
                {
                    this.lFullPath.BackColor = System.Drawing.Color.White;
                    this.IsDiffFullPath = false;
                });
            // 
            // lSharePath
            // 
            this.lSharePath.Location = new System.Drawing.Point(113, 142);
            this.lSharePath.Name = "sharepathTextBox";
            this.lSharePath.Size = new System.Drawing.Size(186, 20);
            this.lSharePath.TabIndex = 5;
            this.lSharePath.Tag = "";
            this.lSharePath.Text = "\\\\localhost\\SourceData";
            this.lSharePath.TextChanged += new System.EventHandler(SharePathTextBox_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 119);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 13);
            this.label5.TabIndex = 43;
            this.label5.Text = "Local data path";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(18, 145);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(95, 13);
            this.label6.TabIndex = 44;
            this.label6.Text = "Network data path";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(10, 28);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(199, 13);
            this.label7.TabIndex = 1;
            this.label7.Text = "Specify account if Collector Service is used";
            // 
            // btnVerify
            // 
            this.btnVerify.Location = new System.Drawing.Point(224, 169);
            this.btnVerify.Name = "btnVerify";
            this.btnVerify.Size = new System.Drawing.Size(75, 23);
            this.btnVerify.TabIndex = 6;
            this.btnVerify.Text = "Verify";
            this.btnVerify.UseVisualStyleBackColor = true;
            this.btnVerify.Click += new System.EventHandler(VerifyButton_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(10, 174);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(178, 13);
            this.label8.TabIndex = 46;
            this.label8.Text = "Check data reading via web service";
            // 
            // NetAppSettings
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(311, 235);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.btnVerify);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lSharePath);
            this.Controls.Add(this.lFullPath);
            this.Controls.Add(this.lPassword);
            this.Controls.Add(this.lLogin);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetJobSettings";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "File Server settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }


    }

    /// <summary>
    /// Bundles a share's content with the dumper that will process it, so both can be passed along
    /// as one object.
    /// </summary>
    public class ObjectThread
    {
        public ShareContent ShareContents;
        public FSDumper dumper;

        public ObjectThread(ShareContent shareContent, FSDumper dumper)
        {
            this.ShareContents = shareContent;
            this.dumper = dumper;
        }
    }


    public class OmitStoreList
    {
        /// <summary>
        /// Filled once in the constructor and never reloaded. Changes to the settings file take
        /// effect only for new instances.
        /// </summary>
        private List<string> omitList;

        public OmitStoreList()
        {
            omitList = LoadOmitList();
        }

        private List<string> LoadOmitList()
        {
            string settingsPath = null; string exePath = null;
            List<string> result = new List<string>();
            try
            {
                exePath = System.AppDomain.CurrentDomain.BaseDirectory;
                // Trimming the trailing separator before adding one avoids a doubled separator.
                // For example, a base directory C:\App\ becomes C:\App\fsscr_settings.xml.
                settingsPath = exePath.TrimEnd(System.IO.Path.DirectorySeparatorChar);

                settingsPath += System.IO.Path.DirectorySeparatorChar + "fsscr_settings.xml";
                if (System.IO.File.Exists(settingsPath))
                {
                    using (StreamReader streamReader = new StreamReader(settingsPath))
                    {
                        string inputLine = null;
                        while ((inputLine = streamReader.ReadLine()) != null)
                        {
                            // Each line is trimmed and kept unless it is blank or starts with '#'.
                            // For example, "  # note", "" and " D:\Temp\* " yield the single entry
                            // "D:\Temp\*". Duplicate lines are kept as they are.
                            if (!(inputLine = inputLine.Trim()).StartsWith("#") && !string.IsNullOrEmpty(inputLine))
                            {
                                result.Add(inputLine.Trim());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A read error is only traced. The lines read before the failure are still
                // returned, and a missing file gives an empty list.
                Trace.TraceWarning("OmitStoreList error: " + ex.Message + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Returns true on the first pattern for which AD_Utils.IsInWildcards matches pathResource.
        /// With an empty list it is always false.
        /// </summary>
        public bool IsOmit(string pathResource)
        {
            bool result = false;
            for (int i = 0; i < omitList.Count; i++)
            {
                if (AD_Utils.IsInWildcards(pathResource, omitList[i]))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }




    /// <summary>
    /// Plain session record. Its defaults are the Raw parameter style and a non-null inner object,
    /// and all other fields start at their type defaults until set.
    /// </summary>
    public class OneSession : IChangeReporterSession, sessioninterfaces.Sessions.ISession, IComparable
    {
        private string description;
        private string name;
        private eSessionProvider provider;
        private string errorText;
        private DateTime dateTimeGenerated;
        private SessionStatus status;
        private ProviderParameterStyle parameterStyle = ProviderParameterStyle.Raw;
        private object providerInnerObject = new object();

        public OneSession()
        {
        }

        public string Name { get { return name; } set { name = value; } }
        public eSessionProvider Provider { get { return provider; } set { provider = value; } }
        public string Description { get { return description; } set { description = value; } }
        public SessionStatus Status { get { return status; } set { status = value; } }
        public string ErrorText { get { return errorText; } set { errorText = value; } }
        /// <summary>
        /// A constant value. It does not depend on the provider or on any other state.
        /// </summary>
        public string ManagedObjectType { get { return "StandOut"; } }

        public DateTime DateTimeGenerated { get { return dateTimeGenerated; } set { dateTimeGenerated = value; } }
        public ProviderParameterStyle ParameterStyle { get { return parameterStyle; } set { parameterStyle = value; } }
        public object ProviderInnerObject { get { return providerInnerObject; } set { providerInnerObject = value; } }
        /// <summary>
        /// Orders sessions by DateTimeGenerated, oldest first, against any IChangeReporterSession.
        /// Anything else, including null, throws ArgumentException, so lists being sorted must
        /// contain only such sessions.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is IChangeReporterSession)
            {
                IChangeReporterSession ocs = (IChangeReporterSession)obj;
                return DateTimeGenerated.CompareTo(ocs.DateTimeGenerated);
            }
            else { throw new System.ArgumentException("object is not a IChangeReporterSession"); }
        }
    }
}
