/*
 * Account helpers for the custom actions. They read the running user as DOMAIN\name from the
 * current Windows identity, test whether it belongs to a domain, check credentials against LDAP,
 * and test local-admin membership by impersonating a named user. The helpers that read the running
 * user share GetCurrentUserParameters and treat any name that doesn't split into exactly two parts
 * as unknown. FillLocalisedUsers stores the localised names of SYSTEM and the local administrators
 * group in properties.
 */
using System;
using System.DirectoryServices;
using System.Windows.Forms;
using System.Security.Principal;

using Microsoft.Deployment.WindowsInstaller;
using System.Diagnostics;
using EllaVanLib;

namespace Wix3Lib
{
    static class UserInstall
    {
        public static string CurrentUser
        {
            get
            {
                string[] parametres = GetCurrentUserParameters();

                if (null == parametres)
                    return String.Empty;

                string domain = parametres[0];
                string user = parametres[1];

                if (!String.IsNullOrEmpty(user))
                {
                    // Upper-cases only the first letter of the user and the whole domain:
                    // "corp\jdoe" becomes "CORP\Jdoe".
                    string firstSymbol = user.Substring(0, 1).ToUpper();

                    if (user.Length > 1)
                        user = firstSymbol + user.Substring(1);
                    else
                        user = firstSymbol;
                }
                else
                    user = String.Empty;

                return domain.ToUpper() + @"\" + user;
            }
        }

        public static bool CheckDomainUser(string username, string password)
        {
            // Credentials are checked only when the running user is a domain account, and the LDAP
            // path uses that user's domain.
            if (!IsInDomain())
                return false;

            string[] parametres = GetCurrentUserParameters();

            if (null == parametres)
                return false;

            DirectoryEntry entry = null;

            try
            {
                entry = new DirectoryEntry("LDAP://" + parametres[0], username, password);

                // Reading Guid forces the bind with the given credentials; any failure shows up as
                // an exception and yields false.
                Object obj = entry.Guid; // it's simple an access to object to check authentication
            }
            catch
            {
                return false;
            }
            finally
            {
                entry.Dispose();
            }

            return true;
        }

        public static bool IsLocalAdmin(string userName)
        {
            bool isAdmin = false;
            try
            {
                // A failed first construction only shows the error. The same call below then
                // throws to the caller, which CustomActions catches.
                new WindowsIdentity(userName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            using (WindowsIdentity parentIdentity = new WindowsIdentity(userName))
            {   

                // Role membership is read from the impersonated identity, and Undo restores the
                // caller's identity afterwards.
                WindowsImpersonationContext impersonationContext = parentIdentity.Impersonate();
                try
                {
                    using (WindowsIdentity newId = WindowsIdentity.GetCurrent())
                    {
                        WindowsPrincipal principal = new WindowsPrincipal(newId);
                        isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceInformation(ex.ToString());                       
                }
                
                impersonationContext.Undo();
            }

            return isAdmin;
        }

        public static bool IsInDomain()
        {
            string[] parametres = GetCurrentUserParameters();

            if (null == parametres)
                return false;

            // A domain part equal to the machine name (compared ignoring case) means a local
            // account, so the user isn't in a domain.
            if (String.Compare(parametres[0], Environment.MachineName, true) == 0)
                return false;

            return true;
        }

        private static string[] GetCurrentUserParameters()
        {
            string[] parametres = WindowsIdentity.GetCurrent().Name.Split('\\');

            // Returns null unless the name has exactly one backslash, for example "CORP\jdoe".
            if (2 != parametres.Length)
                return null;

            return parametres;
        }

		internal static void FillLocalisedUsers(Session session)
		{
			session["USER_SYSTEM"] = WinUserHelper.GetName(EllaVanLib.WinUserHelper.User.SYSTEM);
			session["LOCAL_ADMINISTRATORS_GROUP"] = WinUserHelper.GetName(EllaVanLib.WinUserHelper.User.LOCAL_ADMINISTRATORS_GROUP);
		}
    }
}
