/*
 * A scope node that carries a change reporter configuration. It passes a text, an icon, a settings
 * control type, a child node type and a flag to the base, and keeps the configuration in a field
 * and in Tag.
 */
using Microsoft.ManagementConsole;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;

sealed class ChangeReporterNode : NodeBaseElement
{
	private ChangeReporterConfiguration configuration;

	public ChangeReporterNode(ChangeReporterConfiguration configuration)
		: base(UiResources.GetText128(),
		  UiResources.GetIcon124(), typeof(RepositorySettingsUserControl),
		  typeof(ConfigurationScopeNode), true)
	{
		this.configuration = configuration;
		// Code that casts a scope node's Tag to ChangeReporterConfiguration, as
		// ConfigurationScopeNode2.GetConfiguration does, relies on this assignment.
		Tag = this.configuration;
	}
}
