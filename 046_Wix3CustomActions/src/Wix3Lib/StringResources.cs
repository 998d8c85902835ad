using System.Resources;

namespace Wix3Lib
{
	/// <summary>
	/// The texts the custom actions show or put into the setup's properties (StringResources.resx).
	/// </summary>
	static class StringResources
	{
		private static readonly ResourceManager resourceManager = new ResourceManager("Wix3Lib.StringResources", typeof(StringResources).Assembly);

		public static string UACError { get { return resourceManager.GetString("UACError"); } }
		public static string WebSiteNotFound { get { return resourceManager.GetString("WebSiteNotFound"); } }
		public static string VirtualDirectoryFieldEmpty { get { return resourceManager.GetString("VirtualDirectoryFieldEmpty"); } }
		public static string VirtualDirectoryHasWrongSymbols { get { return resourceManager.GetString("VirtualDirectoryHasWrongSymbols"); } }
		public static string AccountMustBeDomain { get { return resourceManager.GetString("AccountMustBeDomain"); } }
		public static string RewriteAccount { get { return resourceManager.GetString("RewriteAccount"); } }
		public static string LOCAL_ADMINISTRATOR_REQUIRED { get { return resourceManager.GetString("LOCAL_ADMINISTRATOR_REQUIRED"); } }
		public static string AccountEmpty { get { return resourceManager.GetString("AccountEmpty"); } }
	}
}
