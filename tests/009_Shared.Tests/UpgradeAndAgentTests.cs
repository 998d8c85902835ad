using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EllaVanLib;
using Microsoft.Win32;
using RepositoryLib;
using sessioninterfaces;
using sessioninterfaces.ComputerCollectionTypes;
using Xunit;

namespace ELMLib.Tests
{
    public class UpgradeAndAgentTests
    {
        private const string OldParams =
            "<EML_Params><_strSavePath>{0}</_strSavePath><MergingTime>2026-01-01T02:30:00</MergingTime><nMonths>6</nMonths>" +
            "<admin_email_to>a@corp.example;b@corp.example</admin_email_to><strSmtpUser>elm@corp.example</strSmtpUser><strUserName>mailer</strUserName>" +
            "<strUserPassword>{1}</strUserPassword><nSmtpPort>587</nSmtpPort><strSmtpServer>smtp.corp.example</strSmtpServer><bUseAuth>true</bUseAuth>" +
            "<bUseSSL>true</bUseSSL><bUseSSLImplicit>false</bUseSSLImplicit><useagent>true</useagent><bStore>true</bStore></EML_Params>";

        private const string OldArchivingRule =
            "<Rule><Name>ELM_archiving</Name><Type>Archiving</Type><Computers><string>srv1</string><string>srv2</string></Computers>" +
            "<IncludingFilters><Filter><Name>Logons</Name><EventLog>Security</EventLog><EventID>4624</EventID>" +
            "<EventType>EVENTLOG_ERROR_TYPE EVENTLOG_AUDIT_SUCCESS</EventType></Filter></IncludingFilters></Rule>";

        private static INCMProductUpgrageActions2 LoadUpgradePlugIn()
        {
            // as a product's setup loads it: the class by its full name from the product's assembly file
            string assembly = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ELMLib.dll");
            return (INCMProductUpgrageActions2)Activator.CreateInstanceFrom(assembly, "NCM_Setup_Actions.NCM_Setup_Actions_Class").Unwrap();
        }

        [Fact]
        public void TheUpgradePlugInMigratesAnElm66ProfileAndItsRulesAndWritesTheDefaultKeys()
        {
            using (ElmInstall elm = new ElmInstall())
            {
                string old = elm.Combine("old");
                string oldRepository = elm.Combine("OldRepository");
                Directory.CreateDirectory(Path.Combine(old, "Data", "corp"));
                Directory.CreateDirectory(Path.Combine(old, "Rules", "corp"));
                File.WriteAllText(Path.Combine(old, "Data", "corp", "elm_params.xml"), string.Format(OldParams, oldRepository, AD_Utils.EncodeString("secret")));
                File.WriteAllText(Path.Combine(old, "Rules", "corp", "ELM_archiving.xml"), OldArchivingRule);

                INCMProductUpgrageActions2 actions = LoadUpgradePlugIn();
                actions.Init("corp", old);
                Assert.Equal(oldRepository, actions.OldRepositaryPath);
                actions.PerformCopyDumpsAndExtensions(string.Empty, oldRepository);

                Assert.False(File.Exists(Path.Combine(old, "Data", "corp", "elm_params.xml")));
                Assert.False(Directory.Exists(Path.Combine(old, "Rules", "corp")));
                TaskInfo settings = TaskInfo.Load("corp");
                Assert.Equal(oldRepository, settings.CommonRepositoryPath);
                Assert.Equal(new TimeSpan(2, 30, 0), settings.DailyReportTime);
                Assert.Equal(6, settings.LongArchivingPeriod);
                Assert.True(settings.UseAgents && settings.UseLongArchiving && settings.Enable);
                Assert.Equal(new[] { "srv1", "srv2" }, settings.SharedObjectList.Select(o => ((ComputerNameSource)o.Source).Name));
                Assert.All(settings.SharedObjectList, o => Assert.Equal(4, o.Platform.ID));
                Assert.Equal(new[] { "a@corp.example", "b@corp.example" }, settings.SmtpSettings.Emails);
                Assert.Equal("secret", settings.SmtpSettings.Password);
                Assert.Equal(587, settings.SmtpSettings.Port);

                RuleCollection rules = new RuleCollection(elm.Combine("Rules", "corp"));
                Rule archiving = rules.Single(r => r.Type == RuleType.Archiving);
                Assert.Equal(new[] { "All Windows Logs", "Logons", "Application", "Security", "System" }, archiving.IncludingFilters.Select(f => f.Name));
                Filter logons = archiving.IncludingFilters[1];
                Assert.Equal(new[] { 4624 }, logons.EventID);
                Assert.Equal("2,1", logons.Level);
                Assert.Equal(0x0020000000000000UL, logons.Keywords);
                Assert.Equal(NewEventLogRecord.EventTypeList.EVENTLOG_ERROR_TYPE | NewEventLogRecord.EventTypeList.EVENTLOG_FAILED_AUDIT |
                    NewEventLogRecord.EventTypeList.EVENTLOG_SUCCESS_AUDIT, logons.FullEventType);
                Assert.False(logons.SaveToDataBase);
                Assert.All(archiving.IncludingFilters.Where(f => f != logons), f => Assert.False(f.Enabled));
                Assert.Equal(new[] { "Application Errors", "System Errors" }, rules.Where(r => r.Type == RuleType.RealTimeAlerts).Select(r => r.Name).OrderBy(n => n));

                Registry.LocalMachine.DeleteSubKeyTree(ElmInstall.ProductKey + @"\Syslog", false);
                actions.PerformInstallAction();
                Assert.Equal(SyslogLib.RegistryKeys.DefaultRulesPath, SyslogLib.RegistryKeys.ReadKey(SyslogLib.RegistryKeys.Keys.RULES_PATH_KEY, "elm"));
                Assert.Equal(SyslogLib.RegistryKeys.DefaultJunkPath, SyslogLib.RegistryKeys.ReadKey(SyslogLib.RegistryKeys.Keys.JUNK_PATH_KEY, "elm"));
            }
        }

