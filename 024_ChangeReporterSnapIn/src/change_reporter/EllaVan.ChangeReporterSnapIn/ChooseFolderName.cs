/*
 * Shows a small dialog for entering a folder name, which starts with gray placeholder text that is
 * cleared the first time the box is clicked or entered. When validation is requested and a folder
 * is given, leaving the box rejects three kinds of names: names containing a listed set of
 * punctuation, names with characters invalid in file names, and names that already exist. A
 * rejected name marks the box with an error and cancels the focus change. Cancel does not trigger
 * validation, so the dialog can always be closed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using EllaVan.ChangeReporterConfigurator;
using System.IO;
using System.Text.RegularExpressions;

namespace EllaVan.ChangeReporterSnapIn
{
    public class ChooseFolderName : Form
    {
        #region Private Fields

        /// <summary>
        /// Set on the first click or focus entry, so the placeholder is wiped only once and later
        /// clicks keep what the user typed.
        /// </summary>
        private bool m_textIsFirstClick;
        private bool m_causeValidation;
        /// <summary>
        /// True only with the three-argument constructor. It switches the duplicate check from
        /// m_Folder to m_parentFolder.
        /// </summary>
        private bool m_isChildFolder;
        private Folder m_Folder;
        private Folder m_parentFolder;

        #endregion

        #region ctor

        /// <summary>
        /// With this constructor, the duplicate check asks folder itself whether a folder with the
        /// entered name exists.
        /// </summary>
        public ChooseFolderName(Folder folder, bool causeValidation)
        {
            InitializeComponent();

            this.m_Folder = folder;
            this.m_causeValidation = causeValidation;
        }

        /// <summary>
        /// With this constructor, keeping folder's current name passes. Any other name already
        /// present in parentFolder is rejected.
        /// </summary>
        public ChooseFolderName(Folder folder, Folder parentFolder, bool causeValidation)
        {
            InitializeComponent();

            this.m_Folder = folder;
            this.m_parentFolder = parentFolder;
            this.m_causeValidation = causeValidation;
            this.m_isChildFolder = true;
        }
        

        #endregion 

        #region Public Properties

        public string FolderName
        {
            // Returns the raw, untrimmed text, which is still the placeholder if the box was never
            // cleared.
            get { return textBox_FolderName.Text; }
        }
        #endregion

        #region Private Members
        private void textBox_FolderName_MouseClick(object sender, MouseEventArgs e)
        {
            if (!m_textIsFirstClick)
            {
                m_textIsFirstClick = true;
                _ClearTextBox();
            }
        }

        private void _ClearTextBox()
        {
            textBox_FolderName.Text = String.Empty;
            // Restores the normal text color, since the placeholder is drawn in GrayText.
            textBox_FolderName.ForeColor = SystemColors.WindowText;
        }

        private bool TryGetFolder(string fileFullPath)
        {            
            return true;
        }

        private bool _IsExistFolder(Folder folder, string folderName)
        {
            return folder.IsFolderExists(folderName);
        }

        private void textBox_FolderName_Enter(object sender, EventArgs e)
        {
            if (!m_textIsFirstClick)
            {
                m_textIsFirstClick = true;
                _ClearTextBox();
            }
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textBox_FolderName = new System.Windows.Forms.TextBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.label_FolderName = new System.Windows.Forms.Label();
            this.errorProvider_FolderName = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider_FolderName)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox_FolderName
            // 
            this.textBox_FolderName.ForeColor = System.Drawing.SystemColors.GrayText;
            this.textBox_FolderName.Location = new System.Drawing.Point(15, 25);
            this.textBox_FolderName.Name = "textBox_FolderName";
            this.textBox_FolderName.Size = new System.Drawing.Size(301, 20);
            this.textBox_FolderName.TabIndex = 0;
            this.textBox_FolderName.Text = "Untitled folder";
            this.textBox_FolderName.MouseClick += new System.Windows.Forms.MouseEventHandler(this.textBox_FolderName_MouseClick);
            this.textBox_FolderName.Enter += new System.EventHandler(this.textBox_FolderName_Enter);
            this.textBox_FolderName.Validating += new CancelEventHandler(delegate(Object obj, CancelEventArgs args)
            {
                if (m_causeValidation)
                {
                    if (m_Folder != null)
                    {
                        /// check folder on win reserv name or prohibited chars.
                        Match matchRes = Regex.Match(FolderName, @"(/|\||\<|\>|\:|\t|\r|\n|(\x22)|(\x27)|(\x5b)|(\x5d)|(\x40)|(\x23)|(\x26)|(\x2a))",
                                                       RegexOptions.IgnoreCase);
                        bool res = matchRes.Success;
                        
                        if (res)
                        {                            
                            errorProvider_FolderName.SetError(textBox_FolderName, SecondaryResources.GetSecondaryText024());                            
                            args.Cancel = true;
                            return;
                        }

                        /// check folder name on win prohibited name.

                        if (FolderName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                        {
                            errorProvider_FolderName.SetError(textBox_FolderName, SecondaryResources.GetSecondaryText023());
                            args.Cancel = true;
                            return;
                        }

                        if (m_isChildFolder)
                        {
                            if (FolderName != m_Folder.Name && _IsExistFolder(m_parentFolder, FolderName))
                            {

                                errorProvider_FolderName.SetError(textBox_FolderName, SecondaryResources.GetSecondaryText022());
                                args.Cancel = true;
                            }
                        }
                        else
                        {
                            if (_IsExistFolder(m_Folder, FolderName))
                            {
                                errorProvider_FolderName.SetError(textBox_FolderName, SecondaryResources.GetSecondaryText022());
                                args.Cancel = true;
                            }
                        }
                    }
                }
            });

            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Location = new System.Drawing.Point(160, 51);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 1;
            this.button_OK.Text = "&OK";
            this.button_OK.UseVisualStyleBackColor = true;            
            // 
            // button_Cancel
            // 
            this.button_Cancel.CausesValidation = false;
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(241, 51);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 2;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // label_FolderName
            // 
            this.label_FolderName.AutoSize = true;
            this.label_FolderName.Location = new System.Drawing.Point(12, 9);
            this.label_FolderName.Name = "label_FolderName";
            this.label_FolderName.Size = new System.Drawing.Size(90, 13);
            this.label_FolderName.TabIndex = 3;
            this.label_FolderName.Text = "Folder name:";
            // 
            // errorProvider_FolderName
            // 
            this.errorProvider_FolderName.BlinkRate = 1000;
            this.errorProvider_FolderName.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
            this.errorProvider_FolderName.ContainerControl = this;
            // 
            // ChooseFolderName
            // 
            this.AcceptButton = this.button_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(335, 86);
            this.Controls.Add(this.label_FolderName);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.textBox_FolderName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseFolderName";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AddFolder";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider_FolderName)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Private Fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox textBox_FolderName;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Label label_FolderName;
        private System.Windows.Forms.ErrorProvider errorProvider_FolderName;
        #endregion
    }
}
