using System;
using System.Collections;
using System.IO;

namespace CRVMLib
{
    /// <summary>
    /// The settings of a VMware change reporter task: the vCenter/ESX server and its account, where the snapshots and
    /// reports go, who gets them and through which SMTP server. The task's command line carries them (CmdLineParser).
    /// </summary>
    public class CTaskInfo
    {
        public string strDomainName = string.Empty;
        public string uname = string.Empty;
        public string upass = string.Empty;
        public string strSavePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Snapshots");
        public ArrayList lstAdminAddrs = new ArrayList();
        public ArrayList lstConfAdminAddrs = new ArrayList();
        public string strSmtpServer = string.Empty;
        public int nSmtpPort = 25;
        public string strSmtpUser = string.Empty;
        public bool bSaveHistory;
        public int iMonthsToSave = 24;
        public bool bTaskScheduled = true;
        public bool bTopmost;
    }
}
