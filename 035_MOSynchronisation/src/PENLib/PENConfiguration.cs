using System.Collections.Generic;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib;

namespace EllaVan.PENProvider.PENConfiguration
{
    /// <summary>
    /// The configuration of the Password Expiration Notifier provider for one managed object (a domain), as the
    /// console keeps it (XML in the provider reference): the settings of the PEN task.
    /// </summary>
    public class PENConfiguration
    {
        public List<MailAddress> MailAddresses = new List<MailAddress>();
        public int _nDayExpPeriodNotify = 14;
        public int DayExpPeriodAdmNotify = 14;
        public bool bCommercialControlsEnabled;
        public bool bFilterByAccountName;
        public bool bFilterByOU;
        public bool bFilterByGroup;
        public bool bIgnoreExpiredUsers;
        public bool bIgnoreNextLogonChangePwdUsers;
        public bool bIgnorePwdNeverExpUsers = true;
        public bool bIgnoreUsersWithoutEmails = true;
        public bool bNotifyAdmins = true;
        public bool bNotifyUser = true;
        public bool bNotifyManagers;
        public bool bSingleUsrExp;
        public bool bSMSSingleUsrExp;
        public bool SendSms;
        public string strPropertyForEmailAdress = "mail";
        public string strProvider = string.Empty;
        public int nSMSDayExpPeriodNotify = 3;
        public List<string> lstOUs = new List<string>();
        public List<string> lstGroups = new List<string>();
        public List<string> lstUsersWildcards = new List<string>();
        public int nManMAXPwdAge;
        public bool isWorkOnlyWithFineGrandedPolicies;
        public string credsCredentials = string.Empty;
        public string StrAlterFrom = string.Empty;
        public bool BUseAlterFromAddress;
        public bool TrackExpiringUsers = true;
        public bool BSingleAccountExp;
        public int nDayAccountExpPeriod = 14;
    }

    /// <summary>Reads and writes the XML of a <see cref="PENConfiguration"/>.</summary>
    public class PENConfigurator
    {
        private PENConfiguration configuration = new PENConfiguration();

        public PENConfiguration Configuration
        {
            get { return configuration; }
        }

        /// <summary>The configuration of a new managed object.</summary>
        public string DefaultConfiguration
        {
            get { return XmlUtility.Obj2XmlStr(new PENConfiguration()); }
        }

        /// <summary>Reads a configuration; none (empty) leaves the default one.</summary>
        public void Load(string xml)
        {
            configuration = string.IsNullOrEmpty(xml) ? new PENConfiguration() : XmlUtility.XmlStr2Obj<PENConfiguration>(xml);
        }

        public string Save()
        {
            return XmlUtility.Obj2XmlStr(configuration);
        }
    }
}

namespace PenCommon
{
    /// <summary>The names under which the console knows the Password Expiration Notifier provider.</summary>
    public static class Consts
    {
        public const string DefaultProviderDisplayName = "Password Expiration Notifier";
    }
}
