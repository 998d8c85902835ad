/*
 * Stacks one collapsible panel per audit provider inside a scrolling user control and keeps them
 * stacked as their heights change. LoadAutoAuditProviders stores the list, then creates each panel
 * collapsed and places it just below the previous one. Expanding or collapsing a panel later moves
 * only the panels after it, while UpdateAutoAuditPanels refreshes every panel and then restacks
 * from the first. The layout code reads panels back by their index in Controls, so the Controls
 * order is the visual order. A panel's auto-audit toggle is passed outward as
 * ProviderAutoAuditSettingChangedEvent, carrying that panel's provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;


namespace EllaVan.ChangeReporterSnapIn
{
    public class CollapsePanelContainer : System.Windows.Forms.UserControl
    {
        IContainer components = null;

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
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Name = "CollapsePanelContainer";
            this.Size = new System.Drawing.Size(529, 253);
            this.ResumeLayout(false);
        }

        #region AutoAudit panels & Events

        public void LoadAutoAuditProviders(List<IAutoAuditProvider> providers)
        {
            // The list must be stored first, because LoadAutoAuditPanels reads it back through
            // GetAutoAuditProviders.
            SetAutoAuditProviders(providers);
            LoadAutoAuditPanels();
        }

        public void UpdateAutoAuditPanels()
        {
            UpdatePanelsAndLayout();
        }

        public event Action<IAutoAuditProvider> ProviderAutoAuditSettingChangedEvent;

        List<IAutoAuditProvider> autoAuditProviders;

        List<IAutoAuditProvider> GetAutoAuditProviders()
        {
            return autoAuditProviders;
        }
        void SetAutoAuditProviders(List<IAutoAuditProvider> value)
        {
            autoAuditProviders = value;
        }

        void LoadAutoAuditPanels()
        {
            // This is the running bottom edge: with Padding.Top 0 and panel heights 30 and 40, the
            // panels land at Y 0 and Y 30, leaving 70.
            int topPosition = this.Padding.Top;
            for (int i = 0; i < GetAutoAuditProviders().Count; i++)
            {
                Control aPanel = AddAutoAuditPanel(GetAutoAuditProviders()[i]);
                MoveAutoAuditPanel(aPanel, topPosition);
                topPosition = MaxTop(aPanel);
            }
        }
        void MoveAutoAuditPanel(Control panel, int topPosition)
        {
            panel.Location = new Point(this.Padding.Left, topPosition);
        }
        int MaxTop(Control panel)
        {
            return panel.Location.Y + panel.Height;
        }
        Control AddAutoAuditPanel(IAutoAuditProvider provider)
        {

            AutoAuditProviderPanel autoAuditProviderPanel = new AutoAuditProviderPanel();
            autoAuditProviderPanel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            autoAuditProviderPanel.AutoSize = true;
            autoAuditProviderPanel.Initialize(provider);
            // Each panel starts collapsed and sizes itself through AutoSize, so the first stacking
            // uses the collapsed heights.
            autoAuditProviderPanel.Expand(false);
            autoAuditProviderPanel.ExpandStateChangedEvent += new Action<AutoAuditProviderPanel>(OnProviderStateChanged);
            autoAuditProviderPanel.AutoAuditEnabledEvent += new Action<AutoAuditProviderPanel>(OnAutoAuditEnabledEvent);


            this.Controls.Add(autoAuditProviderPanel);
            return autoAuditProviderPanel;
        }

        AutoAuditProviderPanel GetAutoAuditProviderPanel(int index)
        {
            return this.Controls[index] as AutoAuditProviderPanel;
        }

        void UpdatePanelsFromIndex(int startIndex)
        {
            // A start index past the last control does nothing; the start panel itself stays in
            // place and only the panels after it move below its bottom edge.
            if (startIndex >= this.Controls.Count)
                return;
            AutoAuditProviderPanel startPanel = GetAutoAuditProviderPanel(startIndex);
            int topPosition = MaxTop(startPanel);
            for (int i = startIndex + 1; i < this.Controls.Count; i++)
            {
                AutoAuditProviderPanel aPanel = GetAutoAuditProviderPanel(i);
                MoveAutoAuditPanel(aPanel, topPosition);
                topPosition = MaxTop(aPanel);
            }
        }
        void UpdatePanelsAndLayout()
        {
            for (int i = 0; i < this.Controls.Count; i++)
            {
                AutoAuditProviderPanel aPanel = GetAutoAuditProviderPanel(i);
                // Each panel's content is refreshed first so that the restack below uses the new
                // heights.
                aPanel.UpdatePanel();
            }
            UpdatePanelsFromIndex(0);

        }
        void OnProviderStateChanged(AutoAuditProviderPanel panel)
        {
            int changedPanelPosition = this.Controls.IndexOf(panel);
            if (changedPanelPosition == -1)
                throw new ArgumentException("Changed panel not found in controls collection");
            // The last panel has nothing below it to move.
            if (changedPanelPosition == this.Controls.Count - 1)
                return;
            UpdatePanelsFromIndex(changedPanelPosition);
        }
        void OnAutoAuditEnabledEvent(AutoAuditProviderPanel panel)
        {
            OnAutoAuditSettingChanged(panel);
        }
        void OnAutoAuditSettingChanged(AutoAuditProviderPanel panel)
        {
            // With no subscriber attached, the toggle is dropped without any effect.
            if (this.ProviderAutoAuditSettingChangedEvent != null)
                ProviderAutoAuditSettingChangedEvent(panel.AutoAuditProvider);
        }
        #endregion
    }
   
}
