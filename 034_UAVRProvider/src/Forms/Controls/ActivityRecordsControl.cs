/*
 * Hosts a quick report panel and a report viewer below a fixed header, showing one at a time.
 * selectedControl tracks the visible one, so the form view's OnHide and OnShow act on it. A
 * finished quick report is loaded into the viewer and shown, and the viewer's close button
 * switches back.
 */
using System.Windows.Forms;
using sessioninterfaces;
using Microsoft.VisualBasic.PowerPacks;
using Microsoft.ManagementConsole;
using EllaVan.UAVRProvider.Helpers;
using EllaVan.UAVRProvider;

namespace EllaVan.UAVRProvider.Forms.Controls
{
    public partial class ActivityRecordsControl : EllavanUserControl, IFormViewControl
    {
        /// <summary>
        /// Set in the constructor through CreateActivityRecordsView, so OnHide and OnShow never see
        /// it unset.
        /// </summary>
        private Control selectedControl;
        public ActivityRecordsControl()
            : base()
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
            quickReport.OnReportReady += quickReport_OnReportReady;
            reportViewer.OnCloseButton += reportViewer_OnCloseButton;
            CreateActivityRecordsView();
        }

        void CreateActivityRecordsView()
        {
            reportViewer.Hide();
            quickReport.Show();
            selectedControl = quickReport;
        }

        void ShowReportViewer()
        {
            reportViewer.Show();
            quickReport.Hide();
            selectedControl = reportViewer;
        }

        void reportViewer_OnCloseButton()
        {
            CreateActivityRecordsView();
        }

        void quickReport_OnReportReady(string file, int totalResults, UAVR.ServerLib.AdHocReports.ReportParameters parameters)
        {
            // Invoke runs the update on the control's UI thread and blocks the raising thread
            // until it finishes.
            Invoke((MethodInvoker)delegate
                {
                    string query = HelpFunc.HumanReadableQueryFromParameters(parameters);
                    // The HTML report extension is appended to the file path, and the viewer also
                    // gets a readable query and the result count.
                    reportViewer.LoadReport(file + UAVR.ServerLib.Report.ReportConstants.HtmlReportExtension, query, totalResults);
                    ShowReportViewer();
                });
                

        }

        public void OnHide()
        {
            selectedControl.Hide();
        }

        public void OnShow()
        {
            selectedControl.Show();
        }

        public void Initialize(Microsoft.ManagementConsole.FormView view)
        {
            var proxy = (global::EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderClientProxy)((Microsoft.ManagementConsole.Node)view.ScopeNode).Tag;
            ChangeReporterConfigurator.ChangeReporterConfigurator configurator;
            ChangeReporterProvider isolatedProvider;
            // The quick report is initialized only when both the provider and the configurator
            // resolve from the proxy in the scope node's Tag; otherwise it stays uninitialized.
            if (InterfaceDescoveryHelper.TryGetProvider(proxy, out isolatedProvider) &&
                InterfaceDescoveryHelper.TryGetConfigurator(proxy, out configurator))
            {
                quickReport.Initialize(proxy.ManagedObjectName, configurator, isolatedProvider.LicenseType.HasFreeVersionConstraints);
            }
        }
    }
}
