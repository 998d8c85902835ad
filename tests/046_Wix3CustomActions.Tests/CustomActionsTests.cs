using System;
using System.Reflection;
using EllaVanLib;
using Microsoft.Win32;
using Xunit;

namespace Wix3Lib.Tests
{
    /// <summary>
    /// What the custom actions do without Windows Installer: the session's properties reach the installer through msi.dll,
    /// which is not here.
    /// </summary>
    public class CustomActionsTests
    {
        private static object CallInternal(string type, string method, params object[] args)
        {
            try
            {
                return typeof(CustomActions).Assembly.GetType(type, true).GetMethod(method, BindingFlags.Static | BindingFlags.Public).Invoke(null, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        [Fact]
        public void AccountChecksLogOnAsABatchJobThroughAdvapi32AndAskWhetherTheUserIsALocalAdministrator()
        {
            string error = string.Empty;
            DllNotFoundException logon = Assert.Throws<DllNotFoundException>(() => Win32SDK.CheckSchedTaskAccount("CORP", "svc-setup", "secret", ref error));
            Assert.Contains("advapi32.dll", logon.Message);
            // The current user here is root, Mono's administrator.
            Assert.True((bool)CallInternal("Wix3Lib.UserInstall", "IsLocalAdmin", Environment.UserName));
        }

        [Fact]
        public void BuiltInAccountsHaveTheirLocalizedNames()
        {
            Assert.Equal("SYSTEM", WinUserHelper.GetName(WinUserHelper.User.SYSTEM));
            Assert.Equal("Administrators", WinUserHelper.GetName(WinUserHelper.User.LOCAL_ADMINISTRATORS_GROUP));
        }

        [Fact]
        public void UacIsOnWhenTheSystemPolicyEnablesLua()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System"))
            {
                key.SetValue("EnableLUA", 1);
                Assert.True((bool)CallInternal("Wix3Lib.ComputerInstall", "get_IsUACEnabled"));
                key.SetValue("EnableLUA", 0);
                Assert.False((bool)CallInternal("Wix3Lib.ComputerInstall", "get_IsUACEnabled"));
            }
        }
    }
}
