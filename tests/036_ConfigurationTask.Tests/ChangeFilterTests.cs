using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SCMLib.EventAnalysis.Filters;
using SCMLib.EventAnalysis.Streams;
using SCMLib.Impl;
using SCMLib.ServerSessions;
using Xunit;

namespace ConfigurationTask.Tests
{
    public class ChangeFilterTests
    {
        private static SCChangeElem Change(int second, string action, string name, string property = null, string oldValue = null, string newValue = null, string user = null)
        {
            return new SCChangeElem { Time = new DateTime(2026, 1, 1, 0, 0, second), Action = action, ObjectClass = "Service", ObjectName = name, Property = property, OldValue = oldValue, NewValue = newValue, User = user };
        }

        /// <summary>
        /// The chain the import reads a session's changes through: modifications of one property within the window
        /// become one, an object added and removed within it goes, a change with no user gets the stand-in user, one of
        /// several users is split, and the omit list drops what it names; the reader starts again after a count.
        /// </summary>
        [Fact]
        public void TheImportsFilterChainJoinsDropsAndSplitsChanges()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sccr-filters-" + Guid.NewGuid().ToString("N"));
            try
            {
                ChangesFileReader.Write(new List<SCChangeElem>
                {
                    Change(0, SCChangeElem.Modified, "w3svc", "Start", "Manual", "Auto"),
                    Change(3, SCChangeElem.Modified, "w3svc", "Start", "Auto", "Disabled"),
                    Change(4, SCChangeElem.Added, "tmp"),
                    Change(5, SCChangeElem.Removed, "tmp"),
                    Change(6, SCChangeElem.Added, "sshd", user: "alice; bob"),
                    Change(20, SCChangeElem.Modified, "w3svc", "Start", "Disabled", "Auto"),
                    Change(21, SCChangeElem.Removed, "telnet"),
                }, Path.Combine(folder, "changes.xml"));
                List<Filter<SCChangeElem>> filters = new List<Filter<SCChangeElem>>
                {
                    new ModifyCombiner(6000), new AddOrRemoveCombiner(6000), new UserStub(new DateTime(2026, 1, 1)), new UserSplitter(),
                    new OmitReportFilter(new List<string[]> { new[] { "Agent", "*", "Service", "tel*" }, new[] { "Other", "*", "*", "*" } }, "Agent", "srv1"),
                };
                IReader<SCChangeElem> reader = new ConveyerToReader<SCChangeElem>(new FilterChain<SCChangeElem>(filters)
                    .CreateInputConveyer(new ReaderToConveyer<SCChangeElem>(new ChangesFileReader(new List<ChangesFile> { new ChangesFile("changes.xml") }, folder))));
                ScObjCounter counter = new ScObjCounter(reader);
                counter.RefreshCount();

                List<string> read = new List<string>();
                for (SCChangeElem c = reader.Read(); c != null; c = reader.Read())
                    read.Add(string.Join(" ", c.Action, c.ObjectName, c.OldValue, c.NewValue, c.User));
                Assert.Equal(new[]
                {
                    "Modified w3svc Manual Disabled N/A",
                    "Added sshd   alice",
                    "Added sshd   bob",
                    "Modified w3svc Disabled Auto N/A",
                }, read);
                Assert.Equal(4, counter.Count);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
