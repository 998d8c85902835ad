using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace EllaVan.SqlWizard.CommonWizard.Pages
{
    public class FinishPage : SQLWizardPage
    {
        private IContainer _components;
        TextBox _txtError;
        TextBox _txt;
        PictureBox _picture;
        Label _labelHeader;

        private readonly string _message = string.Empty;

        public FinishPage(EllaVanLib.WizardFramework.WizardSheet wizard, string message)
          : base(wizard)
        {
            InitializeComponent();
            _message = message;
            _txt.Text = string.Format(_txt.Text, SQLWizard.LogicWorker.Title);
        }


        public override void OnActivated()
        {
            Wizard.EnableButton(EllaVanLib.WizardFramework.NavButtonType.Cancel, false);
            Wizard.EnableButton(EllaVanLib.WizardFramework.NavButtonType.Previous, false);
            _txtError.Text = _message;
        }

        public override bool OnCancel()
        {
            return false;
        }

        public override bool OnFinish()
        {
            Trace.TraceInformation(Loc.Cancel_button_was_pushed);
            Trace.TraceInformation(_txtError.Text);

            return base.OnFinish();
        }


        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null) )
                _components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FinishPage));
            _labelHeader = new Label();
            _picture = new PictureBox();
            _txt = new TextBox();
            _txtError = new TextBox();
            ((ISupportInitialize) (_picture)).BeginInit();
            SuspendLayout();
            // 
            // labelHeader
            // 
            _labelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25f, System.Drawing.FontStyle.Bold,
                                                        System.Drawing.GraphicsUnit.Point, ((byte) (204)));
            _labelHeader.Location = new System.Drawing.Point(175, 17);
            _labelHeader.Name = "labelHeader";
            _labelHeader.Size = new System.Drawing.Size(322, 51);
            _labelHeader.TabIndex = 82;
            _labelHeader.Text = "Install MS SQL Server Setting";
            // 
            // _picture
            // 
            _picture.Anchor =
                ((AnchorStyles)
                 (((AnchorStyles.Top | AnchorStyles.Bottom)
                   | AnchorStyles.Left)));
            _picture.Image = ((System.Drawing.Image) (resources.GetObject("m_picture.Image")));
            _picture.Location = new System.Drawing.Point(0, 0);
            _picture.Margin = new Padding(0);
            _picture.Name = "_picture";
            _picture.Size = new System.Drawing.Size(169, 370);
            _picture.SizeMode = PictureBoxSizeMode.StretchImage;
            _picture.TabIndex = 81;
            _picture.TabStop = false;
            // 
            // _txt
            // 
            _txt.AcceptsReturn = true;
            _txt.BackColor = System.Drawing.Color.White;
            _txt.BorderStyle = BorderStyle.None;
            _txt.Location = new System.Drawing.Point(178, 55);
            _txt.Multiline = true;
            _txt.Name = "_txt";
            _txt.ReadOnly = true;
            _txt.Size = new System.Drawing.Size(322, 78);
            _txt.TabIndex = 80;
            _txt.Text =
                "The EllaVan USD agent has been successfully installed in a custom xxxxx site. Click Finish to close the " +
                "Wizard.";
            _txt.ContextMenu = new ContextMenu();
            // 
            // txtError
            // 
            _txtError.BackColor = System.Drawing.Color.White;
            _txtError.BorderStyle = BorderStyle.None;
            _txtError.Location = new System.Drawing.Point(194, 139);
            _txtError.Multiline = true;
            _txtError.Name = "_txtError";
            _txtError.ReadOnly = true;
            _txtError.Size = new System.Drawing.Size(282, 226);
            _txtError.TabIndex = 40;
            _txtError.ContextMenu = new ContextMenu();
            // 
            // FinishPage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            BackColor = System.Drawing.Color.White;
            Controls.Add(_labelHeader);
            Controls.Add(_picture);
            Controls.Add(_txt);
            Controls.Add(_txtError);
            Name = "FinishPage";
            Size = new System.Drawing.Size(500, 370);
            ((ISupportInitialize) (_picture)).EndInit();
            ResumeLayout(false);
            this.PerformLayout();
        }

        

        #endregion
    }
}
