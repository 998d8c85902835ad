using System;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using EllaVanLib.IISHelper;

namespace Wix3Lib
{
	/// <summary>
	/// The web site the product is installed into: chosen by SITE_ID (the default web site, 1, when empty), read from IIS.
	/// </summary>
	static class SiteInstall
	{
		public const string SITE_CHECK_ERROR_PROPERTY = "SITE_CHECK_ERROR";

		public static IISHelper GetUserDefaultSite(Session session)
		{
			string siteId = session["SITE_ID"];
			return new IISHelper(String.IsNullOrEmpty(siteId) ? "1" : siteId);
		}

		/// <summary>The site's id, name and port into SITE_ID, SITE_NAME and SITE_PORT.</summary>
		public static void SetSiteInfo(Session session, IISHelper site)
		{
			session["SITE_ID"] = site.SiteId;
			session["SITE_NAME"] = site.Name;
			session["SITE_PORT"] = IISHelper.Port(site.ServerBindings);
		}

		public static bool CheckSite(Session session)
		{
			return GetUserDefaultSite(session).Exists;
		}

		/// <summary>The site's SSL port into SITE_SSL_PORT, and SITE_USE_SSL "1" when it has one.</summary>
		public static bool FillSSL(Session session)
		{
			try
			{
				string port = IISHelper.Port(GetUserDefaultSite(session).SecureBindings);
				session["SITE_SSL_PORT"] = port;
				session["SITE_USE_SSL"] = port.Length > 0 ? "1" : "0";
				return true;
			}
			catch (Exception ex)
			{
				session.Log("Cannot read the SSL bindings: " + ex);
				return false;
			}
		}

		/// <summary>Keeps the chosen site's id in the product's key, HKLM\SOFTWARE\EllaVan\[ProductName], value SiteID.</summary>
		public static void StoreSiteID(Session session)
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EllaVan\" + session["ProductName"]))
				key.SetValue("SiteID", session["SITE_ID"]);
		}

		/// <summary>Whether the site's root maps its pages to ASP.NET 2.0 (v2.0.50727); the answer goes to ASP_NET_20.</summary>
		public static bool CheckASPNET20(Session session)
		{
			bool found = Array.Exists(GetUserDefaultSite(session).ScriptMaps, map => map.IndexOf("v2.0.50727", StringComparison.OrdinalIgnoreCase) >= 0);
			session["ASP_NET_20"] = found ? "1" : "0";
			return found;
		}
	}
}
