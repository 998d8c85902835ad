using System;
using System.Reflection;
using EllaVanLib;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Xunit;

namespace Wix3Lib.Tests
{
    /// <summary>
    /// The custom actions, run as Windows Installer runs them (TestInstaller does its part), and the helpers they call.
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
        public void LocalAdministratorIsAskedOfTheUsersWindowsIdentity()
        {
            // The current user here is root, Mono's administrator.
            Assert.True((bool)CallInternal("Wix3Lib.UserInstall", "IsLocalAdmin", Environment.UserName));
        }

        [Fact]
        public void CheckUserWantsDomainUserAndStopsAtTheBatchLogon()
        {
            using (TestInstaller installer = new TestInstaller())
            {
                installer.Properties["SCHEDULED_TASK_USERNAME"] = @"CORP\svc\setup";
                Assert.Equal(ActionResult.Success, installer.Run("CheckUser"));
                Assert.Equal("0", installer.Properties["ACTION_SUCCESS"]);
                Assert.Equal(@"Specify the account as DOMAIN\user.", installer.Properties["USER_ACCOUNT_CHECK_ERROR"]);

                installer.Properties["SCHEDULED_TASK_USERNAME"] = "svc-setup";
                Assert.Equal(ActionResult.Success, installer.Run("CheckUser"));
                Assert.Equal(@"The account name is not valid: specify it as DOMAIN\user.", installer.Properties["USER_ACCOUNT_CHECK_ERROR"]);

                installer.Properties["SCHEDULED_TASK_USERNAME"] = @"CORP\svc-setup";
                installer.Properties["SCHEDULED_TASK_PASSWORD"] = "secret";
                Assert.Equal(ActionResult.Failure, installer.Run("CheckUser"));
                Assert.Equal(string.Empty, installer.Properties["ACTION_SUCCESS"]);
                Assert.Contains(installer.Log, line => line.StartsWith("Error with checking user: System.DllNotFoundException: advapi32.dll"));
            }
        }

        [Fact]
        public void UpgraderExitCodeIsReadFromTheRegistry()
        {
            using (TestInstaller installer = new TestInstaller())
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EllaVan"))
            {
                key.SetValue("UpgraderResultCode", 3);
                Assert.Equal(ActionResult.Success, installer.Run("CheckUpgraderExitCode"));
                Assert.Equal("3", installer.Properties["UPGRADER_EXIT_CODE"]);
                key.DeleteValue("UpgraderResultCode");
                Assert.Equal(ActionResult.Success, installer.Run("CheckUpgraderExitCode"));
                Assert.Equal("0", installer.Properties["UPGRADER_EXIT_CODE"]);
            }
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
