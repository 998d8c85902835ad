/*
 * Hosts a session control supplied by the provider inside a form view. Initialize casts the view
 * to SessionScopeNode, asks its provider for the session control, and hands that control the
 * provider plus the active and pending sessions before embedding it. The license link forwards a
 * licensing notification back to the same node.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.SnapInLib;
using EllaVanLib;
using Microsoft.ManagementConsole;
using sessioninterfaces;
namespace EllaVan.ChangeReporterSnapIn
{
	public class SessionUserControl : EllavanUserControl, IFormViewControl
	{
        private IContainer components = null;
        SessionScopeNode _snapIn;
        private UserControl control = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SessionUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "SessionUserControl";
            this.Size = new System.Drawing.Size(831, 532);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

         #region IFormViewControl Members
        void IFormViewControl.Initialize(FormView view)
        {
            LicenseClickSender = view;
            _snapIn = (SessionScopeNode)view;
            // The provider's control must also implement ISessionControl, or the cast below throws
            // InvalidCastException.
            this.control = _snapIn.GetProvider().ProviderInterfaces.Provider.SessionControl;
            ((ISessionControl)control).Initialize(
                _snapIn.GetProvider(), 
                _snapIn.GetActiveSession(), 
                _snapIn.GetPendingSession());
            // Embedding comes after Initialize, so the inner control already has its provider and
            // sessions when it is shown.
            AddInnerControl(control);
        }
        #endregion
        #region Implementation
        private void lnkLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _snapIn.SendNotification(ActionType.TaskLink, SelectNodeAction.snLicensing);
        }
        #endregion
    }
}
