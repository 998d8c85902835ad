/*
 * Turns a task's profile into the single command-line option "-profile=<name>" and reads it back.
 * GetProfileName pulls the value out with one regular expression. ParseParams splits the string
 * before each " -name=" token and passes every name/value pair to SetParam. SetParam accepts only
 * the profile option and writes it to the TaskInfo.
 */
using System;
using System.Text.RegularExpressions;
using EllaVanLib;

namespace ELMLib
{
    public class CmdLineParser
    {
        public static string SEPARATOR = ";";

        public static string ProductCode = "Event Log Manager";
        /// <summary>
        /// Evaluated once, when the class is first used, not on each call.
        /// </summary>
        public static bool m_bFullVersion = AD_Utils.IsFullVersion(ProductCode);

        protected static string OPTION_PROFILE_NAME = "profile";
        
        // Generates command line parameters.
        public static string GenerateCmdLine(TaskInfo ti)
        {
            string profile = string.Format("-{0}={1}", OPTION_PROFILE_NAME, ti.Profile);
            return profile;
        }

        // Extracts the profile name from params
        public static string GetProfileName(string strParams)
        {
            // Takes the text after "-profile=" lazily, up to the next " -word=" or the end, so
            // spaces inside a name survive: "-profile=My Logs -x=1" yields "My Logs". With no
            // match the result is an empty string.
            Match m = Regex.Match(strParams, @"(?<=-profile=).+?(?= -\w+=|$)");
            return m.Value;
        }

        public static bool ParseParams(string strParams, TaskInfo ti)
        {
            // Splits only at a space that is followed by "-name=", so spaces inside values stay
            // intact.
            string[] arrParams = Regex.Split(strParams, @" (?=-\w+=)");
            return ParseParams(arrParams, ti);
        }

        // Parses params and sets TaskInfo
        public static bool ParseParams(string[] arrParams, TaskInfo ti)
        {
            // Stops at the first malformed or unknown option and returns false; options applied
            // before it stay set on ti. An empty item fails the '=' test, and an empty array
            // returns true.
            Boolean bretval = true;

            // Parse command line parameters
            foreach (string param in arrParams)
            {

                // Check if param begins with -
                if (param.Length > 0 && '-' != param[0])
                {
                    bretval = false;
                    break;
                }
                int index = param.IndexOf('=');

                // Check if we have = in param
                if (-1 == index || 0 == index)
                {
                    bretval = false;
                    break;
                }
                string paramname = param.Substring(1, index - 1);
                string paramvalue = "";
                int paramvaluelng = param.Length - index - 1;
                if (paramvaluelng > 0)
                {
                    paramvalue = param.Substring(index + 1, (param.Length - index - 1));
                }

                bretval = SetParam(paramname, paramvalue, ti);
                if (!bretval)
                {
                    break;
                }
            }

            return bretval;
        }

        // Sets the value of TaskInfo's parameter
        protected static bool SetParam(string strParamName, string strParamValue, TaskInfo ti)
        {
            Boolean bretval = true;

            if (OPTION_PROFILE_NAME == strParamName)
            {
                ti.Profile = strParamValue;
            }
            else
            {
                bretval = false;
            }
            return bretval;
        }

    }
}
