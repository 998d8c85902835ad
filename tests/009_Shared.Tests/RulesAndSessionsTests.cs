using System;
using System.IO;
using System.Linq;
using sessioninterfaces;
using Xunit;

namespace ELMLib.Tests
{
    public class RulesAndSessionsTests
    {
        [Fact]
        public void ARulesFolderIsSavedLoadedAndClonedWithTheDefaultRulesOfTheFreeEdition()
        {
            using (ElmInstall elm = new ElmInstall())
            {
                string folder = elm.Combine("Rules", "corp");
                RuleCollection rules = new RuleCollection(folder);
                rules.Add(Rule.GetDefaultArchivingRule());
                foreach (Rule alert in Rule.GetDefaultAlertRules(new[] { "admin@corp.example" }.ToList()))
                    rules.Add(alert);
                Assert.Equal(3, Directory.GetFiles(folder, "*.xml").Length);

                RuleCollection loaded = new RuleCollection(folder);
                Rule archiving = loaded.Single(r => r.Type == RuleType.Archiving);
                // the free edition archives the whole Application, Security and System logs, no predefined report filters
                Assert.Equal(new[] { "All Windows Logs", "Application", "Security", "System" }, archiving.IncludingFilters.Select(f => f.Name));
                Assert.All(archiving.IncludingFilters.Skip(1), f => Assert.False(f.SaveToDataBase));
                Rule systemErrors = loaded.Single(r => r.Name == "System Errors");
                Assert.Equal(new[] { "admin@corp.example" }, systemErrors.AdminEmails);
                Assert.Equal(EventType.EVENTLOG_ERROR_TYPE, systemErrors.IncludingFilters[0].EventType);
                Assert.Equal(CustomAlertTemplate.DefaultSubject, systemErrors.CustomTemplate.Subject);
                Assert.False(string.IsNullOrEmpty(CustomAlertTemplate.DefaultSubject));

                RuleCollection clone = (RuleCollection)loaded.Clone();
                clone.Single(r => r.Name == "System Errors").IncludingFilters[0].EventID.Add(7000);
                Assert.Empty(systemErrors.IncludingFilters[0].EventID);

                Assert.True(loaded.Remove(systemErrors));
                Assert.Equal(2, new RuleCollection(folder).Count);
            }
        }

        [Fact]
        public void TheSessionProviderListsAddsAndDeletesTheSessionsOfAManagedObjectAndSkipsHiddenOnes()
        {
            using (ElmInstall elm = new ElmInstall())
            {
                string repository = elm.Combine("Repository");
                string encoded = Shared_Methods.ConvertNormalToEncodedManObjName("corp/east");
                SessionProvider writer = new SessionProvider();
                writer.Initialize(repository, encoded, eSessionProvider.ELMVista);
                Assert.Equal(ProviderInitStatus.InitializedWithWarning, writer.Status);

                Session shown = new Session { DateTimeGenerated = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc) };
                shown.AddRecord("srv1_Security.adevt", "", "srv1", "Security", 0);
                shown.AddRecord("srv1_System.adevt", "access denied", "srv1", "System", 5);
                shown.AddRecord("srv2_System.adevt", "", "srv2", "System", 0x1E20);
                writer.AddSession(shown);
                writer.AddSession(new Session { DateTimeGenerated = new DateTime(2026, 12, 2, 8, 0, 0, DateTimeKind.Utc), IsHiddenSession = true });
                string folder = Path.Combine(Path.Combine(repository, "sessions"), encoded);
                Assert.True(File.Exists(Path.Combine(folder, "2026_12_01_08_00_00.elm.xml")));
                File.WriteAllText(Path.Combine(folder, "broken.elm.xml"), "not a session");

                SessionProvider reader = new SessionProvider();
                reader.Initialize(repository, encoded, eSessionProvider.ELMVista);
                Session read = (Session)reader.Sessions.Single();
                Assert.Equal(2, reader.AllSessions.Count);
                Assert.Equal("corp/east", read.ManagedObjectName);
                Assert.Equal(new[] { "srv1", "srv2" }, read.Computers.Select(c => c.Name));
                Assert.Equal(new[] { SessionStatus.Completed, SessionStatus.Error }, read.Computers[0].LogsList.Select(l => l.Status).ToArray());
                Assert.Equal(SessionStatus.Warning, read.Computers[1].LogsList[0].Status);

                reader.DeleteSession(repository, encoded, read);
                Assert.False(File.Exists(Path.Combine(folder, "2026_12_01_08_00_00.elm.xml")));
                Assert.Empty(reader.Sessions);
            }
        }
    }
}
