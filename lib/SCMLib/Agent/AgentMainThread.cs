using System;
using SCMLib.Agent;
using SCMLib.EventAnalysis;
using SCMLib.ServerSessions;
using SCMLib.ServerSessions.Version0;

namespace SCMLib.Agent.Impl
{
    /// <summary>
    /// The agent's loop: every snapshot interval it takes a system snapshot of this computer and keeps it as a closed
    /// session of the agent's profile in its repository (the agent's data path), until it is asked to stop.
    /// </summary>
    public sealed class AgentMainThread : SCMLib.Impl.ThreadWrapper
    {
        protected override void Run()
        {
            AgentConfigurator config = AgentConfigurator.GetInstance();
            Tracer.TraceFormatInfo("Agent started; sessions go to {0} every {1}", config.PersistentDataPath, config.SnapshotInterval);
            do
            {
                try
                {
                    CollectSession(config.PersistentDataPath, Environment.MachineName);
                }
                catch (Exception ex)
                {
                    Tracer.TraceFormatInfo("The agent could not write a session: {0}", ex);
                }
            }
            while (!WaitForStop(config.SnapshotInterval));
            Tracer.TraceFormatInfo("Agent stopped");
        }

        /// <summary>Writes one closed session of server, holding its system snapshot, under the repository.</summary>
        public static ServerSession CollectSession(string reposPath, string server)
        {
            string serverDir = ServerSessionHelper.GetServerSessionDir(reposPath, ResourcesEx.AGENT_PROFILE, server, Globals.Edition);
            ServerSession session = new ServerSession(server, DateTime.UtcNow);
            SystemSnapshot.Take(server).Save(Funcs.Combine(serverDir, session.AddSnapshot()));
            session.EndTime = DateTime.UtcNow;
            ServerSessionLoader.SaveToFile(session, serverDir);
            Tracer.TraceFormatInfo("Session {0} of {1} written", session.Folder, server);
            return session;
        }
    }
}
