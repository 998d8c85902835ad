/*
 * Installer custom actions that Windows Installer calls with a Session; they read and write
 * installer properties to fill defaults and check user input. Validation actions report their
 * outcome in the ACTION_SUCCESS property ("1" or "0"), put the reason in an error-text property,
 * and still return Success. They return Failure when an exception is caught, and CheckSite also
 * does so when SSL data can't be filled. Most actions first call Tracer.InitTracing so Trace
 * output reaches the installer log. SiteInstall, UserInstall, Win32SDK and FeedBackPage do the
 * site, account and feedback work, and this class maps their answers onto properties.
 */
using System;
using System.Security.Principal;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Microsoft.Deployment.WindowsInstaller;
using System.DirectoryServices;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using EllaVanLib;

namespace Wix3Lib
{
	public static class CustomActions
	{
		#region Constant string values

		/// <summary>
		/// Name of the property the validation actions set to "1" for a pass and "0" for a fail.
		/// The outcome is carried as installer data because these actions return Success either
		/// way.
		/// </summary>
		private static readonly string ACTION_RESULT = "ACTION_SUCCESS";
        /// <summary>
        /// Accepts one or more word characters (letters, digits, underscore) and nothing else. For
        /// example, "app_1" matches, while "my-app" and "my app" do not.
        /// </summary>
        private const string s_vistualDirectoryPattern = @"^\w+$";

		#endregion

