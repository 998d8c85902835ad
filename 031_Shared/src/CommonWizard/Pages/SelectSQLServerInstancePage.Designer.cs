using System.ComponentModel;
using System.Windows.Forms;

namespace EllaVan.SqlWizard.CommonWizard.Pages
{
    public class SelectSQLServerInstancePage : SQLWizardPage
    {
        private EllaVanLib.WizardFramework.WizardPage _wizardNextPage;
        private readonly IncompleteRequirements _requirements = new IncompleteRequirements();
        private bool _requirementsChecked = true;
        private bool _isFirstVisit = true;

        #region Component Designer generated code
        
        private IContainer _components;
        RadioButton _radioBtnNot;
        RadioButton _radioBtnYes;
        Label _label1;
        Label _label2;
        Panel _panelTop;
        Label _labelTop;

        #endregion

        public SelectSQLServerInstancePage(EllaVanLib.WizardFramework.WizardSheet wizard)
          : base(wizard)
        {
            InitializeComponent();
            _label1.Text = string.Format(_label1.Text, SQLWizard.LogicWorker.Title);
        }

        public override void OnActivated()
        {
            if (_wizardNextPage != null)
            {
                Wizard.RemovePage(_wizardNextPage);
                _wizardNextPage = null;
            }
            if (_isFirstVisit)
            {
                if (WelcomePage.TheAfterLastPageForDynamicSetup == null)
                {
                    WelcomePage.TheAfterLastPageForDynamicSetup = new EllaVanLib.WizardFramework.WizardPage();
                }
                Wizard.AddPage(WelcomePage.TheAfterLastPageForDynamicSetup);
                _isFirstVisit = false;
            }
            base.OnActivated();
        }

        public override bool OnNext()
        {
            if (_wizardNextPage == null)
            {
                _wizardNextPage = GoToNextPage();
                Wizard.AddNextPage(_wizardNextPage);
            }
            if (!_requirementsChecked && WelcomePage.TheAfterLastPageForDynamicSetup != null)
            {
                Wizard.RemovePage(WelcomePage.TheAfterLastPageForDynamicSetup);
                WelcomePage.TheAfterLastPageForDynamicSetup = null;
            }

            return base.OnNext();
        }

        EllaVanLib.WizardFramework.WizardPage GoToNextPage()
        {
            if (_radioBtnNot.Checked)
            {
                if (!SQLWizard.LogicWorker.CheckRequirements(_requirements))
                {
                    _requirementsChecked = false;
                    return new ErrorResultPage(Wizard, _requirements);
                }
                var errorCode = 0;
                string error;
                if (RequirementsChecker.IsDbIsAlreadyInstalled(ref errorCode, out error))
                {
                    _requirementsChecked = false;
                    return new ErrorResultPage(Wizard, Loc.Instance_installed);
                }
                return new SelectInstallationTypePage(Wizard);
            }
            else
            {
                return ConfiguringPage.GetConfigurationPage(Wizard, true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null)) _components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            _radioBtnNot = new RadioButton();
            _radioBtnYes = new RadioButton();
            _label1 = new Label();
            _label2 = new Label();
            _panelTop = new Panel();
            _labelTop = new Label();
            _panelTop.SuspendLayout();
            SuspendLayout();
            // 
            // _radioBtnNot
            // 
            _radioBtnNot.AutoSize = true;
            _radioBtnNot.Location = new System.Drawing.Point(14, 161);
            _radioBtnNot.Name = "_radioBtnNot";
            _radioBtnNot.Size = new System.Drawing.Size(198, 17);
            _radioBtnNot.TabIndex = 3;
            _radioBtnNot.Text = "I do not have Microsoft SQL instance";
            _radioBtnNot.UseVisualStyleBackColor = true;
            // 
            // _radioBtnYes
            // 
            _radioBtnYes.AutoSize = true;
            _radioBtnYes.Checked = true;
            _radioBtnYes.Location = new System.Drawing.Point(14, 77);
            _radioBtnYes.Name = "_radioBtnYes";
            _radioBtnYes.Size = new System.Drawing.Size(230, 17);
            _radioBtnYes.TabIndex = 2;
            _radioBtnYes.TabStop = true;
            _radioBtnYes.Text = "I have a Microsoft SQL instance installed";
            _radioBtnYes.UseVisualStyleBackColor = true;
            // 
            // _label1
            // 
            _label1.Location = new System.Drawing.Point(34, 108);
            _label1.Name = "_label1";
            _label1.Size = new System.Drawing.Size(437, 50);
            _label1.TabIndex = 44;
            _label1.Text = "In order to install {0}, you need a Microsoft SQL Server instance to host {0} databases.";
            // 
            // _label2
            // 
            _label2.Location = new System.Drawing.Point(34, 194);
            _label2.Name = "_label2";
            _label2.Size = new System.Drawing.Size(430, 40);
            _label2.TabIndex = 45;
            _label2.Text = "You can install Microsoft SQL Server Express having special {0}.";
            // 
            // _panelTop
            // 
            _panelTop.BackColor = System.Drawing.Color.White;
            _panelTop.Controls.Add(_labelTop);
            _panelTop.Location = new System.Drawing.Point(0, 0);
            _panelTop.Name = "_panelTop";
            _panelTop.Size = new System.Drawing.Size(500, 53);
            _panelTop.TabIndex = 74;
            // 
            // _labelTop
            // 
            _labelTop.AutoSize = true;
            _labelTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold,
                                                    System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _labelTop.Location = new System.Drawing.Point(17, 11);
            _labelTop.Name = "_labelTop";
            _labelTop.Size = new System.Drawing.Size(250, 16);
            _labelTop.TabIndex = 0;
            _labelTop.Text = "Do you have Microsoft SQL Server installed? ";
            // 
            // SelectSQLServerInstancePage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(_panelTop);
            Controls.Add(_label2);
            Controls.Add(_label1);
            Controls.Add(_radioBtnNot);
            Controls.Add(_radioBtnYes);
            Name = "SelectSQLServerInstancePage";
            Size = new System.Drawing.Size(500, 370);
            _panelTop.ResumeLayout(false);
            _panelTop.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
