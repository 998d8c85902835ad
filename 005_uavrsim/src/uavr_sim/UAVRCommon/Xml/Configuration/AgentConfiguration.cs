/*
 * Holds the settings sent to an agent, builds a per-user configuration from them and resolves the
 * agent's machine-wide storage folder. Hash is a SHA-1 digest of the XML that ToString produces,
 * so every public field that XmlSerializer writes also changes the hash.
 */
using UAVR.Common;

namespace Configuration
{
	using System;
	using System.Text;
	using System.Security.Cryptography;
	using System.IO;
	using System.Xml.Serialization;

	[Serializable]
	public class AgentConfiguration : IHashProvider
	{
		public VideoConfiguration videoCfg = new VideoConfiguration();
		public SessionConfiguration sessionCfg = new SessionConfiguration();
        public string agentStoragePath = "Schuh";
        public int connectPeriod = 60*1000;
        public UserFilterConfiguration userFilterCfg = new UserFilterConfiguration();
        public ApplicationFilterConfiguration appFilterCfg = new ApplicationFilterConfiguration();

        /// <summary>
        /// The result shares these same video, session and application filter instances rather than
        /// copies, so a change made through either object shows in both; userFilterCfg and
        /// connectPeriod are not passed on.
        /// </summary>
        public UserConfiguration GetUserConfiguration(bool isFullVersion)
		{    
			var uCfg = new UserConfiguration();
			uCfg.videoCfg = videoCfg;
			uCfg.sessionCfg = sessionCfg;
            uCfg.appFilterCfg = appFilterCfg;
			uCfg.IsFullVersion = isFullVersion;
			return uCfg;
		}

        public string GetAgentStoragePath()
        {
            // Resolves agentStoragePath under the common application data folder; if
            // agentStoragePath is already rooted, Path.Combine returns it unchanged.
            return Path.Combine( System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), agentStoragePath);
        }

        public byte[] Hash
        {
            get
            {
                var sha1 = new SHA1CryptoServiceProvider();
                // The XML text becomes bytes through Encoding.Default, so the digest of non-ASCII
                // values depends on the machine's default encoding.
                return sha1.ComputeHash(Encoding.Default.GetBytes(ToString()));
            }
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            using (var sw = new StringWriter(result))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AgentConfiguration));
                serializer.Serialize(sw, this);
            }
            return result.ToString();
        }
	}
}