		/// <summary>
		/// Fills default properties before install. It stops with Failure when CHECK_UAC is "1" and
		/// UAC is on, then fills site info, the scheduled-task account and the localised account
		/// names.
		/// </summary>
		[CustomAction]
		public static ActionResult SetDefaultInfos(Session session)
		{
			try
			{
				Tracer.InitTracing(session);

				if (session["CHECK_UAC"] == "1")
				{
					if (ComputerInstall.IsUACEnabled)
					{
						MessageBox.Show(StringResources.UACError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return ActionResult.Failure;
					}
				}

				session.Log("Start setting default infos");

				// UpdateSiteInfo logs and shows its own errors, and its result isn't used here, so
				// the defaults below are filled even if it fails.
				UpdateSiteInfo(session);

				string username = UserInstall.CurrentUser;

				// Defaults the scheduled-task account to the running user in DOMAIN\User form, the
				// form CheckUser later splits on the backslash.
				session["SCHEDULED_TASK_USERNAME"] = username;
				Trace.WriteLine("Current user: " + username);

				// A failed ASP.NET check is only logged; it doesn't stop the action.
				if (session["CHECK_ASP_NET"] == "1")
					if (!SiteInstall.CheckASPNET20(session))
					{
						Trace.WriteLine("Failed to check ASP.NET");
						session.Log("Failed to check ASP.NET");
					}

				UserInstall.FillLocalisedUsers(session);
			}
			catch (Exception ex)
			{
				session.Log(ex.ToString());

				MessageBox.Show("Error: " + ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

				return ActionResult.Failure;
			}

			return ActionResult.Success;
		}

		/// <summary>
		/// Finds the user's default IIS site through SiteInstall and copies its details into
		/// session properties. It can run as its own action or as a step of SetDefaultInfos.
		/// </summary>
		[CustomAction]
		public static ActionResult UpdateSiteInfo(Session session)
		{
			try
			{
				Tracer.InitTracing(session);

				Trace.WriteLine("Start UpdateSiteInfo");

                EllaVanLib.IISHelper.IISHelper des = SiteInstall.GetUserDefaultSite(session);

                SiteInstall.SetSiteInfo(session, des);

                Trace.WriteLine("End UpdateSiteInfo");

				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				session.Log(ex.ToString());

				MessageBox.Show("Error in UpdateSiteInfo: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Hands the site ID to SiteInstall.StoreSiteID for storage; any exception is logged, shown
		/// and turned into Failure.
		/// </summary>
		[CustomAction]
		public static ActionResult StoreRegistryValues(Session session)
		{
			try
			{
				Tracer.InitTracing(session);

				SiteInstall.StoreSiteID(session);

				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				session.Log(ex.ToString());

				MessageBox.Show("Error in StoreRegistryValues: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

				return ActionResult.Failure;
			}
		}

        [CustomAction]
        public static ActionResult CheckSite(Session session)
        {
            try
            {
                Tracer.InitTracing(session);
                // Preset so that a failed site lookup that writes no message of its own reports
                // the site as not found.
                session[SiteInstall.SITE_CHECK_ERROR_PROPERTY] = StringResources.WebSiteNotFound;
                Trace.WriteLine("Checking Site Started...");
                // Trims the alias and writes it back so later steps see the cleaned value; a null
                // property becomes an empty string and fails the next check.
                session["SITE_ALIAS"] = (session["SITE_ALIAS"] ?? String.Empty).Trim();
                if (String.IsNullOrEmpty(session["SITE_ALIAS"]))
                {
                    Trace.TraceError("Empty Vistrual Directory");
                    session[ACTION_RESULT] = "0";
                    session[SiteInstall.SITE_CHECK_ERROR_PROPERTY] = StringResources.VirtualDirectoryFieldEmpty;
                    return ActionResult.Success;
                }
                if (!Regex.IsMatch(session["SITE_ALIAS"], s_vistualDirectoryPattern))
                {
                    Trace.TraceError("Wrong name of Vistrual Directory");
                    session[ACTION_RESULT] = "0";
                    session[SiteInstall.SITE_CHECK_ERROR_PROPERTY] = StringResources.VirtualDirectoryHasWrongSymbols;
                    return ActionResult.Success;
                }
                bool ok = true;
                ok = SiteInstall.CheckSite(session);
                if (ok)
                {
                    session[ACTION_RESULT] = "1";
                    // SSL data is filled only for a site that passed. Failing to fill it returns
                    // Failure even though ACTION_SUCCESS is already "1".
                    if (!SiteInstall.FillSSL(session))
                    {
                        Trace.WriteLine("Fail to fill SSL data");
                        return ActionResult.Failure;
                    }
                }
                else
                {
                    session[ACTION_RESULT] = "0";
                }
            }
            catch (Exception ex)
            {
                session.Log("Error with checking site: " + ex.ToString());
                MessageBox.Show("Error during checking site: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                session[ACTION_RESULT] = "0";
                return ActionResult.Failure;
            }

            Trace.WriteLine("Checking Site Ended...");
            return ActionResult.Success;

        }

		/// <summary>
		/// Checks the scheduled-task credentials in SCHEDULED_TASK_USERNAME/PASSWORD. On any
		/// rejection it writes USER_ACCOUNT_CHECK_ERROR and sets ACTION_SUCCESS to "0".
		/// </summary>
		[CustomAction]
		public static ActionResult CheckUser(Session session)
		{
			try
			{
				Trace.WriteLine("Checking User Started...");
				string narUserName = session["SCHEDULED_TASK_USERNAME"];
				string narPassword = session["SCHEDULED_TASK_PASSWORD"];
				// "CORP\jdoe" splits into 2 parts and is checked, "jdoe" gives 1 part
				// (RewriteAccount), and "a\b\c" gives 3 (AccountMustBeDomain).
				string[] arr = narUserName.Split('\\');
				if(arr.Length > 2)
				{
					session["USER_ACCOUNT_CHECK_ERROR"] = StringResources.AccountMustBeDomain;
					session[ACTION_RESULT] = "0";
					return ActionResult.Success;
				}
				string error = String.Empty;
				bool correctAccount = false;
				if(arr.Length == 2)
					correctAccount = Win32SDK.CheckSchedTaskAccount(arr[0],arr[1], narPassword,ref error);
				else
				{
					session["USER_ACCOUNT_CHECK_ERROR"] = StringResources.RewriteAccount;
					session[ACTION_RESULT] = "0";
					return ActionResult.Success;
				}
				if(!correctAccount)
				{
					session["USER_ACCOUNT_CHECK_ERROR"] = error;
					session[ACTION_RESULT] = "0";
					return ActionResult.Success;
				}
				bool isAdmin = true;
				// The admin check runs only on systems newer than XP; on XP and earlier isAdmin
				// stays true.
				if (!OSTypeDetector.IsNotGreaterXP())
				{
					try
					{
						// If this lookup throws, isAdmin stays true and the account passes with
						// only a log entry.
						isAdmin = UserInstall.IsLocalAdmin(arr[1]);
					}
					catch (Exception ex)
					{
						session.Log("Error during checking if user is an administrator " + ex.ToString());
					}
				}
				if (!isAdmin)
				{
					session["USER_ACCOUNT_CHECK_ERROR"] = String.Format(StringResources.LOCAL_ADMINISTRATOR_REQUIRED, narUserName);
					session[ACTION_RESULT] = "0";
					return ActionResult.Success;
				}
				session[ACTION_RESULT] = "1";
				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				session.Log("Error with checking user: " + ex.ToString());
				// On an unexpected exception the result is emptied rather than set to "0", and the
				// action fails.
				session[ACTION_RESULT] = String.Empty;
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Same checks as CheckUser, applied to SERVICE_ACCOUNT/SERVICE_PASSWORD and reporting
		/// through SERVICE_ACCOUNT_CHECK_ERROR.
		/// </summary>
		[CustomAction]
		public static ActionResult CheckServiceAccount(Session session)
		{
			try
			{
				Trace.WriteLine("Checking service account started...");
				string narUserName = session["SERVICE_ACCOUNT"];
				string narPassword = session["SERVICE_PASSWORD"];
				if (String.IsNullOrEmpty(narUserName))
				{
					session["SERVICE_ACCOUNT_CHECK_ERROR"] = StringResources.AccountEmpty;
					session[ACTION_RESULT] = "0";
					return ActionResult.Success;
				}
				string[] arr = narUserName.Split('\\');
				// Here the mapping differs from CheckUser: a name without a backslash gets
				// AccountMustBeDomain, and more than one backslash gets RewriteAccount.
				if (arr.Length == 1)
				{
					session["SERVICE_ACCOUNT_CHECK_ERROR"] = StringResources.AccountMustBeDomain;
					session[ACTION_RESULT] = "0";
					return ActionResult.Success;
				}
				string error = String.Empty;
				bool correctAccount = false;
				if (arr.Length == 2)
					correctAccount = Win32SDK.CheckSchedTaskAccount(arr[0], arr[1], narPassword, ref error);
				else
				{
					session["SERVICE_ACCOUNT_CHECK_ERROR"] = StringResources.RewriteAccount;
					session[ACTION_RESULT] = "0";
					return ActionResult.Success;
				}
				if (!correctAccount)
				{
					session["SERVICE_ACCOUNT_CHECK_ERROR"] = error;
					session[ACTION_RESULT] = "0";
					return ActionResult.Success;
				}
				bool isAdmin = true;
				if (!OSTypeDetector.IsNotGreaterXP())
				{
					try
					{
						isAdmin = UserInstall.IsLocalAdmin(arr[1]);
					}
					catch (Exception ex)
					{
						session.Log("Error during checking if user is an administrator " + ex.ToString());
					}
				}
				if (!isAdmin)
				{
					session["SERVICE_ACCOUNT_CHECK_ERROR"] = String.Format(StringResources.LOCAL_ADMINISTRATOR_REQUIRED, narUserName);
					session[ACTION_RESULT] = "0";
					return ActionResult.Success;
				}
				session[ACTION_RESULT] = "1";
				return ActionResult.Success;
			}
			catch (Exception ex)
			{
				session.Log("Error with checking service account: " + ex.ToString());
				session[ACTION_RESULT] = String.Empty;
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Always returns Success; the user's answer reaches the installer only through the
		/// property UIHelper sets.
		/// </summary>
		[CustomAction]
		public static ActionResult ShowMessageBox(Session session)
		{
			Tracer.InitTracing(session);
			
			UIHelper.ShowQuestion(session);
			
			return ActionResult.Success;
		}


		[CustomAction]
		public static ActionResult MainSendFeedBack(Session session)
		{
			return FeedBackPage.SendFeedBack(session);
		}

		/// <summary>
		/// Copies the stored upgrader exit code into UPGRADER_EXIT_CODE, with "0" as the fallback.
		/// </summary>
		[CustomAction]
		public static ActionResult CheckUpgraderExitCode(Session session)
		{
			try
			{
				// CreateSubKey opens the key or creates it if it is missing.
				RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EllaVan");
				// A missing value makes GetValue return null, so ToString throws and the catch
				// stores "0".
				string Value = regKey.GetValue("UpgraderResultCode").ToString();
				session["UPGRADER_EXIT_CODE"] = Value;
			}
			catch
			{
				session["UPGRADER_EXIT_CODE"] = "0";
			}
			return ActionResult.Success;
		}
	}
}