        [Theory]
        [InlineData("corp east")]
        [InlineData("corp - east")]
        public void TheTasksCommandLineGivesItsProfileBackWithTheSpacesInItsName(string profile)
        {
            string commandLine = CmdLineParser.GenerateCmdLine(new TaskInfo { Profile = profile });
            TaskInfo parsed = new TaskInfo();
            Assert.True(CmdLineParser.ParseParams(commandLine, parsed));
            Assert.Equal(profile, parsed.Profile);
            Assert.Equal(profile, CmdLineParser.GetProfileName(commandLine));
        }

        [Fact]
        public void TheAgentRemoverReachesTheAgentsOfTheProfilesComputersAndLogsTheResults()
        {
            using (ElmInstall elm = new ElmInstall())
            {
                PlatformCollection platforms = PlatformCollection.DefaulCollection;
                string list = elm.Combine("computers.txt");
                File.WriteAllText(list, "srv2\n\n  srv3 \nsrv2\n");
                TaskInfoState state = new TaskInfoState();
                state.SharedObjectList.Add(new DiscoverySharedObject(platforms[4], new ComputerNameSource("srv1")));
                state.SharedObjectList.Add(new DiscoverySharedObject(platforms[4], new FilePathSource(list)));
                state.SharedObjectList.Add(new DiscoverySharedObject(platforms[6], new ComputerNameSource("sql1")));
                XmlUtility.WriteToFile(XmlUtility.Obj2XmlStr(state), elm.Combine("Data", "corp east", "settings.xml"));

                string log = Path.Combine(Path.GetDirectoryName(typeof(AgentRemover).Assembly.Location), "Tracing", "AgentRemover.log");
                long before = File.Exists(log) ? new FileInfo(log).Length : 0;
                new AgentRemover().PerformAction("corp east");

                string written = File.ReadAllText(log).Substring((int)before);
                string[] lines = written.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
                Assert.Contains("Operation finished. Results are listed below:", lines[0]);
                Assert.Equal(new[] { "srv1", "srv2", "srv3" }, lines.Skip(1).Select(l => l.Substring(0, l.IndexOf(':'))));
            }
        }
    }
}
