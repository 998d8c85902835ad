/*
 * Maps rules to rule files and back: builds a rule's file name and search patterns, gives the
 * pattern for all rule files, checks a file name, and extracts a parameter dictionary from a rule
 * file name.
 */
using System.Collections.Generic;

namespace EllaVan.ChangeReporterRealTime
{
    public interface IRuleNameProcessor<FilterType, AlertTemplateType>
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate
    {
        string GetRuleFileName(Rule<FilterType, AlertTemplateType> rule);

        string GetRuleFileSearchPattern(Rule<FilterType, AlertTemplateType> rule);

        string GetAllRuleFilesSearchPattern();

        bool ValidateFileName(string fileName);

        string GetOriginalFileName(Rule<FilterType, AlertTemplateType> rule);

        Dictionary<string, object> GetParameters(string ruleFileName);

        string RuleFileExtension { get; }
    }
}
