using System;
using System.Collections.Generic;
using Xunit;

namespace EllaVan.ChangeReporterProviderInterfaces.Tests
{
    public class ProviderProtocolTests
    {
        private class Proxy : IChangeReporterProviderClientProxy
        {
            public IChangeReporterConfigurator ChangeReporterConfigurator { get { return null; } }
            public string ProviderConfiguration { get; set; }
            public string ManagedObjectName { get; set; }
            public void Update() { }
            public void UpdateProvider(object sender, EventArgs e) { }
        }

        /// <summary>A provider that answers the properties and commands it supports, as 034 does.</summary>
        private class Provider : IChangeReporterProviderProperties
        {
            public readonly List<object> Received = new List<object>();

            public bool TryGetPropertyValue<T>(SupportedPropertiesType property, out T value)
            {
                object result = null;
                if (property == SupportedPropertiesType.SQLReports)
                    result = true;
                else if (property == SupportedPropertiesType.ProviderInstallDate)
                    result = new DateTime(2026, 1, 2);
                value = result is T ? (T)result : default(T);
                return result is T;
            }

            public bool TryExecuteCommand<T>(SupportedCommandsType type, T parameters) where T : ICommandInputParameter
            {
                if (type != SupportedCommandsType.ProviderSQLSettingsChanged && type != SupportedCommandsType.ProviderCreated)
                    return false;
                Received.Add(parameters);
                return true;
            }
        }

        [Fact]
        public void TheConsoleNamesOfPropertiesAndCommandsReachTheProvider()
        {
            Provider provider = new Provider();
            bool hasReports;
            DateTime registered;
            Assert.True(provider.TryGetPropertyValue(SupportedPropertiesType.HasSQLReportsType, out hasReports) && hasReports);
            Assert.True(provider.TryGetPropertyValue(SupportedPropertiesType.RegistrationDateType, out registered));
            Assert.Equal(new DateTime(2026, 1, 2), registered);
            string text;
            Assert.False(provider.TryGetPropertyValue(SupportedPropertiesType.HasAutoAudit, out text));

            Proxy proxy = new Proxy { ManagedObjectName = "corp.local" };
            ProviderSQLSettingsChangedParameter sql = new ProviderSQLSettingsChangedParameter(proxy, "AD", null, true, "sql1", "CR", "http://rs", "http://rm", true, null, null);
            Assert.True(provider.TryExecuteCommand(SupportedCommandsType.ProviderSQLSettingsChanged, sql));
            Assert.True(provider.TryExecuteCommand(SupportedCommandsType.ManagedObjectCreated, new ManagedObjectCreatedParameter(proxy)));
            Assert.False(provider.TryExecuteCommand(SupportedCommandsType.SetAccount, new ManagedObjectProvidersChangedParameter(proxy)));
            Assert.Equal("sql1", ((ProviderSQLSettingsChangedParameter)provider.Received[0]).SQLServer);
            Assert.Same(proxy, ((ProviderCommandInputParameter)provider.Received[1]).ProviderProxy);
        }
    }

    public class MailAndTaskTests
    {
        private class Recipients : MailRecipientsProvider
        {
        }

        [Fact]
        public void OnlyTheCheckedRecipientsAreListed()
        {
            Recipients recipients = new Recipients();
            recipients.MailAddresses.Add(new MailAddress { Mail = "a@corp.local" });
            recipients.MailAddresses.Add(new MailAddress { Mail = "b@corp.local", Checked = false });
            recipients.MailAddresses.Add(new MailAddress { Mail = "c@corp.local" });
            Assert.Equal("\ta@corp.local\r\n\tc@corp.local", recipients.ConfigStringRepresentation);
            Assert.Equal(string.Empty, recipients.ConfigStringRepresentationSite);
            Assert.Equal("a@corp.local;c@corp.local", MailRecipientsProvider.MailListToString(recipients.MailAddresses, ";"));
            Assert.Equal("a@corp.local;b@corp.local;c@corp.local", MailRecipientsProvider.MailListToString(recipients.MailAddresses, ";", true));
            Assert.Equal("New E-mail Address", ResourcesEx.NewEmailAddress);
        }

        [Fact]
        public void TaskDefaultsComeFromTheUserDomain()
        {
            string saved = Environment.GetEnvironmentVariable("USERDNSDOMAIN");
            try
            {
                Environment.SetEnvironmentVariable("USERDNSDOMAIN", "CORP.LOCAL");
                TaskInfo inDomain = new TaskInfo();
                Assert.Equal("corp.local", inDomain.def_DC_name);
                Assert.Equal("corp.local", inDomain.def_SMTP);
                Assert.Equal(Environment.UserName + "@corp.local", inDomain.def_email_admin);
                Assert.Equal(25, inDomain.def_email_port);

                Environment.SetEnvironmentVariable("USERDNSDOMAIN", null);
                Assert.Equal("admin@example.com", new TaskInfo().def_email_admin);
            }
            finally
            {
                Environment.SetEnvironmentVariable("USERDNSDOMAIN", saved);
            }
        }
    }
}
