/*
 * A console entry point that picks one of two service-removal routines from its first argument and
 * traces each step. The first routine scans the installed services. It stops and unregisters those
 * matching AgentServiceDisplayName or SccrPre40ServiceNames, and renames a display-name match
 * first. It then updates the service whose name equals a fixed string-table value, or registers a
 * new one from the process directory if none exists. Last, it copies the machine's config folder
 * into persistent storage and deletes the config roots. The second routine only stops and
 * unregisters that fixed-name service. Both config steps share the configRoots list, which the
 * static constructor fills once.
 */
using System;
using System.ServiceProcess;
using System.Collections.Generic;
using SCMLib;
using SCMLib.Agent;
using EllaVanLib;


/// <summary>
/// Точка входа мэйн.
/// </summary>
static class ServiceInstaller
{
    /// <summary>
    /// One shared helper serves StopService, CleanServiceDir and both the update and register
    /// paths.
    /// </summary>
    static InstallHelper installHelper = new InstallHelper();
    /// <summary>
    /// Both config steps walk this list in the same order, so each root is migrated before any root
    /// is deleted.
    /// </summary>
    static List<string> configRoots = new List<string>();

    static ServiceInstaller()
    {
        // The single root is an environment variable's value joined with two path parts. It is
        // built before Main runs, so it stays fixed for the whole process.
        configRoots.Add(Funcs.Combine(Environment.GetEnvironmentVariable(StringTable.GetString(419400637)), new[] { StringTable.GetString(419400616), StringTable.GetString(419400614) }));
    }


    [STAThread]
    static int Main(string[] args)
    {
        // Tracing is initialised before the try, so every trace call inside it, including the one
        // in the catch, has a target.
        TraceHelper.InitTracing();
        try
        {
            // With no arguments nothing is removed; only a trace entry is written.
            if (args.Length != 0)
            {
                Tracer.TraceFormatInfo(StringTable.GetString(419400681), (object[])args);
                // Only the first argument selects the routine, and the full argument list is
                // traced as format arguments.
                if (args[0] == StringTable.GetString(419400665))
                {
                    Uninstall();
                    Tracer.TraceFormatInfo(StringTable.GetString(419400662));
                }
                else if (args[0] == StringTable.GetString(419400510))
                {
                    UninstallV2();
                    Tracer.TraceFormatInfo(StringTable.GetString(419400481));
                }
                else
                    Tracer.TraceFormatInfo(StringTable.GetString(419400459), (object)args[0]);
            }
            else
                Tracer.TraceFormatInfo(StringTable.GetString(419400567));
        }
        catch (Exception e)
        {
            // An exception from either routine is traced here, and the process still exits with 0,
            // so the exit code does not show failure.
            Tracer.TraceFormatInfo(StringTable.GetString(419400523), e);
        }
        return 0;
    }

