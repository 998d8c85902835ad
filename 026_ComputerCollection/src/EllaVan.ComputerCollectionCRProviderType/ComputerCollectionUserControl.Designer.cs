using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;
using EllaVan.ChangeReporterConfigurator;
using sessioninterfaces.ComputerCollectionTypes;
using EllaVan.ChangeReporterCommonTypes;
using EllaVanLib;
using EllaVanLib.SharedMemory;


namespace EllaVan.ComputerCollectionCRProviderType
{
    public partial class ComputerCollectionUserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private PictureBox pictureBox1;
        private Label label2;
        private Label label1;
        private SpecifyComputersUserControl computersUserControl;
        private Button configSharedCfgButton;
        private Label label22;
        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.label2 = new Label();
            this.label1 = new Label();
            configSharedCfgButton = new Button();
            label22 = new Label();
            computersUserControl = new SpecifyComputersUserControl();
            panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(EllavanEMC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            panel.Size = new Size(818, 577);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources.hardware_48x48;
            this.pictureBox1.Location = new Point(23, 63);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(48, 48);
            this.pictureBox1.TabIndex = 117;
            this.pictureBox1.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font(EllavanEMC.Font.Name, 12, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);
            this.label2.Location = new Point(77, 76);
            this.label2.Name = "label2";
            this.label2.Size = new Size(117, 21);
            this.label2.TabIndex = 115;
            this.label2.Text = "Initial Scope";
            // 
            // label1
            // 
            this.label1.BorderStyle = BorderStyle.Fixed3D;
            this.label1.Location = new Point(136, 89);
            this.label1.MinimumSize = new System.Drawing.Size(457, 2);
            this.label1.Name = "label1";
            this.label1.Size = new Size(647, 2);
            this.label1.TabIndex = 114;
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // configSharedCfgButton
            // 
            
            configSharedCfgButton.Location = new Point(650, 115);
            configSharedCfgButton.Name = "configSharedCfgButton";
            configSharedCfgButton.Size = new Size(132, 23);
            configSharedCfgButton.TabIndex = 119;
            configSharedCfgButton.Text = ComputerCollectionTexts.CRWindowConfigurationButton;
            configSharedCfgButton.UseVisualStyleBackColor = true;
            configSharedCfgButton.Click += (object sender, EventArgs e) =>
                {
                    try
                    {
                        TabControl control =  (TabControl)this.Parent.Parent;
                        control.SelectTab(0);
                    }
                    catch (Exception) { }
                };
            
            label22.AutoSize = true;
            label22.Font = new Font(EllavanEMC.Font.Name, 9F);
            label22.Location = new Point(20, 119);
            label22.Name = "label22";
            label22.Size = new Size(233, 15);
            label22.TabIndex = 120;
            label22.Text = "A list of hosts and telephone numbers";
            // 
            // computersUserControl
            // 
            computersUserControl.BackColor = Color.White;
            computersUserControl.Location = new Point(17, 132);
            computersUserControl.Name = "computersUserControl";
            computersUserControl.Size = new Size(769, 326);
            computersUserControl.TabIndex = 120;
            // 
            // ComputerCollectionUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(label22);
            this.Controls.Add(configSharedCfgButton);
            this.Controls.Add(this.computersUserControl);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "ComputerCollectionUserControl";
            this.ShowLicense = true;
            this.Size = new System.Drawing.Size(818, 577);
            this.Controls.SetChildIndex(panel, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.computersUserControl, 0);
            this.Controls.SetChildIndex(configSharedCfgButton,0);
            this.Controls.SetChildIndex(label22, 0);
            
            panel.ResumeLayout(false);
            panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(EllavanEMC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }



        #endregion


        #region IEllaVanFormView Members

        void IEllaVanFormView.OnInitialize()
        {
            LicenseClickSender = this.Parent.Parent.Parent.Tag;

        }

        void IEllaVanFormView.OnShow()
        {
            LoadConfig();
        }
        #endregion

        #region IEllaVanFormView Members


        object IEllaVanFormView.SharedTag
        {
            get
            {
                return SharedObject;
            }
            set 
            {
                SharedObject = (ManagedObject)value;
                SharedObject.SPConfChanged -= new ManagedObject.SharedConfigurationChangedEventHandler(RefreshData);
                SharedObject.SPConfChanged += new ManagedObject.SharedConfigurationChangedEventHandler(RefreshData);
            }
        }

        #endregion

        #region IEllaVanFormView Members


        string IEllaVanFormView.Caption
        {
            get 
            {
                return "Scope";
            }
            set 
            {
                
            }
        }
        #endregion
    }
}
