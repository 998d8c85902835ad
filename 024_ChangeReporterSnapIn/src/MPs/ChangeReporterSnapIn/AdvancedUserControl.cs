/*
 * Hosts the provider-supplied advanced settings control inside a management console form view,
 * under a header with an icon, a title and a separator line. When the console binds the view,
 * Initialize casts it to AdvancedListView, fetches the inner control from the monitoring manager's
 * provider interfaces, subscribes to its notifications and sets the header icon. The Load event
 * runs InitLoad, which initializes the inner control against the same monitoring manager and
 * places it below the header. A view callback re-raises Load, so InitLoad can run more than once.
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

    public class AdvancedUserControl : EllavanUserControl, IFormViewControl
    {
        private IContainer components;
        private Label label2;
        private PictureBox iconPictureBox;
        private Label label1;
        /// <summary>
        /// Null until IFormViewControl.Initialize assigns it; InitLoad and the notify handler both
        /// dereference it.
        /// </summary>
        private AdvancedListView AdvancedView = null;
        private UserControl myAdvancedControl;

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
            this.label2 = new Label();
            this.iconPictureBox = new PictureBox();
            this.label1 = new Label();
            ((ISupportInitialize)this.iconPictureBox).BeginInit();
            base.SuspendLayout();
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 0xcc);
            this.label2.ForeColor = Color.FromArgb(0, 0x33, 0x99);
            this.label2.Location = new Point(0x4d, 0x59);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x4e, 0x15);
            this.label2.TabIndex = 0x73;
            this.label2.Text = "Advanced";
            this.iconPictureBox.Location = new Point(0x27, 0x55);
            this.iconPictureBox.Name = "iconPictureBox";
            this.iconPictureBox.Size = new Size(0x20, 0x20);
            this.iconPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.iconPictureBox.TabIndex = 0x72;
            this.iconPictureBox.TabStop = false;
            this.label1.BorderStyle = BorderStyle.Fixed3D;
            this.label1.Location = new Point(0x99, 100);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x1e1, 2);
            this.label1.TabIndex = 0x74;
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = Color.White;
            base.Controls.Add(this.label1);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.iconPictureBox);
            base.Name = "AdvancedUserControl";
            base.Size = new Size(0x33f, 0x1f3);
            this.Load += delegate (object sender, EventArgs e) {
                this.InitLoad();
            };
            base.Controls.SetChildIndex(this.iconPictureBox, 0);
            base.Controls.SetChildIndex(this.label2, 0);
            base.Controls.SetChildIndex(this.label1, 0);
            ((ISupportInitialize)this.iconPictureBox).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        public AdvancedUserControl()
        {
            this.InitializeComponent();
        }

        void IFormViewControl.Initialize(FormView view)
        {
            base.LicenseClickSender = view;
            try
            {
                this.AdvancedView = (AdvancedListView)view;
                // Registers a delegate that re-raises Load through OnLoad, so InitLoad runs again
                // whenever the view invokes the callback.
                this.AdvancedView.UpdateLogAuditOptionCallback(new AdvancedListView.UpdateLogAuditOption(delegate {
                    this.OnLoad(null);
                }));
                this.myAdvancedControl = this.AdvancedView.GetMonitoringManager().SupportedInterface<IUBProviderInterfaces>().AdvancedControl;
                base.AddInnerControl(this.myAdvancedControl);
                // Only inner controls implementing INotifier get their notifications forwarded to
                // the scope node.
                if (this.myAdvancedControl is INotifier)
                {
                    ((INotifier)this.myAdvancedControl).Notify += new BaseScopeNode.NotifyEventHandler(this.AdvancedUserControl_Notify);
                }
                this.iconPictureBox.Image = SnapInContext.GetAdvancedIcon().ToBitmap();
            }
            catch (Exception exception)
            {
                // Failures in any step above go to ErrorHandler instead of the console, and fields
                // assigned before the failure keep their values.
                ErrorHandler.HandleException(SnapInContext.session(), exception, this);
            }
        }

        private void AdvancedUserControl_Notify(object sender, NotifyEventArgs e)
        {
            ((BaseScopeNode)this.AdvancedView.ScopeNode).NotifyNodes(this.AdvancedView, e);
        }

        private void InitLoad()
        {
            ((IUBControls)this.myAdvancedControl).Initialize(this.AdvancedView.GetMonitoringManager());
            base.AddInnerControl(this.myAdvancedControl);
            // Aligns the inner control with the title, e.g. 77 (0x4d) + a left margin of 3 + 1 =
            // 81.
            this.myAdvancedControl.Left = this.label2.Left + this.label2.Margin.Left + 1;
            // 124 (0x7c) lies below the title, which ends at 89 + 21 = 110, and below the
            // separator at 100.
            this.myAdvancedControl.Top = 0x7c;
            base.Controls.Add(this.myAdvancedControl);
        }

        private void label1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.AdvancedView.RaiseUIChangedEvent(ActionType.Navigate, SelectNodeAction.snLicensing);
        }
    }
}
