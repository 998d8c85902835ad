/*
 * Registers a management-console scope node that carries the change-reporter configuration as its
 * tag and offers one form view, SyslogUserControl hosted in ConfigurationView, which opens by
 * default.
 */
using System;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.SnapInLib;

namespace EllaVan.ChangeReporterSnapIn
{
    public class NodeSyslog : BaseScopeNode
    {
        ChangeReporterConfiguration cfg;
        
        public NodeSyslog(ChangeReporterConfiguration Configuration)
            : base(Guid.Empty, true)
        {
            this.cfg = Configuration;
            // Storing the configuration in Tag lets code that holds only the node reach it.
            this.Tag = cfg;
            this.DisplayName = ResourceStrings.GetStringResource16();
            this.AddSmallIcon(ResourceStrings.GetIconResource(), false);

            FormViewDescription view = new FormViewDescription();
            view.DisplayName = EllaVanMessages.MsgNode_Syslog;
            view.ControlType = typeof(SyslogUserControl);
            view.ViewType = typeof(ConfigurationView);
            this.ViewDescriptions.Add(view);
            this.ViewDescriptions.DefaultIndex = 0;
        }
    }
}
