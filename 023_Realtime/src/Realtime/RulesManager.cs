/*
 * Base class for writing rule sets into a folder. Derived classes supply default rules by
 * overriding GetDefaultRulesCollection, which returns an empty list here. CopyDefaultRules creates
 * the folder if needed, disables every default rule and saves each through a new RuleCollection on
 * that folder, so defaults are written in the off state; CopyRules saves the given rules with
 * their flags unchanged.
 */
using System.Collections.Generic;
using System.IO;
using EllaVan.ChangeReporterRealTime.SnapInNodes;

namespace EllaVan.ChangeReporterRealTime
{
    public abstract class RulesManager<FilterType, AlertTemplateType>
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate
    {
        /// <summary>
        /// return collection of rules in default
        /// </summary>
        /// <param name="mailAddresses"></param>
        /// <returns></returns>
        public virtual List<Rule<FilterType, AlertTemplateType>> GetDefaultRulesCollection(List<string> mailAddresses)
        {
            return new List<Rule<FilterType, AlertTemplateType>>();
        }


        /// <summary>
        /// Changes the passed rules themselves rather than copies.
        /// </summary>
        public virtual void DisableAllRules(List<Rule<FilterType,AlertTemplateType>> rules)
        {
            foreach (Rule<FilterType, AlertTemplateType> rule in rules)
            {
                rule.Enabled = false;
            }
        }

        public virtual void CopyRules(List<Rule<FilterType, AlertTemplateType>> rules, string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Building the collection also loads any rule files already in the folder. Each Add
            // saves one file, replaces files for a rule of the same name, and points the rule's
            // RuleCollection at this collection.
            RuleCollection<FilterType, AlertTemplateType> collection = new RuleCollection<FilterType, AlertTemplateType>(path, new RulesNamesProcessor<FilterType, AlertTemplateType>());

            foreach (Rule<FilterType, AlertTemplateType> item in rules)
            {
                collection.Add(item);
            }
        }

        public virtual void CopyDefaultRules(string path, List<string> mailAddresses)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            List<Rule<FilterType, AlertTemplateType>> rules = GetDefaultRulesCollection(mailAddresses);
            DisableAllRules(rules);

            RuleCollection<FilterType, AlertTemplateType> collection = new RuleCollection<FilterType, AlertTemplateType>(path, new RulesNamesProcessor<FilterType, AlertTemplateType>());

            foreach (Rule<FilterType, AlertTemplateType> item in rules)
            {
                collection.Add(item);
            }
        }
    }
}
