/*
 * Encodes a rule's name and enabled flag into its file name and reads the flag back. A rule file
 * is named from the encoded rule name, an "@", then "1" for enabled or "0" for disabled, and
 * ".xml". The search patterns for one rule or for all rules, and the parsing in GetParameters and
 * ValidateFileName, follow the same layout. RuleCollection uses this to find, replace and delete
 * files, and RuleCollectionChecker uses it to read enabled state without opening a file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using sessioninterfaces;

namespace EllaVan.ChangeReporterRealTime
{
    public class RulesNamesProcessor<FilterType, AlertTemplateType> : IRuleNameProcessor<FilterType, AlertTemplateType>
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate
    {
        private readonly string fileNameDelimiter = "@";
        private readonly string fileExstension = ".xml";

        public RulesNamesProcessor()
        {
        }

        /// <summary>
        /// Only the exact strings "1" and "0" map to a value; "true", " 1" or "" give null.
        /// </summary>
        public bool? StringToBool(string value)
        {
            if (value == "1")
            {
                return true;
            }
            else if (value == "0")
            {
                return false;
            }
            else
            {
                return null;
            }
        }



        #region IRuleNameProcessor Members

        public string RuleFileExtension
        {
            get { return fileExstension; }
        }

        public string GetRuleFileName(Rule<FilterType, AlertTemplateType> rule)
        {
            StringBuilder outputString = new StringBuilder();
            outputString.Append(GetOriginalFileName(rule));
            outputString.Append(fileNameDelimiter);
            outputString.Append(Convert.ToInt32(rule.Enabled));
            outputString.Append(fileExstension);
            return outputString.ToString();
        }

        public string GetOriginalFileName(Rule<FilterType, AlertTemplateType> rule)
        {
            StringBuilder outputString = new StringBuilder();
            // The encoded name must not contain "@", or GetParameters splits the file name into
            // more than two parts and rejects it.
            outputString.Append(Shared_Methods.ConvertNormalToEncodedManObjName(rule.Name));
            return outputString.ToString();
        }


        /// <summary>
        /// parameters - {status}
        /// </summary>
        /// <param name="ruleFileName"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetParameters(string ruleFileName)
        {
            Dictionary<string, object> collection = new Dictionary<string, object>();

            // remove extention
            ruleFileName = Path.GetFileNameWithoutExtension(ruleFileName);

            string[] values = ruleFileName.Split(fileNameDelimiter.ToCharArray());
            if (values.Length == 2)
            {
                bool? status = StringToBool(values[1]);
                if (status.HasValue)
                {
                    collection.Add("status", values[1]);                       // status
                }
            }
            return collection;
        }

        /// <summary>
        /// "E@*.xml" matches this rule's file with either status, which lets Save find an outdated
        /// file after the flag changes.
        /// </summary>
        public string GetRuleFileSearchPattern(Rule<FilterType, AlertTemplateType> rule)
        {
            StringBuilder outputString = new StringBuilder(GetOriginalFileName(rule));
            outputString.Append(fileNameDelimiter);
            outputString.Append("*");
            outputString.Append(fileExstension);
            return outputString.ToString();
        }

        /// <summary>
        /// Matches every .xml file; ValidateFileName filters out names without a valid status.
        /// </summary>
        public string GetAllRuleFilesSearchPattern()
        {
            StringBuilder outputString = new StringBuilder();
            outputString.Append("*");
            outputString.Append(fileExstension);
            return outputString.ToString();
        }

        public bool ValidateFileName(string fileName)
        {
            Dictionary<string, object> props = GetParameters(fileName);
            if (props.Count > 0 && Path.GetExtension(fileName) == fileExstension)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