    static void Uninstall()
    {
        // This stays null unless a service name equals the fixed string, and that decides between
        // update and register after the scan.
        ServiceController agentService = null;
        string registerPath;
        string updatePath;
        // Each service takes only the first branch it matches: the fixed name, then
        // AgentServiceDisplayName as service name, then as display name, then
        // SccrPre40ServiceNames. Services matching none are left untouched.
        foreach (ServiceController sc in new List<ServiceController>(ServiceController.GetServices()))
        {
            // This service is only remembered here, not stopped, because it is updated in place
            // after the loop.
            if (string.Equals(sc.ServiceName, StringTable.GetString(419400366), StringComparison.OrdinalIgnoreCase))
            {
                Tracer.TraceFormatInfo(StringTable.GetString(419400350), sc.ServiceName);
                agentService = sc;
            }
            else if (string.Equals(sc.ServiceName, SCMLib.Globals.AgentServiceDisplayName, StringComparison.OrdinalIgnoreCase))
            {
                Tracer.TraceFormatInfo(StringTable.GetString(419400334), sc.ServiceName);
                try
                {
                    // StopService also unregisters the service. A timeout or other failure is
                    // traced, and the scan continues with the next service.
                    StopService(sc, 60);
                    sc.Dispose();
                    Tracer.TraceFormatInfo(StringTable.GetString(419400409), sc.ServiceName);
                }
                catch (Exception e)
                {
                    Tracer.TraceFormatInfo(StringTable.GetString(419400395), sc.ServiceName, e);
                }
            }
            else if (string.Equals(sc.DisplayName, SCMLib.Globals.AgentServiceDisplayName, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    Tracer.TraceFormatInfo(StringTable.GetString(419400236), sc.ServiceName);
                    var sa = new Service(sc.ServiceHandle);
                    // The display name gets a fixed prefix before the stop. If the rename fails it
                    // is traced, and the stop below still runs.
                    sa.SetDisplayName(StringTable.GetString(419400192) + sc.DisplayName);
                    sa.Dispose();
                }
                catch (Exception e)
                {
                    Tracer.TraceFormatInfo(StringTable.GetString(419400298), e);
                }
                Tracer.TraceFormatInfo(StringTable.GetString(419400334), sc.ServiceName);
                try
                {
                    StopService(sc, 60);
                    sc.Dispose();
                    Tracer.TraceFormatInfo(StringTable.GetString(419400409), sc.ServiceName);
                }
                catch (Exception e)
                {
                    Tracer.TraceFormatInfo(StringTable.GetString(419400395), sc.ServiceName, e);
                }
            }
            else if (InstallHelper.SccrPre40ServiceNames.Contains(sc.ServiceName))
            {
                Tracer.TraceFormatInfo(StringTable.GetString(419400334), sc.ServiceName);
                try
                {
                    StopService(sc, 60);
                    sc.Dispose();
                    Tracer.TraceFormatInfo(StringTable.GetString(419400409), sc.ServiceName);
                }
                catch (Exception e)
                {
                    Tracer.TraceFormatInfo(StringTable.GetString(419400395), sc.ServiceName, e);
                }
            }
        }
        // A new GUID after the separator makes this fallback name different on every run. It is
        // used only when the first attempt reports a name clash.
        string uniqueName = SCMLib.Globals.AgentServiceDisplayName + StringTable.GetString(419400122) + Guid.NewGuid().ToString();
        if (agentService != null)
        {
            Tracer.TraceFormatInfo(StringTable.GetString(419400114));
            // Update and register both use the same file name under the process directory.
            updatePath = Funcs.Combine(Funcs.GetProcessDirectory(), StringTable.GetString(419400082));
            try
            {
                installHelper.UpdateService(new Service(agentService.ServiceHandle), updatePath);
                Tracer.TraceFormatInfo(StringTable.GetString(419400188));
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // 1073 and 1078 are the Win32 codes for an existing service and a duplicate
                // service name. Only these retry with uniqueName; other codes end the attempt
                // without a retry.
                if (e.NativeErrorCode == 1073 || e.NativeErrorCode == 1078)
                {
                    Tracer.TraceFormatInfo(StringTable.GetString(419400165), e);
                    try
                    {
                        // The retry reuses the same service handle and only adds the unique name.
                        installHelper.UpdateService(new Service(agentService.ServiceHandle), updatePath, uniqueName);
                        Tracer.TraceFormatInfo(StringTable.GetString(419400188));
                    }
                    catch (Exception ex)
                    {
                        Tracer.TraceFormatInfo(StringTable.GetString(419399962), ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Tracer.TraceFormatInfo(StringTable.GetString(419399962), ex);
            }
        }
        else
        {
            Tracer.TraceFormatInfo(StringTable.GetString(419400048));
            // No service had the fixed name, so a new service is registered instead of updated.
            registerPath = Funcs.Combine(Funcs.GetProcessDirectory(), StringTable.GetString(419400082));
            try
            {
                installHelper.RegisterService(registerPath);
                Tracer.TraceFormatInfo(StringTable.GetString(419400026));
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                if (e.NativeErrorCode == 1073 || e.NativeErrorCode == 1078)
                {
                    Tracer.TraceFormatInfo(StringTable.GetString(419399865), e);
                    try
                    {
                        installHelper.RegisterService(registerPath, uniqueName);
                        Tracer.TraceFormatInfo(StringTable.GetString(419400026));
                    }
                    catch (Exception ex)
                    {
                        Tracer.TraceFormatInfo(StringTable.GetString(419399924), ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Tracer.TraceFormatInfo(StringTable.GetString(419399924), ex);
            }
        }
        Tracer.TraceFormatInfo(StringTable.GetString(419399872));
        // Migration must come first because RemoveConfigData deletes the roots it copies from.
        // MigrateConfig rethrows, so a failed copy skips the removal and reaches Main's catch.
        MigrateConfig();
        Tracer.TraceFormatInfo(StringTable.GetString(419399716));
        RemoveConfigData();
    }

    /// <summary>
    /// Matching here is ordinal and case-sensitive, unlike Uninstall. No register, update or config
    /// work follows the stop.
    /// </summary>
    static void UninstallV2()
    {
        foreach (ServiceController sc in new List<ServiceController>(ServiceController.GetServices()))
        {
            if (sc.ServiceName == StringTable.GetString(419400366))
            {
                Tracer.TraceFormatInfo(StringTable.GetString(419400334), sc.ServiceName);
                try
                {
                    StopService(sc, 60);
                    sc.Dispose();
                    Tracer.TraceFormatInfo(StringTable.GetString(419399687), sc.ServiceName);
                }
                catch (Exception e)
                {
                    Tracer.TraceFormatInfo(StringTable.GetString(419400395), sc.ServiceName, e);
                }
            }
        }
    }

    /// <summary>
    /// Opens a Service wrapper on the handle, sends Stop only if the service is not already
    /// stopped, waits, then unregisters. If the wait times out, WaitForStatus throws, the
    /// unregister step is skipped, and the caller's catch traces the failure.
    /// </summary>
    private static void StopService(ServiceController sc, int timeoutseconds)
    {
        var srv = new Service(sc.ServiceHandle);
        if (sc.Status != ServiceControllerStatus.Stopped)
        {
            Tracer.TraceFormatInfo(StringTable.GetString(419399777), sc.ServiceName);
            sc.Stop();
        }
        Tracer.TraceFormatInfo(StringTable.GetString(419399762), sc.ServiceName);
        // Every caller passes 60, so the wait lasts at most one minute.
        sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, timeoutseconds));
        Tracer.TraceFormatInfo(StringTable.GetString(419401663), sc.ServiceName);

        installHelper.UnregisterService(srv);
        srv.Dispose();
    }

    /// <summary>
    /// Wraps the controller's handle so installHelper can clean the service directory, then
    /// releases the wrapper.
    /// </summary>
    private static void CleanServiceDir(ServiceController sc)
    {
        var srv = new Service(sc.ServiceHandle);
        installHelper.CleanServiceDir(srv);
        srv.Dispose();
    }

    /// <summary>
    /// For each root, the source is root, a fixed part and the machine name; a root without that
    /// folder is only traced.
    /// </summary>
    static void MigrateConfig()
    {
        foreach (var fromRoot in configRoots)
        {
            try
            {
                string sourceDir;
                var parts = new string[2];
                parts[0] = StringTable.GetString(419401639);
                parts[1] = Environment.MachineName;
                if (System.IO.Directory.Exists(sourceDir = Funcs.Combine(fromRoot, parts)))
                {
                    Tracer.TraceFormatInfo(StringTable.GetString(419401613), sourceDir);
                    // The target is PersistentDataPath joined with Sccr30AgentStorage. It is
                    // created when missing, and then the source contents are copied into it.
                    var dataPath = AgentConfigurator.GetInstance().PersistentDataPath;
                    var storageId = InstallHelper.Sccr30AgentStorage;
                    var targetDir = Funcs.Combine(dataPath, storageId.ToString());
                    if (!System.IO.Directory.Exists(targetDir))
                        Funcs.CreateDirectory(targetDir);
                    Funcs.CopyDirectoryContent(sourceDir, targetDir);
                }
                else
                    Tracer.TraceFormatInfo(StringTable.GetString(419401711), sourceDir);
            }
            catch (Exception e)
            {
                Tracer.TraceFormatInfo(StringTable.GetString(419401683), e);
                // Rethrowing stops the loop at the first failing root and also prevents
                // RemoveConfigData from running.
                throw;
            }
        }
    }

    /// <summary>
    /// Deletes each existing root recursively. Failures are traced and the loop moves on to the
    /// next root without rethrowing.
    /// </summary>
    static void RemoveConfigData()
    {
        foreach (var fromRoot in configRoots)
        {
            try
            {
                if (System.IO.Directory.Exists(fromRoot))
                {
                    Tracer.TraceFormatInfo(StringTable.GetString(419401518), fromRoot);
                    System.IO.Directory.Delete(fromRoot, true);
                }
                else
                    Tracer.TraceFormatInfo(StringTable.GetString(419401711), fromRoot);
            }
            catch (Exception e)
            {
                Tracer.TraceFormatInfo(StringTable.GetString(419401474), e);
            }
        }
    }
}
