/*
 * Lets the user pick an Active Directory container in a browse dialog and returns its
 * distinguished name only if the picked object is an organizational unit. The returned path is
 * bound with DirectoryEntry and searched at base scope, so only that object itself is tested
 * against the filter. A cancelled dialog, another object class or any exception yields an empty
 * string.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using EllaVanLib;

namespace EllaVan.OrgUnitCRProviderType
{
    public class CommonFuncs
    {
		public static string SelectOU(IWin32Window wnd)
		{
			string path = String.Empty;
			int result = 0;
			string ouDN = string.Empty;
			try
			{
				result = DsBrowseForContainer.ShowDialog( wnd, ref path);
				Trace.TraceInformation("[CommonFunctionsCSharp.CommonFuncs.SelectOU] Selected OU with path: " + path);
				// Only a result of 1 with a non-empty path goes on to the lookup.
				if ( result == 1 && ! String.IsNullOrEmpty( path ) )
				{
					string ouPath = path;
					System.DirectoryServices.DirectoryEntry directoryEntry = new System.DirectoryServices.DirectoryEntry( ouPath );
					string[] props = new string[] { "distinguishedName", "objectSid", "objectGUID", "objectClass" };
					string filter = "(&(objectCategory=organizationalUnit))";

					System.DirectoryServices.DirectorySearcher searcher = new System.DirectoryServices.DirectorySearcher(directoryEntry, filter, props, System.DirectoryServices.SearchScope.Base);
					System.DirectoryServices.SearchResult singleResult = searcher.FindOne();
					// Both attributes must be present for a match to count.
					if ((singleResult != null) && (singleResult.Properties.Contains("objectGUID")) && (singleResult.Properties.Contains("distinguishedName")))
					{
						ouDN = singleResult.Properties["distinguishedName"][0].ToString();
					}
				}
			}
			catch ( Exception ex )
			{
				Trace.TraceError( "[CommonFunctionsCSharp.CommonFuncs.SelectOU] Exception occured: " + ex.Message );
				Trace.TraceError( "[CommonFunctionsCSharp.CommonFuncs.SelectOU] " + ex.StackTrace );
			}
			return ouDN;
		}
	}
}
