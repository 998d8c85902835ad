/*
 * Three scope-node types for the configuration tree. Each passes a display text, an icon, a
 * user-control type and a node type to NodeBaseElement and keeps its data in Tag.
 */
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;

internal sealed class ConsoleAuditNode : NodeBaseElement
{
    private AuditConsoleState consoleAudit = new AuditConsoleState();
    
    public ConsoleAuditNode(ChangeReporterConfiguration changeReporter)
        : base(UiResources.GetText044(), UiResources.GetIcon041(), typeof(ConsoleAuditUserControl), typeof(TaggedScopeNode), true) 
    {
        // Views of this node find the audit state in Tag rather than the configuration, and that
        // state is wired to the configuration's configurator first.
        GetConsoleAudit().SetConfigurator(changeReporter.Configurator);
        this.Tag = GetConsoleAudit();
    }

    public AuditConsoleState GetConsoleAudit()
    {
        return this.consoleAudit;
    }
}

internal sealed class SqlReportingNode : NodeBaseElement
{
    EllaVan.ChangeReporterConfigurator.ChangeReporterConfiguration changeReporter;

    public SqlReportingNode(ChangeReporterConfiguration changeReporter)
        : base(UiResources.GetText152(), UiResources.GetIcon048(), typeof(SQLReportingSettingsUserControl), typeof(ReportSettingsNode), true)
    {
        this.changeReporter = changeReporter;
        // Like the SMTP node, this node puts the configuration object itself into Tag, unlike the
        // audit node.
        this.Tag = this.changeReporter;
    }
}

internal sealed class SmtpSettingsNode : NodeBaseElement
{
    EllaVan.ChangeReporterConfigurator.ChangeReporterConfiguration changeReporter;

    public SmtpSettingsNode(ChangeReporterConfiguration changeReporter)
        : base(UiResources.GetText150(), UiResources.GetIcon149(), typeof(SMTPSettingsUserControl), typeof(ReportConfigNode), true)
    {
        this.changeReporter = changeReporter;
        this.Tag = this.changeReporter;
    }

}
