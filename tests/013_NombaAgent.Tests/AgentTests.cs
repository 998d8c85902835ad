using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using EllaVanLib.NOMBA;
using Xunit;

namespace NombaAgent.Tests
{
    /// <summary>
    /// The NOMBA agent as its service host starts it, with Mono's event log kept in a temporary folder
    /// (MONO_EVENTLOG_TYPE=local:folder); the access records are handed to the logger as the Exchange feed hands them.
    /// </summary>
    public class AgentTests : IDisposable
    {
        private static readonly Assembly Agent = typeof(EventFields).Assembly;
        private static readonly string ProgramFolder = Path.GetDirectoryName(Agent.Location);
        private readonly string folder = Path.Combine(Path.GetTempPath(), "nomba-" + Guid.NewGuid().ToString("N"));
        private readonly string eventLog;
        private readonly List<string> written = new List<string>();

        public AgentTests()
        {
            eventLog = Path.Combine(folder, "eventlog");
            Directory.CreateDirectory(eventLog);
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventLog);
        }

        public void Dispose()
        {
            foreach (string file in written)
                File.Delete(file);
            Directory.Delete(folder, true);
        }

        private void ProgramFile(string name, params string[] lines)
        {
            string file = Path.Combine(ProgramFolder, name);
            File.WriteAllLines(file, lines);
            written.Add(file);
        }

        private static object StartService(out Type service)
        {
            service = Agent.GetType("ExchangeAgentService");
            object instance = Activator.CreateInstance(service);
            service.GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, new object[] { new string[0] });
            return service.GetProperty("Logger", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        private static void Call(object target, string method, params object[] args)
        {
            try
            {
                target.GetType().GetMethod(method).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>The events of the Application log (the agent's own log is not created here), oldest first.</summary>
        private string[] Events()
        {
            string log = Path.Combine(eventLog, "Application");
            return Directory.Exists(log)
                ? Directory.GetFiles(log, "*.log").OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f))).Select(File.ReadAllText).ToArray()
                : new string[0];
        }

        [Fact]
        public void TheServiceConfiguresTheEventLogOnStartAndLetsGoOfItsLoggerOnStop()
        {
            // mono-service calls OnStart and OnStop; the event log settings Mono does not support are caught.
            object logger = StartService(out Type service);
            Assert.NotNull(logger);
            Assert.True(Directory.Exists(Path.Combine(eventLog, "Application", "Ellavan Eventlog Auditor")));
            service.GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Activator.CreateInstance(service), null);
            Assert.Null(service.GetProperty("Logger", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
        }

        [Fact]
        public void AnAccessRecordIsWrittenWithItsFieldsInTheOrderOfItsChangeTypeUnlessARuleExcludesIt()
        {
            ProgramFile("LogonName.txt", "svc-backup*");
            ProgramFile("MailboxOwner.txt", "*\\board*");
            object logger = StartService(out Type service);

            Call(logger, "WriteEntry", "EventType~Move#Subject~Q3%20plan#LogonName~CORP%5Cjdoe#MailboxOwner~CORP%5Cceo#MailboxGuid~"
                + Guid.NewGuid() + "#ClientAddress~10.1.2.3#TimeGenerated~2026-12-10 08:00#Folder~Inbox#DestinationFolder~Archive");
            string[] events = Events();
            Assert.Single(events);
            Assert.Contains("InstanceID: 7", events[0]);
            // The fields in the order of a Move, then the owner's name resolved through the directory: not here, so empty.
            Assert.Contains("CORP\\jdoe\tCORP\\ceo\t10.1.2.3\t2026-12-10 08:00\tInbox\tArchive\tQ3 plan\t", events[0].Replace('\0', '\t'));

            // An account or a mailbox owner that a rule names is skipped.
            Call(logger, "WriteEntry", "EventType~FolderBind#LogonName~svc-backup01#MailboxOwner~CORP%5Cceo#MailboxGuid~" + Guid.NewGuid());
            Call(logger, "WriteEntry", "EventType~FolderBind#LogonName~CORP%5Cjdoe#MailboxOwner~CORP%5CBoardRoom#MailboxGuid~" + Guid.NewGuid());
            Assert.Single(Events());

            // A field the record lacks is written empty; a record without its type is not written.
            Call(logger, "WriteEntry", "EventType~MailboxLogon#LogonName~CORP%5Cjdoe#MailboxGuid~" + Guid.NewGuid() + "#nonsense");
            Assert.Contains("CORP\\jdoe\t\t\t\t", Events()[1].Replace('\0', '\t'));
            Assert.Throws<KeyNotFoundException>(() => Call(logger, "WriteEntry", "LogonName~CORP%5Cjdoe"));
            Assert.Equal(2, Events().Length);

            Call(logger, "WriteWarning", NombaAgentWarning.NameNotResolved, "The directory is not reachable.");
            Assert.Contains("The directory is not reachable.", Events()[2]);
            Assert.Contains("EntryType: 2", Events()[2]);
        }

        [Fact]
        public void TheExclusionListIsReadAndTheOtherVersionsLoggerWritesAsTheAgentDoes()
        {
            string listFile = Path.Combine(folder, "exclusions.txt");
            File.WriteAllLines(listFile, new[] { "# delegates", "CORP\\assistant = ceo", "CORP\\assistant=cfo", "not a pair" });
            object list = Activator.CreateInstance(Agent.GetType("ExclusionList"), listFile);
            Func<string, string, bool> contains = (key, value) => (bool)list.GetType().GetMethod("Contains").Invoke(list, new object[] { key, value });
            Assert.True(contains("corp\\ASSISTANT", "CFO"));
            Assert.False(contains("CORP\\assistant", "cto"));
            Assert.False(contains("# delegates", ""));

            string rules = Path.Combine(folder, "rules.txt");
            File.WriteAllLines(rules, new[] { "svc-*" });
            Type ruleType = Agent.GetType("ExclusionRule");
            object rule = Activator.CreateInstance(ruleType, rules, "LogonName");
            IList logRules = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(ruleType));
            logRules.Add(rule);
            object logger = Activator.CreateInstance(Agent.GetType("AgentEventLogger"));
            Call(logger, "SetRules", logRules);

            Call(logger, "ProcessChange", "EventType~SendAs#LogonName~svc-mailer#MailboxGuid~" + Guid.NewGuid());
            Call(logger, "ProcessChange", "EventType~SendAs#LogonName~CORP%5Cjdoe#MailboxOwner~CORP%5Cceo#MailboxGuid~" + Guid.NewGuid() + "#Subject~Hi");
            string[] events = Events();
            Assert.Single(events);
            Assert.Contains("InstanceID: 4", events[0]);
            Assert.Contains("CORP\\jdoe\tCORP\\ceo\t\t\t\tHi\t", events[0].Replace('\0', '\t'));
        }
    }
}
