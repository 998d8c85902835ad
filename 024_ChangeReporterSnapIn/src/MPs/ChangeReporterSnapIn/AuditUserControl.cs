/*
 * Hosts the provider-supplied audit settings control inside a management console form view, under
 * an "Audit Settings" header. Initialize casts the bound view to AuditView, registers
 * UI_Initializer as its update callback, fetches the inner control from the monitoring manager,
 * subscribes to its notifications and sets the icon. On Load, adAuditUserControl_UBLoad
 * initializes the inner control, positions it and sizes it to this host. Resize events are passed
 * on to the inner control, and its notifications are forwarded to the view's scope node.
 */
namespace EllaVan.ChangeReporterSnapIn
{
    using Microsoft.ManagementConsole;
    using EllaVan.ChangeReporterConfigurator;
    using EllaVan.ChangeReporterProviderInterfaces;
    using EllaVan.SnapInLib;
    using sessioninterfaces;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class AuditUserControl : EllavanUserControl, IFormViewControl
    {
        private AuditView AuditView;
        /// <summary>
        /// Cast to IUBControls during load, resize and update, so the provider's control must
        /// implement that interface.
        /// </summary>
        private UserControl myAuditControl;
        private IContainer components;
        private Label lbladiauditsettings;
        private PictureBox iconPictureBox;
        private Label label1;

        public AuditUserControl()
        {
            this.InitializeComponent();
        }

        void IFormViewControl.Initialize(FormView view)
        {
            base.LicenseClickSender = view;
            try
            {
                this.AuditView = (AuditView)view;
                // The view calls UI_Initializer through this delegate, which resizes the inner
                // control and then runs the load path again.
                this.AuditView.UpdateLogAuditOptionCallback(new AuditView.UpdateLogAuditOption(this.UI_Initializer));
                this.myAuditControl = this.AuditView.GetMonitoringManager().SupportedInterface<IUBProviderInterfaces>().AuditControl;
                base.AddInnerControl(this.myAuditControl);
                if (this.myAuditControl is INotifier)
                {
                    ((INotifier)this.myAuditControl).Notify += new BaseScopeNode.NotifyEventHandler(this.AuditUserControl_Notify);
                }
                this.iconPictureBox.Image = SnapInContext.GetAuditIcon().ToBitmap();
            }
            catch (Exception exception)
            {
                // Failures in any step above go to ErrorHandler, and fields assigned before the
                // failure keep their values.
                ErrorHandler.HandleException(SnapInContext.session(), exception, this);
            }
        }

        private void AuditUserControl_Notify(object sender, NotifyEventArgs e)
        {
            ((BaseScopeNode)this.AuditView.ScopeNode).NotifyNodes(this.AuditView, e);
        }

        /// <summary>
        /// Sizes the inner control to this host first, then raises Load through OnLoad so
        /// adAuditUserControl_UBLoad runs again.
        /// </summary>
        private void UI_Initializer()
        {
            ((IUBControls)this.myAuditControl).InitializeSize(this);
            this.OnLoad(null);
        }

        private void AuditUserControl_Load(object sender, EventArgs e)
        {
            this.adAuditUserControl_UBLoad();
        }

        /// <summary>
        /// Initialize must come before the control is added and positioned, and InitializeSize runs
        /// last, after the control has joined this host's Controls.
        /// </summary>
        private void adAuditUserControl_UBLoad()
        {
            ((IUBControls)this.myAuditControl).Initialize(this.AuditView.GetMonitoringManager());
            base.AddInnerControl(this.myAuditControl);
            // Aligns the inner control with the title, e.g. 77 (0x4d) + margin + 1.
            this.myAuditControl.Left = this.lbladiauditsettings.Left + this.lbladiauditsettings.Margin.Left + 1;
            // 124 (0x7c) lies below the title, which ends at 110, and below the separator at 100.
            this.myAuditControl.Top = 0x7c;
            base.Controls.Add(this.myAuditControl);
            ((IUBControls)this.myAuditControl).InitializeSize(this);
        }

        private void label1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.AuditView.RaiseUIChangedEvent(ActionType.Navigate, SelectNodeAction.snLicensing);
        }

        /// <summary>
        /// Resize can occur before Initialize has assigned the inner control, hence the null check.
        /// </summary>
        private void AuditUserControl_Resize(object sender, EventArgs e)
        {
            if (this.myAuditControl != null)
                ((IUBControls)this.myAuditControl).ResizeControl(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbladiauditsettings = new Label();
            this.iconPictureBox = new PictureBox();
            this.label1 = new Label();
            ((ISupportInitialize)this.iconPictureBox).BeginInit();
            base.SuspendLayout();
            this.lbladiauditsettings.AutoSize = true;
            this.lbladiauditsettings.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 0xcc);
            this.lbladiauditsettings.ForeColor = Color.FromArgb(0, 0x33, 0x99);
            this.lbladiauditsettings.Location = new Point(0x4d, 0x59);
            this.lbladiauditsettings.Name = "lbladiauditsettings";
            this.lbladiauditsettings.Size = new Size(0x61, 0x15);
            this.lbladiauditsettings.TabIndex = 0x6f;
            this.lbladiauditsettings.Text = "Audit Settings";
            this.iconPictureBox.Location = new Point(0x26, 0x55);
            this.iconPictureBox.Name = "iconPictureBox";
            this.iconPictureBox.Size = new Size(0x20, 0x20);
            this.iconPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.iconPictureBox.TabIndex = 110;
            this.iconPictureBox.TabStop = false;
            this.label1.BorderStyle = BorderStyle.Fixed3D;
            this.label1.Location = new Point(0xad, 100);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x283, 1);
            this.label1.TabIndex = 0x70;
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.Controls.Add(this.label1);
            base.Controls.Add(this.lbladiauditsettings);
            base.Controls.Add(this.iconPictureBox);
            this.MinimumSize = new Size(300, 0);
            base.Name = "AuditUserControl";
            base.Size = new Size(0x33f, 0x1f3);
            this.Load += new EventHandler(this.AuditUserControl_Load);
            this.Resize += new EventHandler(this.AuditUserControl_Resize);
            base.Controls.SetChildIndex(this.iconPictureBox, 0);
            base.Controls.SetChildIndex(this.lbladiauditsettings, 0);
            base.Controls.SetChildIndex(this.label1, 0);
            ((ISupportInitialize)this.iconPictureBox).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
