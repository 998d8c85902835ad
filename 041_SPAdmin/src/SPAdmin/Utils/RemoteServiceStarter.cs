using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using RemoteService;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SPAdmin.Reflection.Creating;
using SPAdmin.StorageOpeartions;

static class RemoteServiceStarter
{

    internal static string EnsureRemoteService(string Path)
    {
        bool IsStarted = false, Exsists = false;

        string RSName = String.Format(@"SqlAlwaysOnServiceConsole [{0}]", Path) + Program.InstallRoot;

        // Any non-empty string from a RemoteService call is an error message and is returned at
        // once, skipping later steps.
        string result = RemoteService.RemoteService.Exists(ref Exsists, Path, @"127.0.0.1");
        if (!String.IsNullOrEmpty(result))
            return result;
        
        // if not exists in running drectory path create new
        if (!Exsists)
        { 
            // Every file beside the executing assembly is passed to Create.
            string FolderPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Creates remote service file agrgs
            // Finds files
            string[] Arr = System.IO.Directory.GetFiles(FolderPath);
            List<string> files = new List<string>();
            // Assembligs files collection
            for (int i = 0; i < Arr.Length; ++i)
                files.Add(Arr[i]);

            result = RemoteService.RemoteService.Create(Path, files, Program.InstallRoot + @".exe", RSName, @"127.0.0.1", @"SqlAlwaysOnServiceConsole");
            if (!String.IsNullOrEmpty(result))
                return result;
        }

        // Checks whether service is started
        result = RemoteService.RemoteService.IsStarted(ref IsStarted, Path, @"127.0.0.1");
        if (!String.IsNullOrEmpty(result))
            return result;

        // If not started start it
        if (!IsStarted)
        {
            result = RemoteService.RemoteService.Start(Path, @"127.0.0.1");
            if (!String.IsNullOrEmpty(result))
                return result;
            
            // Marks the service started so the wait loop below runs after a fresh start.
            IsStarted = true;
        }
        
        // Waits while service runs
        int TryNumber = 0;
        // Polls every 5 seconds up to 360 times, so about 30 minutes at most; the loop also ends
        // once the service reports it has stopped.
        while (IsStarted && TryNumber < 360)
        {
            Thread.Sleep(5000);
            ++TryNumber;
        
            result = RemoteService.RemoteService.IsStarted(ref IsStarted, Path, @"127.0.0.1");
            if (!String.IsNullOrEmpty(result))
                return result;
        }

        // Removal runs whether the service stopped or the wait timed out.
        result = RemoteService.RemoteService.Remove(Path, @"127.0.0.1");
        if (!String.IsNullOrEmpty(result))
            return result;
        
        return String.Empty;      
    }
}
