/*
 * Console form view whose GetConfiguration returns its scope node's Tag cast to
 * ChangeReporterConfiguration.
 */
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;

internal sealed class ConfigurationView : FormView
{
	protected override void OnInitialize(AsyncStatus status)
	{
		base.OnInitialize(status);
	}

	public ChangeReporterConfiguration GetConfiguration()
	{
		return (ChangeReporterConfiguration)((Node)base.ScopeNode).Tag;
	}
}
