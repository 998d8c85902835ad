/*
 * A WinForms panel for editing NetApp filer settings that writes every edit straight into the
 * NetAppFileServerSource it holds. Each text box and the protocol combo box has a change handler
 * that copies its value into that object, so the Source getter returns the live, already-updated
 * instance. Setting Source, directly or through Initialize, copies the object's fields into the
 * controls, and those assignments fire the same handlers. The Verify button runs the injected
 * verifier on background threads, so the two-argument Initialize must run first. Report rows and
 * the reset of the controls go back to the UI thread through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.Properties;

namespace sessioninterfaces.DiscoveryControls
{
    public class NetAppSettingsUserControl : UserControl, ISharedObjectSourceUserControl
    {
        #region Private members

        private String _errorMessageCaption = "NetApp Server";
        private INetAppVerifier netAppVerifier;
        private Thread verifyThread;
        /// <summary>
        /// Created at field initialization so the combo box handler, which fires while the
        /// constructor binds its DataSource, has an object to write ConType into.
        /// </summary>
        private NetAppFileServerSource netAppSrc = new NetAppFileServerSource();

        #endregion

        public NetAppSettingsUserControl()
        {
            InitializeComponent();

            List<ConnectionProtocol> tmp = new List<ConnectionProtocol>();
            tmp.Add(new ConnectionProtocol(NetAppFileServerSource.ConnectionType.Auto, "Any (Https/Http)"));
            tmp.Add(new ConnectionProtocol(NetAppFileServerSource.ConnectionType.Https, "Https"));
            tmp.Add(new ConnectionProtocol(NetAppFileServerSource.ConnectionType.Http, "Http"));

            // DisplayMember and ValueMember are set before DataSource, so SelectedValue yields
            // ConnectionType values. Binding selects the first item, Auto.
            cboxConnectionProtocol.DisplayMember = "Name";
            cboxConnectionProtocol.ValueMember = "ConnectionTypeValue";

            cboxConnectionProtocol.DataSource = tmp;

            gridDiscoverProblems.Rows.Clear();
        }

        public String ErrorMessageCaption
        {
            get { return _errorMessageCaption; }
            set { _errorMessageCaption = value; }
        }

        /// <summary>
        /// Initilaizes verifiable usercontrol.
        /// </summary>
        /// <param name="src">Settings to display.</param>
        /// <param name="inav">Verifier used to check the settings.</param>
        public void Initialize(NetAppFileServerSource src, INetAppVerifier inav)
        {
            netAppVerifier = inav;
            Initialize(src);
        }

        /// <summary>
        /// Initilaizes verifiable usercontrol.
        /// </summary>
        /// <param name="src">Settings to display.</param>
        public void Initialize(NetAppFileServerSource src)
        {
            // A null src keeps the current source object and only resets the protocol to Auto,
            // which the combo handler writes into that object.
            if (src != null)
            {
                cboxConnectionProtocol.SelectedValue = src.ConType;
                Source = src;
            }
            else
            {
                cboxConnectionProtocol.SelectedValue = NetAppFileServerSource.ConnectionType.Auto;
            }
        }

        /// <summary>
        /// Containes application settings.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SharedObjectSource Source
        {
            get { return netAppSrc; }
            set
            {
                if (value is NetAppFileServerSource)
                {
                    netAppSrc = (NetAppFileServerSource) value;
                    String NetAppIP = String.Empty;
                    foreach (String ip in netAppSrc.NetAppFilerList)
                    {
                        NetAppIP += ip;
                        NetAppIP += ", ";
                    }
                    NetAppIP = NetAppIP.Trim(new[] {' ', ','});
                    // Assigning Text fires the host box handler, which clears NetAppFilerList and
                    // rebuilds it by splitting this text on commas. An empty list therefore comes
                    // back as one empty entry.
                    tboxNetAppHost.Text = NetAppIP;

                    // When no filer names were joined, ServerName is shown instead, and the
                    // handler then stores it as the only filer list entry.
                    if (tboxNetAppHost.Text.Trim() == String.Empty)
                    {
                        tboxNetAppHost.Text = netAppSrc.ServerName;
                    }

                    cboxConnectionProtocol.SelectedValue = netAppSrc.ConType;
                    tboxLogin.Text = netAppSrc.Login;
                    tboxSharedLogFolder.Text = netAppSrc.ShareLogPath;
                    tboxLocalLogFolder.Text = netAppSrc.LocalLogPath;

                    // The decrypted text fires the password handler, which encrypts it back into
                    // Password. With no stored password, the box keeps whatever it showed before.
                    if (!String.IsNullOrEmpty(netAppSrc.Password))
                    {
                        tboxPassword.Text = EllaVanEncription.Decrypt(netAppSrc.Password);
                    }
                }
                else if (value==null)
                {
                    // A null value is ignored, and the previous source and control contents stay
                    // as they were.
                    return;
                }
                else
                {
                    throw
                        new ArgumentException(String.Format("{0} is required",
                                                            typeof(NetAppFileServerSource).FullName));
                }
            }
        }

        public bool ValidateSource()
        {
            return true;
        }

        #region Private Methods

        #region Event Handlers

        private void btnVerify_Click(object sender, EventArgs e)
        {

            // The button label doubles as the running state: it reads Stop only while a
            // verification thread started below is running.
            if (btnVerify.Text == DiscoveryRes.Stop)
            {
                // Only the outer thread is aborted. The inner worker it was joining keeps going
                // until the verifier returns, and its result is never read.
                verifyThread.Abort();
                btnVerify.Text = DiscoveryRes.Verify;
                progressIndicator1.Hide();
                SetEnabledOnControls(true);
                return;
            }

            // The thread's final Invoke cannot run until this handler returns, so the Stop label
            // and the disabled controls set below are always in place before the thread resets
            // them.
            verifyThread = new Thread(VerifyNetAppThread);
            verifyThread.Start();
            btnVerify.Text = DiscoveryRes.Stop;
            progressIndicator1.Show();

            gridDiscoverProblems.Rows.Clear();
            SetEnabledOnControls(false);
        }


        private void tboxLogin_TextChanged(object sender, EventArgs e)
        {
            netAppSrc.Login = tboxLogin.Text;
        }

        /// <summary>
        /// Wired to tboxLocalLogFolder in InitializeComponent, so it updates LocalLogPath.
        /// </summary>
        private void tboxDomain_TextChanged(object sender, EventArgs e)
        {
            netAppSrc.LocalLogPath = tboxLocalLogFolder.Text;
        }

        #endregion

        /// <summary>
        /// Toggles every direct child except the verify button, label1, the result grid and the
        /// progress indicator. This keeps Stop clickable and results visible while the controls are
        /// disabled. Controls are matched by Name.
        /// </summary>
        private void SetEnabledOnControls(Boolean b)
        {
            foreach (Control samCtrl in Controls)
            {
                if (samCtrl.Name == btnVerify.Name ||
                    samCtrl.Name == label1.Name ||
                    samCtrl.Name == gridDiscoverProblems.Name ||
                    samCtrl.Name == progressIndicator1.Name)
                {
                    continue;
                }
                samCtrl.Enabled = b;
            }
        }

        /// <summary>
        /// Clean used resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Aborts a running verification so it does not go on to call Invoke on this control
            // after disposal.
            if (disposing && verifyThread != null && verifyThread.IsAlive)
            {
                verifyThread.Abort();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer Code

        private System.ComponentModel.IContainer components;


        private Label label1;
        private Label labelLogin;
        private TextBox tboxLocalLogFolder;
        private Button btnVerify;
        private TextBox tboxSharedLogFolder;
        private Label lbLocalLogsFolder;
        private TextBox tboxPassword;
        private Label lbComputerName;
        private Label label3;
        private Label lbPassword;
        private Label label2;
        private TextBox tboxLogin;
        private TextBox tboxNetAppHost;
        private Label label4;
        private DataGridView gridDiscoverProblems;
        private DataGridViewImageColumn IconVerifyColumn;
        private DataGridViewTextBoxColumn ResponseText;
        private ProgressIndicator progressIndicator1;
        private Label label5;
        private ComboBox cboxConnectionProtocol;



        /// <summary>
        /// Each TextChanged handler is attached after its box's default Text is assigned, so the
        /// default login and log folder texts reach netAppSrc only after the user edits them or
        /// Source is set.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.label1 = new System.Windows.Forms.Label();
            this.labelLogin = new System.Windows.Forms.Label();
            this.tboxLocalLogFolder = new System.Windows.Forms.TextBox();
            this.btnVerify = new System.Windows.Forms.Button();
            this.tboxSharedLogFolder = new System.Windows.Forms.TextBox();
            this.lbLocalLogsFolder = new System.Windows.Forms.Label();
            this.lbComputerName = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lbPassword = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tboxPassword = new System.Windows.Forms.TextBox();
            this.tboxLogin = new System.Windows.Forms.TextBox();
            this.tboxNetAppHost = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.gridDiscoverProblems = new System.Windows.Forms.DataGridView();
            this.IconVerifyColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.ResponseText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label5 = new System.Windows.Forms.Label();
            this.cboxConnectionProtocol = new System.Windows.Forms.ComboBox();
            this.progressIndicator1 = new sessioninterfaces.ProgressIndicator();
            ((System.ComponentModel.ISupportInitialize)(this.gridDiscoverProblems)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(173, 228);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(178, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "                                                ";
            // 
            // labelLogin
            // 
            this.labelLogin.AutoSize = true;
            this.labelLogin.Location = new System.Drawing.Point(21, 63);
            this.labelLogin.Name = "labelLogin";
            this.labelLogin.Size = new System.Drawing.Size(61, 13);
            this.labelLogin.TabIndex = 3;
            this.labelLogin.Text = "Login (*): ";
            // 
            // tboxLocalLogFolder
            // 
            this.tboxLocalLogFolder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tboxLocalLogFolder.Location = new System.Drawing.Point(113, 170);
            this.tboxLocalLogFolder.Name = "tboxLocalLogFolder";
            this.tboxLocalLogFolder.Size = new System.Drawing.Size(319, 20);
            this.tboxLocalLogFolder.TabIndex = 30;
            this.tboxLocalLogFolder.Text = "\\ProgramData\\EllaVan\\Exchange_Auditor\\Work";
            this.tboxLocalLogFolder.TextChanged += new System.EventHandler(this.tboxDomain_TextChanged);
            // 
            // btnVerify
            // 
            this.btnVerify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVerify.Location = new System.Drawing.Point(357, 223);
            this.btnVerify.Name = "btnVerify";
            this.btnVerify.Size = new System.Drawing.Size(75, 23);
            this.btnVerify.TabIndex = 40;
            this.btnVerify.Text = "&Verify";
            this.btnVerify.UseVisualStyleBackColor = true;
            this.btnVerify.Click += new System.EventHandler(this.btnVerify_Click);
            // 
            // tboxSharedLogFolder
            // 
            this.tboxSharedLogFolder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tboxSharedLogFolder.Location = new System.Drawing.Point(113, 196);
            this.tboxSharedLogFolder.Name = "tboxSharedLogFolder";
            this.tboxSharedLogFolder.Size = new System.Drawing.Size(319, 20);
            this.tboxSharedLogFolder.TabIndex = 31;
            this.tboxSharedLogFolder.Text = "\\\\host\\EllaVan_Exchange_Auditor_Work";
            this.tboxSharedLogFolder.TextChanged += new System.EventHandler((object s, EventArgs e) =>
            {
                netAppSrc.ShareLogPath = tboxSharedLogFolder.Text;
            });
            // 
            // lbLocalLogsFolder
            // 
            this.lbLocalLogsFolder.AutoSize = true;
            this.lbLocalLogsFolder.Location = new System.Drawing.Point(21, 90);
            this.lbLocalLogsFolder.Name = "lbLocalLogsFolder";
            this.lbLocalLogsFolder.Size = new System.Drawing.Size(56, 13);
            this.lbLocalLogsFolder.TabIndex = 5;
            this.lbLocalLogsFolder.Text = "Password:";
            // 
            // lbComputerName
            // 
            this.lbComputerName.AutoSize = true;
            this.lbComputerName.Location = new System.Drawing.Point(3, 44);
            this.lbComputerName.Name = "lbComputerName";
            this.lbComputerName.Size = new System.Drawing.Size(143, 13);
            this.lbComputerName.TabIndex = 2;
            this.lbComputerName.Text = "NetApp filer(s) hostname/IP* ";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 173);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(78, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Local log folder: ";
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.Location = new System.Drawing.Point(3, 154);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(247, 13);
            this.lbPassword.TabIndex = 8;
            this.lbPassword.Text = "    (.log files produced by NetApp filer(s) will be stored in it)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 199);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(95, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Shared log folder: ";
            // 
            // tboxPassword
            // 
            this.tboxPassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tboxPassword.Location = new System.Drawing.Point(113, 87);
            this.tboxPassword.Name = "tboxPassword";
            this.tboxPassword.PasswordChar = '*';
            this.tboxPassword.Size = new System.Drawing.Size(319, 20);
            this.tboxPassword.TabIndex = 11;
            this.tboxPassword.UseSystemPasswordChar = true;
            this.tboxPassword.TextChanged += new System.EventHandler((object s, EventArgs e) =>
                {
                    netAppSrc.Password = EllaVanEncription.Encrypt(tboxPassword.Text);
                });
            // 
            // tboxLogin
            // 
            this.tboxLogin.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tboxLogin.BackColor = System.Drawing.SystemColors.Window;
            this.tboxLogin.Location = new System.Drawing.Point(113, 60);
            this.tboxLogin.Name = "tboxLogin";
            this.tboxLogin.Size = new System.Drawing.Size(319, 20);
            this.tboxLogin.TabIndex = 10;
            this.tboxLogin.Text = "[domain\\]username";
            this.tboxLogin.TextChanged += new System.EventHandler(this.tboxLogin_TextChanged);
            // 
            // tboxNetAppHost
            // 
            this.tboxNetAppHost.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tboxNetAppHost.Location = new System.Drawing.Point(6, 16);
            this.tboxNetAppHost.Name = "tboxNetAppHost";
            this.tboxNetAppHost.Size = new System.Drawing.Size(426, 20);
            this.tboxNetAppHost.TabIndex = 1;
            this.tboxNetAppHost.TextChanged += new System.EventHandler((object s, EventArgs e) =>
                {
                    String[] tmpNetApp = tboxNetAppHost.Text.Split(',');
                    
                    netAppSrc.NetAppFilerList.Clear();
                    
                    foreach (String NetApp in tmpNetApp)
                    {
                        netAppSrc.NetAppFilerList.Add(NetApp.Trim());
                    }
                });
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(249, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Can be list of IPs/hostnames through semicolon";
            // 
            // gridDiscoverProblems
            // 
            this.gridDiscoverProblems.AllowUserToAddRows = false;
            this.gridDiscoverProblems.AllowUserToDeleteRows = false;
            this.gridDiscoverProblems.AllowUserToResizeColumns = false;
            this.gridDiscoverProblems.AllowUserToResizeRows = false;
            this.gridDiscoverProblems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridDiscoverProblems.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.gridDiscoverProblems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridDiscoverProblems.ColumnHeadersVisible = false;
            this.gridDiscoverProblems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IconVerifyColumn,
            this.ResponseText});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridDiscoverProblems.DefaultCellStyle = dataGridViewCellStyle1;
            this.gridDiscoverProblems.Location = new System.Drawing.Point(4, 252);
            this.gridDiscoverProblems.Name = "gridDiscoverProblems";
            this.gridDiscoverProblems.RowHeadersVisible = false;
            this.gridDiscoverProblems.Size = new System.Drawing.Size(428, 129);
            this.gridDiscoverProblems.TabIndex = 50;
            // 
            // IconVerifyColumn
            // 
            this.IconVerifyColumn.HeaderText = "";
            this.IconVerifyColumn.Name = "IconVerifyColumn";
            this.IconVerifyColumn.ReadOnly = true;
            this.IconVerifyColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.IconVerifyColumn.Width = 25;
            // 
            // ResponseText
            // 
            this.ResponseText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ResponseText.HeaderText = "";
            this.ResponseText.Name = "ResponseText";
            this.ResponseText.ReadOnly = true;
            this.ResponseText.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ResponseText.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 123);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(87, 13);
            this.label5.TabIndex = 17;
            this.label5.Text = "Connection type:";
            // 
            // cboxConnectionProtocol
            // 
            this.cboxConnectionProtocol.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboxConnectionProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxConnectionProtocol.FormattingEnabled = true;
            this.cboxConnectionProtocol.Location = new System.Drawing.Point(113, 120);
            this.cboxConnectionProtocol.Name = "cboxConnectionProtocol";
            this.cboxConnectionProtocol.Size = new System.Drawing.Size(319, 21);
            this.cboxConnectionProtocol.TabIndex = 20;
            this.cboxConnectionProtocol.SelectedIndexChanged += new System.EventHandler((object s, EventArgs e) =>
                {
                    this.netAppSrc.ConType = (NetAppFileServerSource.ConnectionType)cboxConnectionProtocol.SelectedValue;
                });
            // 
            // progressIndicator1
            // 
            this.progressIndicator1.AnimationSpeed = 50;
            this.progressIndicator1.AutoStart = true;
            this.progressIndicator1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.progressIndicator1.CircleColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.progressIndicator1.Location = new System.Drawing.Point(180, 264);
            this.progressIndicator1.Name = "progressIndicator1";
            this.progressIndicator1.Size = new System.Drawing.Size(76, 76);
            this.progressIndicator1.TabIndex = 16;
            this.progressIndicator1.TabStop = false;
            this.progressIndicator1.Text = "progressIndicator1";
            this.progressIndicator1.Visible = false;
            // 
            // NetAppSettingsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cboxConnectionProtocol);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.progressIndicator1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tboxNetAppHost);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelLogin);
            this.Controls.Add(this.tboxLocalLogFolder);
            this.Controls.Add(this.btnVerify);
            this.Controls.Add(this.tboxSharedLogFolder);
            this.Controls.Add(this.lbLocalLogsFolder);
            this.Controls.Add(this.tboxPassword);
            this.Controls.Add(this.lbComputerName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lbPassword);
            this.Controls.Add(this.tboxLogin);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.gridDiscoverProblems);
            this.Name = "NetAppSettingsUserControl";
            this.Size = new System.Drawing.Size(437, 384);
            ((System.ComponentModel.ISupportInitialize)(this.gridDiscoverProblems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region New interface implementation methods
        /// <summary>
        /// Verifies the entered NetApp settings on a worker thread and shows the reported problems in the grid.
        /// Shows a message box when the verification itself fails.
        /// </summary>
        private void VerifyNetAppThread()
        {
            Exception fatalEx = null;
            NetAppReport report = null;
            // The verifier runs on a second thread that this one joins. Any exception is captured
            // into fatalEx instead of ending the thread, and an Abort from Stop lands while this
            // thread waits in Join.
            Thread verifyWorker = new Thread(() =>
            {
                try
                {
                    report = netAppVerifier.VerifyNetApp(netAppSrc);
                }
                catch (Exception e)
                {
                    fatalEx = e;
                }
            });
            verifyWorker.Start();
            verifyWorker.Join();

            // report stays null when the verifier threw, so only the message box below reports
            // that case.
            if (report != null)
            {
                foreach (NetAppReportItem problem in report.ProblemList)
                {
                    DataGridViewTextBoxCell problemCode = new DataGridViewTextBoxCell();
                    problemCode.Value = problem.Text;
                    DataGridViewImageCell problemType = new DataGridViewImageCell(false);
                    
                    // Icons other than Error, Warning and Information leave the image cell without
                    // a value.
                    switch(problem.Icon)
                    {
                        case MessageBoxIcon.Error:
                            problemType.Value = Resources.error16x16;
                            break;
                        case MessageBoxIcon.Warning:
                            problemType.Value = Resources.warning16x16;
                            break;
                        case MessageBoxIcon.Information:
                            problemType.Value = Resources.information16x16;
                            break;
                    }                    
                    
                    // The cells are added in the grid's column order: the icon first, then the
                    // text.
                    DataGridViewRow problemRow = new DataGridViewRow();
                    problemRow.Cells.Add(problemType);
                    problemRow.Cells.Add(problemCode);

                    // Rows are built on this thread, but each is added on the UI thread, one
                    // Invoke per problem.
                    this.Invoke(new MethodInvoker(delegate()
                        {
                            gridDiscoverProblems.Rows.Add(problemRow);
                        }));
                }
            }
     
            // Runs whether verification succeeded or failed, restoring the Verify label and
            // re-enabling the controls before any error is shown.
            this.Invoke(new MethodInvoker(delegate()
            {
                btnVerify.Text = DiscoveryRes.Verify;
                progressIndicator1.Hide();
                SetEnabledOnControls(true);
            }));

            if (fatalEx != null)
            {
                // Shown from this background thread after the UI has been reset. It uses
                // App.appDisplayName as its caption.
                MessageBox.Show(fatalEx.Message, App.appDisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
