/*
 * Makes the current thread act under another Windows account for the lifetime of an Impersonator.
 * The constructor reverts to the process identity, logs the account on, duplicates the token at
 * impersonation level and impersonates it, and Dispose undoes this. Failures surface as
 * ImpersonationException. A using block restores the identity even when its body throws.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security.Principal;
using System.ComponentModel;

namespace UAVR.Common.Impersonation
{
   public class Impersonator : IDisposable
   {

       /// <summary>
       /// SetLastError lets Marshal.GetLastWin32Error report why a call failed.
       /// </summary>
       [DllImport("advapi32.dll", SetLastError = true)]
       private static extern int LogonUser(
           String lpszUserName,
           String lpszDomain,
           String lpszPassword,
           int dwLogonType,
           int dwLogonProvider,
           ref IntPtr phToken
           );

       [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
       private static extern int DuplicateToken(
           IntPtr hToken,
           int impersonationLevel,
           ref IntPtr hNewToken
           );

       [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
       private static extern bool RevertToSelf();

       [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
       private extern static bool CloseHandle(IntPtr handle);

       private WindowsImpersonationContext _wic;

       public Impersonator(String userName, String domainName, String password)
       {
           StartImpersonation(userName, domainName, password);
       }

       public void Dispose()
       {
           EndImpersonate();
       }

       private void StartImpersonation(string userName, string domainName, string password)
       {
           IntPtr hToken = IntPtr.Zero;
           IntPtr hNewToken = IntPtr.Zero;
          
           const int LOGON32_PROVIDER_DEFAULT = 0;
       
           const int LOGON32_LOGON_NEW_CREDENTIALS = 4;
           const int SecurityImpersonation = 2;   

           try
           {
               // Dropping any impersonation already on the thread makes the logon run as the
               // process identity.
               if (RevertToSelf())
               {
                   if (LogonUser(userName, domainName, password, LOGON32_LOGON_NEW_CREDENTIALS, LOGON32_PROVIDER_DEFAULT, ref hToken) != 0)
                   {
                       if (DuplicateToken(hToken, SecurityImpersonation, ref hNewToken) != 0)
                       {
                           WindowsIdentity wi = new WindowsIdentity(hNewToken);
                           _wic = wi.Impersonate();
                           return;
                       }
                   }
               }

               // Reached when any of the three calls fails, with the error code read from the last
               // failing call. This throw sits inside the try, so the catch below wraps it again
               // and callers see it as the inner exception of a second ImpersonationException.
               throw new ImpersonationException(string.Format("Failed impersonate {0}\\{1}.", domainName, userName), new Win32Exception(Marshal.GetLastWin32Error()));
           }
           catch (Exception ex)
           {
               throw new ImpersonationException(string.Format("Failed impersonate {0}\\{1}.", domainName, userName), ex);
           }
           finally
           {
               // Both token handles are closed on success as well as on failure.
               if (hToken != IntPtr.Zero)
                   CloseHandle(hToken);
               if (hNewToken != IntPtr.Zero)
                   CloseHandle(hNewToken);
           }
       }

       private void EndImpersonate()
       {
           // Clearing _wic makes a second Dispose do nothing.
           if (_wic != null)
           {
               _wic.Undo();
               _wic = null;
           }
       }
   }
}
