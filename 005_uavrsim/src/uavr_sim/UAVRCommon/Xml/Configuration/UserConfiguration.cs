/*
 * A per-user subset of settings, filled by AgentConfiguration.GetUserConfiguration; its Hash is a
 * SHA-1 of the XML that ToString returns.
 */
using UAVR.Common;

namespace Configuration
{
	using System;
	using System.Security.Cryptography;
	using System.Text;
	using System.IO;
	using System.Xml.Serialization;

    [Serializable]
	public class UserConfiguration : IHashProvider
	{
        /// <summary>
        /// These fields have no initializers, so an instance created directly holds nulls until
        /// they are assigned, and XmlSerializer then leaves those elements out.
        /// </summary>
        public VideoConfiguration videoCfg;
        public SessionConfiguration sessionCfg;
        public ApplicationFilterConfiguration appFilterCfg;
		public bool IsFullVersion;

		public byte[] Hash
		{
			get 
			{
				var sha1 = new SHA1CryptoServiceProvider();
                return sha1.ComputeHash(Encoding.Default.GetBytes(ToString()));
			}
		}

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            using (var sw = new StringWriter(result))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(UserConfiguration));
                serializer.Serialize(sw, this);
            }
            return result.ToString();

        }
	}
}
