using System.Drawing;
using System.Windows.Forms;
using EllaVan.SnapInLib.Forms;
using Microsoft.ManagementConsole;
using Action = Microsoft.ManagementConsole.Action;

// The console runs the tests one at a time: MMC hosts one snap-in, and nodes notify through one static event.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EllaVan.SnapInLib.Tests
{
    /// <summary>
    /// The tests' snap-in (also opened by hand: mmc.exe 030_SnapIn.Tests.dll): a root node and an
    /// "Event Log Forwarding" node whose form view hosts the library's SessionImporterUserControl.
    /// </summary>
    [SnapInSettings("{6C0D7A51-3B1E-4C55-9A0B-0E3C2D11A030}", DisplayName = "EllaVan SnapInLib")]
    public class ImporterSnapIn : SnapIn
    {
        public readonly BaseScopeNode Root = new BaseScopeNode(false);

        public ImporterSnapIn()
        {
            Root.DisplayName = "EllaVan";
            Root.AddSmallIcon(SystemIcons.Application, false);
            BaseScopeNode forwarding = new BaseScopeNode(true);
            forwarding.DisplayName = "Event Log Forwarding";
            FormViewDescription view = new FormViewDescription();
            view.DisplayName = "Audit Sessions Import";
            view.ViewType = typeof(ImporterFormView);
            view.ControlType = typeof(SessionImporterUserControl);
            forwarding.ViewDescriptions.Add(view);
            Root.Children.Add(forwarding);
            RootNode = Root;
        }
    }

    /// <summary>
    /// Plays the importer's controller: fills the lists (CORP and SALES available, HQ imported) and offers an action
    /// that sends the number of imported domains to the other nodes.
    /// </summary>
    public class ImporterFormView : BaseFormView
    {
        protected override void OnInitialize(AsyncStatus status)
        {
            SessionImporterUserControl control = (SessionImporterUserControl)Control;
            control.AvailableSessions.Clear();
            foreach (string domain in new[] { "CORP", "SALES" })
            {
                control.AvailableSessions.Add(new ListViewItem(domain));
                control.InitialAvailableSessions.Add(domain);
            }
            control.ImportedSessions.Add(new ListViewItem("HQ"));
            control.InitialImportedSessions.Add("HQ");
            control.SetIcons();
            ActionsPaneItems.Add(new Action("Save Import Settings", "Sends the imported domains to the other nodes"));
        }

        protected override void OnAction(Action action, AsyncStatus status)
        {
            NotifyNodes(ActionType.UpdateView, ((SessionImporterUserControl)Control).ImportedSessions.Count);
        }
    }
}
