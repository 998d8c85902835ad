/*
 * Stores session limits, the per-user storage folder name, a free-space threshold and a privacy
 * message. It resolves storage paths under the current user's local application data folder.
 */
namespace Configuration
{
    using System;
    using System.IO;
    using System.Text; 
    using System.Resources;

    [Serializable]
	public class SessionConfiguration
	{
		public uint idleTimeout;			// time
		public uint maxSessionLength;		// time
		public string userStoragePath;
		public long minFreeSpace;
        public bool privacyMessageEnabled = true;
		public string privacyMessage = Resources2.DefaultPrivacyMessage;

        public SessionConfiguration()
        {
            // 10*60*1000 = 600000 and 60*60*1000 = 3600000; 500*1024*1024 = 524288000, which still
            // fits in int before it is widened to long.
            idleTimeout = 10 * 60 * 1000;
            maxSessionLength = 60 * 60 * 1000;
            userStoragePath = "shuhucha";
            minFreeSpace = 500 * 1024 * 1024;
        }

        public string GetStoragePath()
        {
            string localappdata = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            return Path.Combine(localappdata, userStoragePath);
        }

        public string GetCompletedPath()
        {
            // The Completed folder always sits directly inside the resolved storage path, so
            // changing userStoragePath moves both folders.
            return Path.Combine(GetStoragePath(),"Completed");
        }

        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.AppendLine(string.Format("Idle timeout: {0}",idleTimeout));
            builder.AppendLine(string.Format("Max session length: {0}",maxSessionLength));
            // Prints the resolved full path rather than the raw userStoragePath field.
            builder.AppendLine(string.Format("User storage path: {0}",GetStoragePath()));
            builder.AppendLine(string.Format("Min free space: {0}",minFreeSpace));
            // The message text appears only while privacyMessageEnabled is true.
            builder.AppendLine(string.Format("Privacy message: {0}",privacyMessageEnabled ? privacyMessage : "<disabled>"));

            return builder.ToString();

        }
	}
}
