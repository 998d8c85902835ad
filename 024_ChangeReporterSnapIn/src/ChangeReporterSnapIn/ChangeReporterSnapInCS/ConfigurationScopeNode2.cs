/*
 * A form view that hands initialization to its base and returns the configuration stored in its
 * scope node's Tag.
 */
using Microsoft.ManagementConsole;

sealed class ConfigurationScopeNode2 : NotifyingFormView
{
	protected override void OnInitialize(AsyncStatus status)
	{
		base.OnInitialize(status);
	}

	public EllaVan.ChangeReporterConfigurator.ChangeReporterConfiguration GetConfiguration()
	{
		// The cast throws InvalidCastException if Tag holds another type, and returns null if Tag
		// is null.
		return (EllaVan.ChangeReporterConfigurator.ChangeReporterConfiguration)((Node)ScopeNode).Tag;
	}
}
