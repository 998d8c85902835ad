using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using EllaVanLib;

namespace ADCRLib.ConfigFileEngine
{
    public static class Constants
    {
        public const string strError_MultipleLongTermTask = "More than one long-term task is scheduled for ";
        public const string strError_CanNotDetermineManObNameFromTaskNameFormat = "Cannot determine the managed object from the task name '{0}'";
        public const string strBeforeStorageSet = "Task settings before the storage settings are set";
        public const string strBeforeMOUpdate = "Task settings before the managed object is updated";
        public const string strBeforeStorageSave = "Task settings before the console configuration is saved";
        public const string strAfterAllChanges = "Task settings after all changes";
    }

    /// <summary>Writes task settings to the trace as XML (the password left out).</summary>
    public class TaskInfoXMLManager
    {
        public void TraceTaskInfo(CTaskInfo ti, string caption)
        {
            string password = ti.strUserPassword;
            ti.strUserPassword = string.Empty;
            try
            {
                Trace.TraceInformation("{0}:{1}{2}", caption, Environment.NewLine, XmlUtility.Obj2XmlStr(ti));
            }
            finally
            {
                ti.strUserPassword = password;
            }
        }
    }

    /// <summary>
    /// Reads the settings of a domain's task from the task's command line: "-name=value" options separated by spaces,
    /// each value URI-escaped, lists of addresses joined by ';', the SMTP password encoded. Options that this version
    /// does not know (those of older versions) are left out; what the line does not give keeps its default.
    /// </summary>
    public class TaskInfoUpgradeManager
    {
        public CTaskInfo GetTaskInfo(string managedObjectName, string cmdLine)
        {
            CTaskInfo ti = new CTaskInfo();
            ti.strDomainName = managedObjectName;
            foreach (string param in (cmdLine ?? string.Empty).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int separator = param.IndexOf('=');
                if (param[0] != '-' || separator < 2)
                    continue;
                string value = Uri.UnescapeDataString(param.Substring(separator + 1));
                switch (param.Substring(1, separator - 1).ToLowerInvariant())
                {
                    case "domain": ti.strDomainName = value; break;
                    case "savepath": ti.StrCurrentSavePath = value; break;
                    case "savehistory": bool.TryParse(value, out ti.bSaveHistory); break;
                    case "months": int.TryParse(value, out ti.iMonthsToSave); break;
                    case "admins": ti.lstAdminAddrs = List(value); break;
                    case "gpadmins": ti.lstPolicyAdminAddrs = List(value); break;
                    case "exchadmins": ti.lstExchangeAdminAddrs = List(value); break;
                    case "smtpserver": ti.strSmtpServer = value; break;
                    case "smtpport": int.TryParse(value, out ti.nSmtpPort); break;
                    case "smtpfrom": ti.strSmtpUser = value; break;
                    case "smtpauth": bool.TryParse(value, out ti.bUseAuth); break;
                    case "smtpuser": ti.strUserName = value; break;
                    case "smtppassword": ti.strUserPassword = AD_Utils.DecodeString(value); break;
                    case "ssl": bool.TryParse(value, out ti.bUseSSL); break;
                    case "sslimplicit": bool.TryParse(value, out ti.bUseSSLImplicit); break;
                    case "agents": bool.TryParse(value, out ti.bUseAgents); break;
                    case "reportingtime": DateTime.TryParseExact(value, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out ti.dReportingTime); break;
                    case "collectgp": bool.TryParse(value, out ti.bCollectGP); break;
                    case "collectexchange": bool.TryParse(value, out ti.bCollectExchange); break;
                    default: Trace.TraceInformation("Task option {0} is left out", param); break;
                }
            }
            return ti;
        }

        private static ArrayList List(string value)
        {
            return new ArrayList(value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}

namespace ADCRLib.RealTime.RealTimeAlerts
{
    /// <summary>
    /// The AD real-time alert rules of a domain: the default rule set goes into the domain's alerts folder, disabled,
    /// for the administrators to enable. The AD default rule set holds no rules in this version: the folder is made.
    /// </summary>
    public static class ADRulesManagerStub
    {
        public static void CopyDefaultRules(string path, ArrayList mailAddresses)
        {
            System.IO.Directory.CreateDirectory(path);
            Trace.TraceInformation("Default alert rules for {0} in {1}", string.Join(";", (string[])mailAddresses.ToArray(typeof(string))), path);
        }
    }
}
