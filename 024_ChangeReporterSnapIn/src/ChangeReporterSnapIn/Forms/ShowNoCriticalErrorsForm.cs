/*
 * A fixed-size dialog that lists the non-fatal errors gathered while configuring providers, one
 * tile per error. The constructor stores the caller's list and then runs UpdateControls, which
 * sorts each error by its exception type into provider, SMTP, task or other. Each branch ends in
 * AddErrorToList, which adds a ListView item with an icon index (1 for SMTP errors, 0 for all
 * others) and a tooltip. The constructor must call InitializeComponent first, because _errorsList
 * and its image list only exist after it runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;

namespace EllaVan.ChangeReporterSnapIn
{
    public class ShowNoCriticalErrorsForm : Form
    {
        /// <summary>
        /// The constructor replaces this default with the caller's list by reference, so later
        /// changes to that list are seen here; a null argument makes the foreach in UpdateControls
        /// throw.
        /// </summary>
        private List<NoCriticalError> noCriticalErrors = new List<NoCriticalError>();

        public ShowNoCriticalErrorsForm(List<NoCriticalError> noCriticalErrors)
        {
            InitializeComponent();
            UpdateNoCriticalErrorsList(noCriticalErrors);
            InitNoCriticalErrors();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowNoCriticalErrorsForm));
            this._btnOK = new System.Windows.Forms.Button();
            this._warningFooter = new EllaVanLib.HLine();
            this._labelHeader = new System.Windows.Forms.Label();
            this._pictureImage = new System.Windows.Forms.PictureBox();
            this._errorsList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this._imageListNoCritErrors = new System.Windows.Forms.ImageList(this.components);
            this._linkTaskManager = new System.Windows.Forms.LinkLabel();
            this._labelManagedObjectsWarning = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._pictureImage)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Location = new System.Drawing.Point(363, 281);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 22;
            this._btnOK.Text = "&OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this.button1_Click);
            // 
            // _warningFooter
            // 
            this._warningFooter.Location = new System.Drawing.Point(12, 269);
            this._warningFooter.Name = "_warningFooter";
            this._warningFooter.Size = new System.Drawing.Size(420, 2);
            this._warningFooter.TabIndex = 24;
            this._warningFooter.TabStop = false;
            // 
            // _labelHeader
            // 
            this._labelHeader.Location = new System.Drawing.Point(48, 12);
            this._labelHeader.Name = "_lblWizardPageTitle";
            this._labelHeader.Size = new System.Drawing.Size(382, 32);
            this._labelHeader.TabIndex = 25;
            this._labelHeader.Text = "The following problem was encountered while configuring providers:";
            // 
            // _pictureImage
            // 
            this._pictureImage.Image = SecondaryResources.GetSecondaryImage006();
            this._pictureImage.Location = new System.Drawing.Point(12, 12);
            this._pictureImage.Name = "_pictureImage";
            this._pictureImage.Size = new System.Drawing.Size(32, 32);
            this._pictureImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._pictureImage.TabIndex = 26;
            this._pictureImage.TabStop = false;
            // 
            // _errorsList
            // 
            this._errorsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this._errorsList.LargeImageList = this._imageListNoCritErrors;
            this._errorsList.Location = new System.Drawing.Point(13, 51);
            this._errorsList.Name = "_errorsList";
            this._errorsList.ShowItemToolTips = true;
            this._errorsList.Size = new System.Drawing.Size(425, 183);
            this._errorsList.TabIndex = 27;
            this._errorsList.UseCompatibleStateImageBehavior = false;
            this._errorsList.View = System.Windows.Forms.View.Tile;
            // 
            // _imageListNoCritErrors
            // 
            this._imageListNoCritErrors.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageListNoCritErrors.ImageStream")));
            this._imageListNoCritErrors.TransparentColor = System.Drawing.Color.Transparent;
            this._imageListNoCritErrors.Images.SetKeyName(0, "Task.ico");
            this._imageListNoCritErrors.Images.SetKeyName(1, "Auto audit.ico");
            // 
            // _linkTaskManager
            // 
            this._linkTaskManager.AutoSize = true;
            this._linkTaskManager.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._linkTaskManager.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this._linkTaskManager.Location = new System.Drawing.Point(172, 245);
            this._linkTaskManager.Name = "_linkTaskManager";
            this._linkTaskManager.Size = new System.Drawing.Size(135, 13);
            this._linkTaskManager.TabIndex = 29;
            this._linkTaskManager.TabStop = true;
            this._linkTaskManager.Text = "Open Task in the TaskManager";
            this._linkTaskManager.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(delegate(object sender, LinkLabelLinkClickedEventArgs e)
            {
                System.Diagnostics.Process.Start(SecondaryResources.GetSecondaryText013().ToString());
            });
            // 
            // _labelManagedObjectsWarning
            // 
            this._labelManagedObjectsWarning.AutoSize = true;
            this._labelManagedObjectsWarning.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._labelManagedObjectsWarning.Location = new System.Drawing.Point(12, 245);
            this._labelManagedObjectsWarning.Name = "_labelManagedObjectsWarning";
            this._labelManagedObjectsWarning.Size = new System.Drawing.Size(160, 13);
            this._labelManagedObjectsWarning.TabIndex = 28;
            this._labelManagedObjectsWarning.Text = "Task was created successfully.";
            // 
            // ShowNoCriticalErrorsForm
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 316);
            this.Controls.Add(this._linkTaskManager);
            this.Controls.Add(this._labelManagedObjectsWarning);
            this.Controls.Add(this._errorsList);
            this.Controls.Add(this._pictureImage);
            this.Controls.Add(this._labelHeader);
            this.Controls.Add(this._warningFooter);
            this.Controls.Add(this._btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShowNoCriticalErrorsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Task was created successfully";
            ((System.ComponentModel.ISupportInitialize)(this._pictureImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private Button _btnOK;
        private EllaVanLib.HLine _warningFooter;
        private Label _labelHeader;
        private PictureBox _pictureImage;
        private ListView _errorsList;
        private Label _labelManagedObjectsWarning;
        private ImageList _imageListNoCritErrors;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private LinkLabel _linkTaskManager;

        private void UpdateControls()
        {
            NoCriticalError error = default(NoCriticalError);

            // The tile size is set before any items are added, so every tile uses 400x45.
            _errorsList.TileSize = new System.Drawing.Size(400, 45);

            foreach (NoCriticalError noCriticalError in NoCritErrors)
            {
                error = noCriticalError;

                // The checks run in order: provider, SMTP, task. Any other exception type falls
                // through to the message-only branch, and an error whose Exception is null throws
                // here or there.
                if (IsProviderError(error))
                {
                    ShowProviderError(error);
                }
                else if (IsAutoAuditProviderError(error))
                {
                    ShowAutoAuditProviderError(error);
                }
                else if (IsTaskError(error))
                {
                    ShowTaskError(error);
                }
                else
                {
                    ShowOtherException(error.Exception.Message);
                }
            }
        }

        private bool IsProviderError(NoCriticalError error)
        {
            return (error.Exception is ProviderErrorException);
        }

        private bool IsTaskError(NoCriticalError error)
        {
            return (error.Exception is TaskErrorException);
        }

        private bool IsAutoAuditProviderError(NoCriticalError error)
        {
            return (error.Exception is EllaVan.ChangeReporterConfigurator.SMTPErrorException);
        }

        private void ShowAutoAuditProviderError(NoCriticalError error)
        {
            SMTPErrorException smtpError = error.Exception as SMTPErrorException;

            // SMTP errors are the only ones that use icon 1 and take their details from
            // Description rather than from a formatted message.
            AddErrorToList(smtpError.Message, smtpError.Description, 1);
        }

        private void ShowProviderError(NoCriticalError error)
        {
            ProviderErrorException exception = error.Exception as ProviderErrorException;
            // The provider name goes into the tile text and the exception message goes into the
            // details column, using icon 0.
            ShowOtherException(string.Format(UiResources.GetText021(), exception.ProviderName), string.Format(UiResources.GetText063(), exception.Message));
        }

        private void ShowTaskError(NoCriticalError error)
        {
            ShowOtherException(UiResources.GetText010(), string.Format(UiResources.GetText063(), error.Exception.Message));
        }

        /// <summary>
        /// With the default empty details, AddErrorToList uses the message as the tooltip.
        /// </summary>
        private void ShowOtherException(string exceptionMessage, string exceptionDetails = "")
        {
            AddErrorToList(exceptionMessage, exceptionDetails, 0);
        }

        private void AddErrorToList(string message, string details, int imageListIndex)
        {
            ListViewItem errorItem = new ListViewItem();

            errorItem.Text = message;
            errorItem.ImageIndex = imageListIndex;
            // Example: with details "" or null, a tile reading "X failed" also shows "X failed" as
            // its tooltip.
            errorItem.ToolTipText = string.IsNullOrEmpty(details) ? message : details;

            // Details become the second column's subitem, even when empty, so every item has two
            // cells.
            errorItem.SubItems.Add(details);
            _errorsList.Items.Add(errorItem);
        }

        private List<NoCriticalError> NoCritErrors
        {
            get
            {
                return noCriticalErrors;
            }
        }

        private void UpdateNoCriticalErrorsList(List<NoCriticalError> noCriticalErrors)
        {
            this.noCriticalErrors = noCriticalErrors;
        }
        private void InitNoCriticalErrors()
        {
            UpdateControls();
        }
    }
}
