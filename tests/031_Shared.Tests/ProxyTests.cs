using System;
using System.Net;
using System.Windows.Forms;
using EllaVan.SqlWizard.SharedData.Common;
using EllaVan.SqlWizard.SharedData.Proxy;
using Microsoft.Win32;
using sessioninterfaces.Tests;
using Xunit;
using static EllaVan.SqlWizard.Tests.WizardDriver;

namespace EllaVan.SqlWizard.Tests
{
    public class ProxyTests
    {
        [Fact]
        public void ProxySettingsAreStoredInTheRegistryAndLoadedBack()
        {
            ProxySettings settings = new ProxySettings();
            settings.PrxyAddress = "proxy.corp.local";
            settings.PrxyPort = 3128;
            settings.PrxyUseAuthorization = true;
            settings.PrxyUserLogin = "CORP\\joe";
            settings.PrxyUserPassword = "pa55";
            try
            {
                Assert.True(settings.StoreToRegistry());
                using (RegistryKey key = CommonUtils.GetOrCreateWorkedRegistryKey(string.Empty, string.Empty))
                {
                    Assert.Equal("joe", key.GetValue(Settings.ProxyUserLogin));
                    Assert.NotEqual("pa55", key.GetValue(Settings.ProxyPassword));
                }

                ProxySettings loaded = new ProxySettings();
                Assert.True(loaded.LoadFromRegistry());
                Assert.Equal("proxy.corp.local", loaded.PrxyAddress);
                Assert.Equal(3128, loaded.PrxyPort);
                Assert.True(loaded.PrxyUseAuthorization);
                Assert.Equal("CORP\\joe", loaded.PrxyUserLogin);
                Assert.Equal("pa55", loaded.PrxyUserPassword);

                WebProxy proxy = loaded.GetProxy();
                Assert.Equal(new Uri("http://proxy.corp.local:3128/"), proxy.Address);
                NetworkCredential credential = (NetworkCredential)proxy.Credentials;
                Assert.Equal("CORP", credential.Domain);
                Assert.Equal("joe", credential.UserName);
                Assert.Equal("pa55", credential.Password);
            }
            finally
            {
                using (RegistryKey key = CommonUtils.GetOrCreateWorkedRegistryKey(string.Empty, string.Empty))
                    foreach (string name in new[] { Settings.ProxyAddress, Settings.ProxyPort, Settings.ProxyUseAuthorization, Settings.ProxyDomain, Settings.ProxyUserLogin, Settings.ProxyPassword })
                        key.DeleteValue(name, false);
            }
        }

        [Fact]
        public void StoringTheSettingsKeepsTheDomainOfTheLoginForTheProxyBuiltAfterwards()
        {
            ProxySettings settings = new ProxySettings();
            settings.PrxyAddress = "proxy.corp.local";
            settings.PrxyPort = 3128;
            settings.PrxyUseAuthorization = true;
            settings.PrxyUserLogin = "CORP\\joe";
            settings.PrxyUserPassword = "pa55";
            try
            {
                Assert.True(settings.StoreToRegistry());
                Assert.Equal("CORP\\joe", settings.PrxyUserLogin);
                NetworkCredential credential = (NetworkCredential)settings.GetProxy().Credentials;
                Assert.Equal("CORP", credential.Domain);
                Assert.Equal("joe", credential.UserName);
            }
            finally
            {
                using (RegistryKey key = CommonUtils.GetOrCreateWorkedRegistryKey(string.Empty, string.Empty))
                    foreach (string name in new[] { Settings.ProxyAddress, Settings.ProxyPort, Settings.ProxyUseAuthorization, Settings.ProxyDomain, Settings.ProxyUserLogin, Settings.ProxyPassword })
                        key.DeleteValue(name, false);
            }
        }

        [Fact]
        public void TheProxyCredentialsDialogEditsTheSettingsAndIsShownOnceAtATime()
        {
            ProxySettings given = new ProxySettings();
            given.PrxyAddress = "proxy";
            given.PrxyPort = 8080;
            using (ProxyCredentials dialog = new ProxyCredentials(given))
            {
                DialogResult result = DialogResult.None;
                new DialogWatcher().Run(() => result = dialog.ShowDialog(), form =>
                {
                    Assert.Same(dialog, form);
                    using (ProxyCredentials second = new ProxyCredentials())
                        Assert.Equal(DialogResult.Cancel, second.DialogResult);

                    Assert.Equal("proxy", Find<TextBox>(dialog, "txtProxyServer").Text);
                    Assert.Equal("8080", Find<TextBox>(dialog, "txtPort").Text);
                    Assert.False(Find<TextBox>(dialog, "txtUserName").Enabled);
                    Find<TextBox>(dialog, "txtProxyServer").Text = "gateway";
                    Find<TextBox>(dialog, "txtPort").Text = "3129";
                    Find<CheckBox>(dialog, "cbProxyAuthorization").Checked = true;
                    Find<TextBox>(dialog, "txtUserName").Text = "DOM\\ann";
                    Find<TextBox>(dialog, "txtPassword").Text = "pw";
                    Find<Button>(dialog, "OKButton").PerformClick();
                });

                Assert.Equal(DialogResult.OK, result);
                Assert.Equal("gateway", dialog.Settings.PrxyAddress);
                Assert.Equal(3129, dialog.Settings.PrxyPort);
                Assert.True(dialog.Settings.PrxyUseAuthorization);
                Assert.Equal("DOM\\ann", dialog.Settings.PrxyUserLogin);
                Assert.Equal("pw", dialog.Settings.PrxyUserPassword);
            }
            using (ProxyCredentials next = new ProxyCredentials())
                Assert.NotEqual(DialogResult.Cancel, next.DialogResult);
        }
    }
}
