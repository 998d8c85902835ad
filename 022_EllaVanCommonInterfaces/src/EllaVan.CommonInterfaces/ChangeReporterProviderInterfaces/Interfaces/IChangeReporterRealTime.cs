/*
 * Real-time contract in which every member is typed as object. It covers a filter editor per
 * client proxy, a template editor, singular and plural alert and filter names, a rules folder path
 * per managed object name, and current and default rules.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterRealTime
    {
        object FilterEditor(IChangeReporterProviderClientProxy clientProxy);

        object TemplateEditor { get; }

        object AlertName { get; }

        object MultipleAlertName { get; }

        object FilterName { get; }

        object MultipleFilterName { get; }

        object ProviderRulesFolderPath(string MOName);

        object CurrentRulesNames { get; set; }

        object DefaultRules { get; }
    }
}
