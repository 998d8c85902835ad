using System;
using System.Collections;

namespace ADCRLib
{
    /// <summary>
    /// The settings of an AD change reporter task (one domain): where the snapshots go and for how long, who gets the
    /// AD, Group Policy and Exchange reports, through which SMTP server, and how and when the changes are collected.
    /// </summary>
    public class CTaskInfo
    {
        public string strDomainName = string.Empty;
        public string StrCurrentSavePath = string.Empty;
        public bool bSaveHistory;
        public int iMonthsToSave = 24;
        public ArrayList lstAdminAddrs = new ArrayList();
        public ArrayList lstPolicyAdminAddrs = new ArrayList();
        public ArrayList lstExchangeAdminAddrs = new ArrayList();
        public string strSmtpServer = string.Empty;
        public int nSmtpPort = 25;
        public string strSmtpUser = string.Empty;
        public bool bUseAuth;
        public string strUserName = string.Empty;
        public string strUserPassword = string.Empty;
        public bool bUseSSL;
        public bool bUseSSLImplicit;
        public bool bUseAgents;
        public DateTime dReportingTime = DateTime.Today.AddHours(3);
        public bool bCollectGP = true;
        public bool bCollectExchange;
    }
}
