/*
 * Final wizard page that explains why installation stopped. One constructor takes a message and
 * shows it in a text box, after replacing a few known system error texts with friendlier ones. The
 * other takes missing prerequisites and marks each unmet one with an error icon beside its
 * download link. Cancel and Previous are disabled on activation, and leaving through Cancel or
 * Finish writes the outcome to the trace log.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.SqlWizard.WizardFramework;
using EllaVanLib.WizardFramework;

namespace EllaVan.SqlWizard.CommonWizard.Pages
{
    public class ErrorResultPage : SQLWizardPage
    {
        #region Fields

        /// <summary>
        /// Null when the page is built from a message; this choice picks which layout
        /// SetTextForPrerequisites shows.
        /// </summary>
        private readonly IncompleteRequirements prerequisites;
        private IContainer components;
        private Label labelTitle;
        private PictureBox pictureBoxSide;
        private LinkLabel linkWindowsInstaller;
        private LinkLabel linkFramework;
        private TextBox textBoxPrerequisites;
        private PictureBox pbWindowsInstaller;
        private PictureBox pbFrameWork;
        private PictureBox pbPowerShell;
        private LinkLabel linkPowershell;
        private TextBox textBoxMainText;
        public LinkLabel linkManual;
        /// <summary>
        /// Message to display; stays empty when the page is built from prerequisites.
        /// </summary>
        private readonly string text = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// A null or empty message falls back to the generic unhandled-error text.
        /// </summary>
        public ErrorResultPage(WizardSheet wizard, string message) : base(wizard)
        {
            InitializeComponent();

            if (!string.IsNullOrEmpty(message))
            {
                text = message;
            }
            else
            {
                text = GenericResource.Message_unhandled_exception_error_occurred;
            }

            SetTextForPrerequisites();
        }

        /// <summary>
        /// text stays empty on this path; only the prerequisite icons and links are shown.
        /// </summary>
        public ErrorResultPage(WizardSheet wizard, IncompleteRequirements requirements) : base(wizard)
        {
            InitializeComponent();

            prerequisites = requirements;
            SetTextForPrerequisites();
        }

        #endregion

        #region Overridden Methods

        public override void OnActivated()
        {
            base.OnActivated();
            // Disabled on each activation.
            Wizard.EnableButton(NavButtonType.Cancel, false);
            Wizard.EnableButton(NavButtonType.Previous, false);
        }

        /// <summary>
        /// Opens the documentation link with the default handler; failures are only traced.
        /// </summary>
        private void linkManual_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkManual.LinkVisited = true;

            try
            {
                Process.Start(SQLWizard.LogicWorker.GetLinkDocs());
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error while starting process: " + ex);
            }
        }

        /// <summary>
        /// In prerequisite mode, each missing component's Ok icon is replaced by the error icon and
        /// the others keep Ok. In message mode, all icons, links and the prerequisite heading are
        /// hidden and the main text box is shown instead.
        /// </summary>
        private void SetTextForPrerequisites()
        {
            if (prerequisites != null)//prerequisites error
            {
                if (!prerequisites.IsFrameworkVersionInstalled)
                {
                    pbFrameWork.Image = new Bitmap(Common.Resources.Error);
                }
                if (!prerequisites.IsPowerShellInstalled)
                {
                    pbPowerShell.Image = new Bitmap(Common.Resources.Error);
                }
                if (!prerequisites.IsWindowsInstallerInstalled)
                {
                    pbWindowsInstaller.Image = new Bitmap(Common.Resources.Error);
                }
            }
            else//other errors
            {
                pbFrameWork.Visible = false;
                pbPowerShell.Visible = false;
                pbWindowsInstaller.Visible = false;

                linkWindowsInstaller.Visible = false;
                linkPowershell.Visible = false;
                linkFramework.Visible = false;
                textBoxPrerequisites.Visible = false;

                textBoxMainText.Visible = true;
                textBoxMainText.Text = ChangeTextError(text);
            }
        }

        /// <summary>
        /// Windows Internal errors do not always appear on the readable message for any user
        /// </summary>
        /// <param name="text">Text of error</param>
        /// <returns></returns>
        private string ChangeTextError(string text)
        {
            // The first match wins, in the order checked, and matching is case-sensitive. For
            // example, a message containing "Access is denied" becomes the no-rights text, while a
            // message with none of the phrases is shown unchanged.
            string textReturn = text;
            if (text.Contains("Access is denied"))
            {
                textReturn = GenericResource.Error_wizard_no_rights_to_complete_install;
            }
            else if (text.Contains("The system cannot write to the specified device."))
            {
                textReturn = GenericResource.Error_total_size_of_file_is_incorrect;
            }
            else if (text.Contains("The token supplied to the function is invalid"))
            {
                textReturn = GenericResource.Error_invalid_security_token;
            }
            else if (text.Contains("Error creating a temporary folder on the disk"))
            {
                textReturn = GenericResource.Error_no_write_access_to_temporary_folder;
            }
            return textReturn;
        }

        /// <summary>
        /// The link target depends on the detected Windows version; errors starting the process are
        /// ignored.
        /// </summary>
        private void linkWinInstaller_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkWindowsInstaller.LinkVisited = true;

            try
            {
                Process.Start(SQLWizard.LogicWorker.GetLinkWindowsInstaller(SQLWizard.WizardResult.WindowsVersion));
            }
            catch (Exception)
            {

            }
        }

        private void linkFramework_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkFramework.LinkVisited = true;

            try
            {
                Process.Start(SQLWizard.LogicWorker.GetLinkFramework());
            }
            catch (Exception)
            {
            }
        }

        private void linkPowershell_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            linkPowershell.LinkVisited = true;

            try
            {
                Process.Start(SQLWizard.LogicWorker.GetLinkPowershell(SQLWizard.WizardResult.WindowsVersion));
            }
            catch (Exception)
            {
               
            }
        }

        /// <summary>
        /// Cancel and Finish both log the outcome before handing over to the base class.
        /// </summary>
        public override bool OnCancel()
        {
            TraceResult();
            return base.OnCancel();
        }

        /// <summary>
        /// Trace Resulting states of Setup until exit physically
        /// </summary>
        private void TraceResult()
        {
            // In message mode the logged text is the translated text from textBoxMainText, not the
            // raw message.
            if (prerequisites != null)
            {
                Trace.TraceInformation("This technology requires that Microsoft SQL Server is installed now");
                if (!prerequisites.IsFrameworkVersionInstalled)
                {
                    // The version names in these trace lines are fixed strings and do not depend
                    // on what was checked.
                    Trace.TraceInformation("- Microsoft .NET Framework 2.0 is not installed.");

                }
                if (!prerequisites.IsPowerShellInstalled)
                {
                    Trace.TraceInformation("- Microsoft PowerShell 1.0 is not installed.");
                }
                if (!prerequisites.IsWindowsInstallerInstalled)
                {
                    Trace.TraceInformation("- Microsoft Windows Installer 3.1 is not installed.");
                }
            }
            else
            {
                Trace.TraceInformation("Installation process encounter the following problem:");
                Trace.TraceInformation(textBoxMainText.Text);
            }
        }

        public override bool OnFinish()
        {
            TraceResult();
            return base.OnFinish();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Designer

        private void InitializeComponent()
        {
            this.labelTitle = new System.Windows.Forms.Label();
            this.pictureBoxSide = new System.Windows.Forms.PictureBox();
            this.linkWindowsInstaller = new System.Windows.Forms.LinkLabel();
            this.linkFramework = new System.Windows.Forms.LinkLabel();
            this.textBoxPrerequisites = new System.Windows.Forms.TextBox();
            this.pbWindowsInstaller = new System.Windows.Forms.PictureBox();
            this.pbFrameWork = new System.Windows.Forms.PictureBox();
            this.pbPowerShell = new System.Windows.Forms.PictureBox();
            this.linkPowershell = new System.Windows.Forms.LinkLabel();
            this.textBoxMainText = new System.Windows.Forms.TextBox();
            this.linkManual = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSide)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbWindowsInstaller)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbFrameWork)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPowerShell)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelTitle.Location = new System.Drawing.Point(175, 17);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(273, 27);
            this.labelTitle.TabIndex = 86;
            this.labelTitle.Text = "Installation cannot be continued";
            // 
            // pictureBoxSide
            // 
            this.pictureBoxSide.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxSide.Image = Common.Resources.SideBanner;
            this.pictureBoxSide.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxSide.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBoxSide.Name = "pictureBoxSide";
            this.pictureBoxSide.Size = new System.Drawing.Size(169, 370);
            this.pictureBoxSide.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxSide.TabIndex = 85;
            this.pictureBoxSide.TabStop = false;
            // 
            // linkWindowsInstaller
            // 
            this.linkWindowsInstaller.AutoSize = true;
            this.linkWindowsInstaller.Location = new System.Drawing.Point(194, 85);
            this.linkWindowsInstaller.Name = "linkWindowsInstaller";
            this.linkWindowsInstaller.Size = new System.Drawing.Size(154, 13);
            this.linkWindowsInstaller.TabIndex = 92;
            this.linkWindowsInstaller.TabStop = true;
            this.linkWindowsInstaller.Text = "Microsoft Windows Installer 3.1";
            this.linkWindowsInstaller.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkWinInstaller_LinkClicked);
            // 
            // linkFramework
            // 
            this.linkFramework.AutoSize = true;
            this.linkFramework.Location = new System.Drawing.Point(194, 111);
            this.linkFramework.Name = "linkFramework";
            this.linkFramework.Size = new System.Drawing.Size(227, 13);
            this.linkFramework.TabIndex = 93;
            this.linkFramework.TabStop = true;
            this.linkFramework.Text = "Microsoft .NET Framework 2.0";
            this.linkFramework.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkFramework_LinkClicked);
            // 
            // textBoxPrerequisites
            // 
            this.textBoxPrerequisites.AcceptsReturn = true;
            this.textBoxPrerequisites.BackColor = System.Drawing.Color.White;
            this.textBoxPrerequisites.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxPrerequisites.Location = new System.Drawing.Point(178, 47);
            this.textBoxPrerequisites.Multiline = true;
            this.textBoxPrerequisites.Name = "textBoxPrerequisites";
            this.textBoxPrerequisites.ReadOnly = true;
            this.textBoxPrerequisites.Size = new System.Drawing.Size(322, 31);
            this.textBoxPrerequisites.TabIndex = 94;
            this.textBoxPrerequisites.Text = "The following components must be installed before continuing:";
            // 
            // pbWindowsInstaller
            // 
            this.pbWindowsInstaller.Image = Common.Resources.Ok;
            this.pbWindowsInstaller.Location = new System.Drawing.Point(178, 85);
            this.pbWindowsInstaller.Name = "pbWindowsInstaller";
            this.pbWindowsInstaller.Size = new System.Drawing.Size(13, 13);
            this.pbWindowsInstaller.TabIndex = 98;
            this.pbWindowsInstaller.TabStop = false;
            // 
            // pbFrameWork
            // 
            this.pbFrameWork.Image = Common.Resources.Ok;
            this.pbFrameWork.Location = new System.Drawing.Point(178, 111);
            this.pbFrameWork.Name = "pbFrameWork";
            this.pbFrameWork.Size = new System.Drawing.Size(13, 13);
            this.pbFrameWork.TabIndex = 99;
            this.pbFrameWork.TabStop = false;
            // 
            // pbPowerShell
            // 
            this.pbPowerShell.Image = Common.Resources.Ok;
            this.pbPowerShell.Location = new System.Drawing.Point(178, 136);
            this.pbPowerShell.Name = "pbPowerShell";
            this.pbPowerShell.Size = new System.Drawing.Size(13, 13);
            this.pbPowerShell.TabIndex = 100;
            this.pbPowerShell.TabStop = false;
            // 
            // linkPowershell
            // 
            this.linkPowershell.AutoSize = true;
            this.linkPowershell.Location = new System.Drawing.Point(194, 136);
            this.linkPowershell.Name = "linkPowershell";
            this.linkPowershell.Size = new System.Drawing.Size(106, 13);
            this.linkPowershell.TabIndex = 101;
            this.linkPowershell.TabStop = true;
            this.linkPowershell.Text = "Microsoft PowerShell 1.0";
            this.linkPowershell.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkPowershell_LinkClicked);
            // 
            // textBoxMainText
            // 
            this.textBoxMainText.AcceptsReturn = true;
            this.textBoxMainText.BackColor = System.Drawing.Color.White;
            this.textBoxMainText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMainText.Location = new System.Drawing.Point(178, 84);
            this.textBoxMainText.Multiline = true;
            this.textBoxMainText.Name = "textBoxMainText";
            this.textBoxMainText.ReadOnly = true;
            this.textBoxMainText.Size = new System.Drawing.Size(282, 215);
            this.textBoxMainText.TabIndex = 102;
            this.textBoxMainText.Visible = false;
            this.textBoxMainText.ContextMenu = new System.Windows.Forms.ContextMenu();
            // 
            // linkManual
            // 
            this.linkManual.LinkArea = new System.Windows.Forms.LinkArea(72, 24);
            this.linkManual.Location = new System.Drawing.Point(178, 332);
            this.linkManual.Name = "linkManual";
            this.linkManual.Size = new System.Drawing.Size(319, 41);
            this.linkManual.TabIndex = 104;
            this.linkManual.TabStop = true;
            this.linkManual.Text = "You can also install Microsoft SQL Server manually. For details, review SQL Server documentation.";
            this.linkManual.UseCompatibleTextRendering = true;
            this.linkManual.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkManual_LinkClicked);
            // 
            // ErrorResultPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.linkManual);
            this.Controls.Add(this.linkPowershell);
            this.Controls.Add(this.pbPowerShell);
            this.Controls.Add(this.pbFrameWork);
            this.Controls.Add(this.pbWindowsInstaller);
            this.Controls.Add(this.textBoxPrerequisites);
            this.Controls.Add(this.linkFramework);
            this.Controls.Add(this.linkWindowsInstaller);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.pictureBoxSide);
            this.Controls.Add(this.textBoxMainText);
            this.Name = "ErrorResultPage";
            this.Size = new System.Drawing.Size(500, 370);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSide)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbWindowsInstaller)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbFrameWork)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPowerShell)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
