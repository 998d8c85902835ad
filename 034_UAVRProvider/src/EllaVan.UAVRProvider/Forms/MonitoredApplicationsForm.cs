/*
 * Edits an application filter made of an include list, switched by a radio button, and an exclude
 * list, switched by a checkbox. Callers fill it with SetupInitialValues before ShowDialog and read
 * GetResultConfig after OK; OK and Cancel close without any validation.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Configuration;
using EllaVan.UAVRProvider.Forms.Controls;

namespace EllaVan.UAVRProvider.Forms
{
    public class MonitoredApplicationsForm : Form
    {
        public MonitoredApplicationsForm()
        {
            InitializeComponent();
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
        private IContainer components;
        private CheckBox chbEnableExcludeAppsFilter;
        private RadioButton btnIncludeApps;
        private RadioButton btnExlcudeApps;
        private Button btnCancel;
        private Button btnOK;
        private Label lblAddOrRemoveApps;
        private ApplicationFilterListControl _includeListControl;
        private ApplicationFilterListControl _excludeListControl;
        private Label lblHintLine2;
        
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MonitoredApplicationsForm));
            this.chbEnableExcludeAppsFilter = new CheckBox();
            this.btnIncludeApps = new RadioButton();
            this.btnExlcudeApps = new RadioButton();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.lblAddOrRemoveApps = new Label();
            this.lblHintLine2 = new Label();
            this._excludeListControl = new ApplicationFilterListControl();
            this._includeListControl = new ApplicationFilterListControl();
            this.SuspendLayout();
            // 
            // chbEnableExcludeAppsFilter
            // 
            resources.ApplyResources(this.chbEnableExcludeAppsFilter, "chbEnableExcludeAppsFilter");
            this.chbEnableExcludeAppsFilter.Name = "chbEnableExcludeAppsFilter";
            this.chbEnableExcludeAppsFilter.UseVisualStyleBackColor = true;
            this.chbEnableExcludeAppsFilter.CheckedChanged += new System.EventHandler(this.chbEnableExcludeAppsFilter_CheckedChanged);
            // 
            // btnIncludeApps
            // 
            resources.ApplyResources(this.btnIncludeApps, "btnIncludeApps");
            this.btnIncludeApps.Name = "btnIncludeApps";
            this.btnIncludeApps.TabStop = true;
            this.btnIncludeApps.UseVisualStyleBackColor = true;
            this.btnIncludeApps.CheckedChanged += new System.EventHandler(this.btnExlcudeApps_CheckedChanged);
            // 
            // btnExlcudeApps
            // 
            resources.ApplyResources(this.btnExlcudeApps, "btnExlcudeApps");
            this.btnExlcudeApps.Name = "btnExlcudeApps";
            this.btnExlcudeApps.TabStop = true;
            this.btnExlcudeApps.UseVisualStyleBackColor = true;
            this.btnExlcudeApps.CheckedChanged += new System.EventHandler(this.btnExlcudeApps_CheckedChanged);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // lblAddOrRemoveApps
            // 
            resources.ApplyResources(this.lblAddOrRemoveApps, "lblAddOrRemoveApps");
            this.lblAddOrRemoveApps.Name = "lblAddOrRemoveApps";
            // 
            // lblHintLine2
            // 
            resources.ApplyResources(this.lblHintLine2, "lblHintLine2");
            this.lblHintLine2.BorderStyle = BorderStyle.Fixed3D;
            this.lblHintLine2.CausesValidation = false;
            this.lblHintLine2.Name = "lblHintLine2";
            // 
            // _excludeListControl
            // 
            resources.ApplyResources(this._excludeListControl, "excludeApplicationListControl1");
            this._excludeListControl.ConfiguredValues = ((System.Collections.Generic.List<ApplicationFilterItem>)(resources.GetObject("excludeApplicationListControl1.ConfiguredValues")));
            this._excludeListControl.Name = "excludeApplicationListControl1";
            // 
            // _includeListControl
            // 
            resources.ApplyResources(this._includeListControl, "includeApplicationListControl1");
            this._includeListControl.ConfiguredValues = ((System.Collections.Generic.List<ApplicationFilterItem>)(resources.GetObject("includeApplicationListControl1.ConfiguredValues")));
            this._includeListControl.Name = "includeApplicationListControl1";
            // 
            // MonitoredApplicationsForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblHintLine2);
            this.Controls.Add(this._excludeListControl);
            this.Controls.Add(this._includeListControl);
            this.Controls.Add(this.lblAddOrRemoveApps);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.chbEnableExcludeAppsFilter);
            this.Controls.Add(this.btnIncludeApps);
            this.Controls.Add(this.btnExlcudeApps);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MonitoredApplicationsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Setting Checked raises the matching CheckedChanged handler only when the value changes,
        /// so Enabled is also set directly here for each list.
        /// </summary>
        public void SetupInitialValues(ApplicationFilterConfiguration filterCfg)
        {
            //Include 
            _includeListControl.ConfiguredValues = filterCfg.includeList.appList;
            _includeListControl.Enabled = filterCfg.includeList.enabled;
            btnIncludeApps.Checked = filterCfg.includeList.enabled;

            //Exclude
            _excludeListControl.ConfiguredValues = filterCfg.excludeList.appList;
            _excludeListControl.Enabled = filterCfg.excludeList.enabled;
            chbEnableExcludeAppsFilter.Checked = filterCfg.excludeList.enabled;
        }

        /// <summary>
        /// The enabled flags come from the radio button and the checkbox, not from the list
        /// controls' Enabled state, and new filter objects are built on every call.
        /// </summary>
        public ApplicationFilterConfiguration GetResultConfig()
        {
            return new ApplicationFilterConfiguration
                {
                    includeList = new ApplicationFilterList
                    {
                        enabled = btnIncludeApps.Checked,
                        appList = _includeListControl.ConfiguredValues
                    },
                    excludeList = new ApplicationFilterList
                    {
                        enabled = chbEnableExcludeAppsFilter.Checked,
                        appList = _excludeListControl.ConfiguredValues
                    }
                };
        }

        #region Event Handling

        private void chbEnableExcludeAppsFilter_CheckedChanged(object sender, System.EventArgs e)
        {
            _excludeListControl.Enabled = chbEnableExcludeAppsFilter.Checked;
        }

        /// <summary>
        /// Both radio buttons are wired to this handler, so the include list is enabled whenever
        /// btnIncludeApps is checked and disabled when the other radio button is chosen.
        /// </summary>
        private void btnExlcudeApps_CheckedChanged(object sender, System.EventArgs e)
        {
            _includeListControl.Enabled = btnIncludeApps.Checked;
        } 
        #endregion
        
    }
}
