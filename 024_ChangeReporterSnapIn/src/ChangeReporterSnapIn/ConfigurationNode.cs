/*
 * Defines a scope node that stores a ChangeReporterConfiguration and passes the base class its
 * display text, icon, the ScheduleUserControl type, the ConfigurationScopeNode2 type and a true
 * flag.
 */
using System.Windows.Forms;

using Microsoft.ManagementConsole;
using Microsoft.Win32;

using EllaVan.ChangeReporterSnapIn;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.SnapInLib;
using EllaVan.CommonHelper;

using MMCE = Microsoft.ManagementConsole;

/// <summary>
/// Summary description for ConfigurationNode.
/// </summary>
internal sealed class ConfigurationNode : NodeBaseElement
{
    private ChangeReporterConfiguration m_ChangeReporterConfiguration;


	#region Constructors

	public ConfigurationNode( ChangeReporterConfiguration a_Config )
		: base( UiResources.GetText135(),
		UiResources.GetIcon134(),
		typeof( ScheduleUserControl ),typeof(ConfigurationScopeNode2) ,true )
	{
		this.m_ChangeReporterConfiguration = a_Config;
        // The configuration also goes into Tag because GetConfiguration in the form views casts
        // ScopeNode.Tag to ChangeReporterConfiguration.
        this.Tag = this.m_ChangeReporterConfiguration;
    }

    #endregion
}
