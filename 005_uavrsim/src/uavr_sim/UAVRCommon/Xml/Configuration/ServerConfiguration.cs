/*
 * Holds the full server-side settings and builds from them the smaller AgentConfiguration that
 * goes to agents. Mail settings and the video retention values stay here and are not passed on.
 */
namespace Configuration
{
    using System;

    [Serializable]
	public class ServerConfiguration
	{
        public bool configurationEnabled = true;

        public VideoConfiguration videoCfg = new VideoConfiguration();
        public SessionConfiguration sessionCfg = new SessionConfiguration();
        public MailConfiguration mailCfg = new MailConfiguration();
        public UserFilterConfiguration userCfg = new UserFilterConfiguration();
        public ApplicationFilterConfiguration appFilterCfg = new ApplicationFilterConfiguration();

        public bool videoRetentionEnabled = true;
		public int videoRetentionPeriodDays = 0;
		
		public int sessionReportInterval = 60*1000;

		public AgentConfiguration GetAgentConfiguration()
		{
            // When configurationEnabled is false, the agent gets a null user filter, so code that
            // reads userFilterCfg must allow for null.
            var userCfg = configurationEnabled ? this.userCfg : null;
			var aCfg = new AgentConfiguration();
			aCfg.videoCfg = videoCfg;
			aCfg.sessionCfg = sessionCfg;
            aCfg.userFilterCfg = userCfg;
            aCfg.appFilterCfg = appFilterCfg;
            // The session report interval becomes the agent's connect period; both default to
            // 60000.
            aCfg.connectPeriod = sessionReportInterval;
            return aCfg;
		}
	}
}
