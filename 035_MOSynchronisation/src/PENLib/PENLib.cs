using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using sessioninterfaces;

namespace PENLib
{
    /// <summary>The names of the Password Expiration Notifier's tasks: one task a domain.</summary>
    public class SheduleTaskNames : ProductTaskNames
    {
        public SheduleTaskNames()
            : base("Password Expiration Notifier", eSessionProvider.MetaPENProvider)
        {
        }
    }

    /// <summary>
    /// The settings of a Password Expiration Notifier task: the domain whose passwords it watches, whom it notifies
    /// and when, which users it skips, and the SMTP server and SMS gateway it sends through. The task's command line
    /// carries them (CmdLineParser).
    /// </summary>
    public class CTaskInfo
    {
        public string StrDomainName = Environment.UserDomainName;
        public ArrayList LstAdminAddrs = new ArrayList();
        public string SmtpServer = string.Empty;
        public int SmtpPort = 25;
        public string SmtpUserFrom = string.Empty;
        public bool SmtpUseSSL;
        public bool UseSSLImplicit;
        public bool SmtpAuth;
        public string SmtpUserName = string.Empty;
        public string SmtpPass = string.Empty;
        public int NDayExpPeriodNotify = 14;
        public int NDayExpPeriodAdmNotify = 14;
        public bool BCommercialControlsEnabled;
        public bool BFilterByAccountName;
        public bool BFilterByOU;
        public bool BFilterByGroup;
        public bool BIgnoreExpiredUsers;
        public bool BIgnoreNextLogonChangePwdUsers;
        public bool BIgnorePwdNeveExpUsers = true;
        public bool BIgnoreUsersWithoutEmails = true;
        public bool BNotifyAdmins = true;
        public bool BNotifyUser = true;
        public bool BNotifyManagers;
        public bool BSingleUsrExp;
        public bool BSmsSingleUsrExp;
        public bool SendSms;
        public string StrPropertyForEmailAdress = "mail";
        public string StrProvider = string.Empty;
        public int NSmsDayExpPeriodNotify = 3;
        public List<string> LstOUs = new List<string>();
        public List<string> LstGroups = new List<string>();
        public List<string> LstUsersWildcards = new List<string>();
        public int NManMaxPwdAge;
        public bool IsWorkOnlyWithFineGrandedPolicies;
        public string Credentials = string.Empty;
        public string StrAlterFrom = string.Empty;
        public bool BUseAlterFromAddress;
        public bool TrackExpiringUsers = true;
        public bool BSingleAccountExp;
        public int nDayAccountExpPeriod = 14;

        /// <summary>The settings of a new task.</summary>
        public static CTaskInfo GetDefault()
        {
            return new CTaskInfo();
        }
    }

    /// <summary>
    /// The command line of a Password Expiration Notifier task: "-name=value" options separated by spaces, each name
    /// a setting of CTaskInfo, each value URI-escaped; lists are joined by ";".
    /// </summary>
    public class CmdLineParser
    {
        public static string SEPARATOR = ";";

        /// <summary>Reads a command line into ti; false at the first option that is not a setting of the task.</summary>
        public static bool ParseParams(string strParams, ref CTaskInfo ti)
        {
            foreach (string param in strParams.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int nSeparatorInd = param.IndexOf('=');
                FieldInfo field = nSeparatorInd < 2 || param[0] != '-' ? null
                    : typeof(CTaskInfo).GetField(param.Substring(1, nSeparatorInd - 1), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (field == null)
                    return false;
                string value = Uri.UnescapeDataString(param.Substring(nSeparatorInd + 1));
                string[] items = value.Split(SEPARATOR.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (field.FieldType == typeof(ArrayList))
                    field.SetValue(ti, new ArrayList(items));
                else if (field.FieldType == typeof(List<string>))
                    field.SetValue(ti, new List<string>(items));
                else
                    field.SetValue(ti, Convert.ChangeType(value, field.FieldType));
            }
            return true;
        }
    }
}
