using System;
using System.Collections;
using System.Text;
using EllaVanLib;

namespace CRVMLib
{
    /// <summary>
    /// The command line of a VMware change reporter task: "-name=value" options separated by spaces, each value
    /// URI-escaped; lists of addresses are joined by SEPARATOR, the password is encoded.
    /// </summary>
    public class CmdLineParser
    {
        public static string SEPARATOR = ";";

        private const string OPTION_SERVER = "vcserver";
        private const string OPTION_USER = "user";
        private const string OPTION_PASSWORD = "password";
        private const string OPTION_SAVE_PATH = "savepath";
        private const string OPTION_ADMINS = "admins";
        private const string OPTION_CONF_ADMINS = "confadmins";
        private const string OPTION_SMTP_SRV = "smtpserver";
        private const string OPTION_SMTP_SRV_PORT = "smtpport";
        private const string OPTION_SMTP_FROM = "smtpfrom";
        private const string OPTION_STORE_ON = "savehistory";
        private const string OPTION_STORE_MONTHS = "months";

        public static string GenerateCmdLine(CTaskInfo ti)
        {
            StringBuilder cmdLine = new StringBuilder();
            AddParam(cmdLine, OPTION_SERVER, ti.strDomainName);
            AddParam(cmdLine, OPTION_USER, ti.uname);
            AddParam(cmdLine, OPTION_PASSWORD, AD_Utils.EncodeString(ti.upass));
            AddParam(cmdLine, OPTION_SAVE_PATH, ti.strSavePath);
            AddParam(cmdLine, OPTION_ADMINS, String.Join(SEPARATOR, (string[])ti.lstAdminAddrs.ToArray(typeof(string))));
            AddParam(cmdLine, OPTION_CONF_ADMINS, String.Join(SEPARATOR, (string[])ti.lstConfAdminAddrs.ToArray(typeof(string))));
            AddParam(cmdLine, OPTION_SMTP_SRV, ti.strSmtpServer);
            AddParam(cmdLine, OPTION_SMTP_SRV_PORT, ti.nSmtpPort.ToString());
            AddParam(cmdLine, OPTION_SMTP_FROM, ti.strSmtpUser);
            AddParam(cmdLine, OPTION_STORE_ON, ti.bSaveHistory.ToString());
            AddParam(cmdLine, OPTION_STORE_MONTHS, ti.iMonthsToSave.ToString());
            return cmdLine.ToString();
        }

        /// <summary>Reads a command line into ti; false at the first option that is not one of the task's.</summary>
        public static bool ParseParams(string strParams, CTaskInfo ti)
        {
            foreach (string param in strParams.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int nSeparatorInd = param.IndexOf('=');
                if (param[0] != '-' || nSeparatorInd < 2)
                    return false;
                if (!SetParam(param.Substring(1, nSeparatorInd - 1), Uri.UnescapeDataString(param.Substring(nSeparatorInd + 1)), ti))
                    return false;
            }
            return true;
        }

        private static bool SetParam(string strParamName, string strParamValue, CTaskInfo ti)
        {
            switch (strParamName)
            {
                case OPTION_SERVER:
                    ti.strDomainName = strParamValue;
                    break;
                case OPTION_USER:
                    ti.uname = strParamValue;
                    break;
                case OPTION_PASSWORD:
                    ti.upass = AD_Utils.DecodeString(strParamValue);
                    break;
                case OPTION_SAVE_PATH:
                    ti.strSavePath = strParamValue;
                    break;
                case OPTION_ADMINS:
                    ti.lstAdminAddrs = new ArrayList(strParamValue.Split(SEPARATOR.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                    break;
                case OPTION_CONF_ADMINS:
                    ti.lstConfAdminAddrs = new ArrayList(strParamValue.Split(SEPARATOR.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                    break;
                case OPTION_SMTP_SRV:
                    ti.strSmtpServer = strParamValue;
                    break;
                case OPTION_SMTP_SRV_PORT:
                    return int.TryParse(strParamValue, out ti.nSmtpPort);
                case OPTION_SMTP_FROM:
                    ti.strSmtpUser = strParamValue;
                    break;
                case OPTION_STORE_ON:
                    return bool.TryParse(strParamValue, out ti.bSaveHistory);
                case OPTION_STORE_MONTHS:
                    return int.TryParse(strParamValue, out ti.iMonthsToSave);
                default:
                    return false;
            }
            return true;
        }

        private static void AddParam(StringBuilder cmdLine, string name, string value)
        {
            if (cmdLine.Length > 0)
                cmdLine.Append(' ');
            cmdLine.Append('-').Append(name).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
        }
    }
}
