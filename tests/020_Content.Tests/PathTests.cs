using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FSCRLib.NetAppFunctions;
using FSCRLib.NetAppFunctions.Helper.NonSDK;
using FSCRLib.ShareAnalysis;
using FSCRLib.VolumeManagement;
using sessioninterfaces.Tests;
using Xunit;

namespace FSCRLib.Tests
{
    public class PathTests
    {
        private static VolumesMap Volumes()
        {
            VolumeInfo system = new VolumeInfo { DeviceName = @"\Device\HarddiskVolume1", DeviceGuidName = @"\\?\Volume{11111111-0000-0000-0000-000000000001}\", DriveLetter = "C:" };
            VolumeInfo data = new VolumeInfo { DeviceName = @"\Device\HarddiskVolume2", DeviceGuidName = @"\\?\Volume{22222222-0000-0000-0000-000000000002}\", DriveLetter = "D:" };
            system.AddMountPoint(new MountPointData(@"\\?\Volume{11111111-0000-0000-0000-000000000001}\Mounts\Data\", data.DeviceGuidName));
            system.SymLinks.Add(@"\GLOBAL??\C:");
            VolumesMap map = new VolumesMap();
            map.VolumesList.Add(system);
            map.VolumesList.Add(data);
            return map;
        }

        [Fact]
        public void TheVolumesAnalyzerConvertsPathsAndFindsNestingThroughMountPoints()
        {
            VolumesAnalyzer analyzer = new VolumesAnalyzer(Volumes());
            Assert.Equal(@"\Device\HarddiskVolume1\Shares\Finance", analyzer.DosPathToNtPath(@"C:\Shares\Finance"));
            Assert.Equal(@"D:\hr\2026", analyzer.NtPathToDosPath(@"\Device\HarddiskVolume2\hr\2026"));
            Assert.Equal(@"C:\Users", analyzer.NtPathToDosPath(@"\GLOBAL??\C:\Users"));
            Assert.Equal(@"\\?\Volume{22222222-0000-0000-0000-000000000002}\hr", analyzer.GetGuidPathByPath(@"D:\hr"));
            Assert.Null(analyzer.DosPathToNtPath(@"E:\nowhere"));

            Assert.Equal(new[] { @"C:\Mounts\Data\hr" }, analyzer.CheckPathNesting(@"C:\Mounts", @"D:\hr"));
            Assert.Equal(new[] { @"C:\Shares\Finance" }, analyzer.CheckPathNesting(@"C:\Shares", @"C:\Shares\Finance"));
            Assert.Empty(analyzer.CheckPathNesting(@"C:\Shares", @"C:\SharesOld"));
            Assert.True(analyzer.CheckPathEquality(@"C:\Mounts\Data\hr", @"D:\hr"));
            Assert.False(analyzer.CheckPathEquality(@"C:\Mounts\hr", @"D:\hr"));
        }

        [Fact]
        public void UserInputBecomesUncPathsAndAShareBehindADfsLinkAndAClusterBecomesLocalPaths()
        {
            ShareHelper helper = new ShareHelper();
            Assert.Equal(@"\\dfs01\corp\finance\2026", helper.ConvertToUncPath(@" dfs01\corp\finance\2026\ "));
            Assert.Equal(new[] { @"\\fs01" }, helper.ConvertToUncPath(new List<string> { "fs01", "  " }));
            Assert.Equal("dfs01", helper.GetServerPart(@"\\dfs01\corp\finance"));
            Assert.Equal("corp", helper.GetSharePart(@"\\dfs01\corp\finance"));
            Assert.Equal(@"finance\2026", helper.GetPathPart(@"\\dfs01\corp\finance\2026"));
            Assert.True(helper.CheckDereferencedPathNesting(@"\\fs01\finance", @"\\FS01\Finance\2026\", true));
            Assert.False(helper.CheckDereferencedPathNesting(@"\\fs01\finance", @"\\fs01\finance2", false));

            Node dfs = new Node();
            dfs.ServerData.ServerName = "dfs01";
            dfs.ShareData.Info.Add(new ShareInfo { ServerName = "dfs01", ShareName = "corp", LocalPath = @"C:\DFSRoots\corp" });
            ShareLink link = new ShareLink();
            link.SharePath = new SharePath { Share = dfs.ShareData.Info[0], PathOnShare = "finance" };
            SharePath target = new SharePath { Share = new ShareInfo { ServerName = "fsclu", ShareName = "finance", LocalPath = @"F:\Shares\Finance" } };
            link.PossibleTargets.Add(target);
            dfs.ShareData.ShareLinks.Add(link);
            Node cluster = new Node();
            cluster.ServerData.ServerName = "fsclu";
            cluster.ShareData.Info.Add(target.Share);
            PathLink disk = new PathLink();
            disk.LocalPath = new LocalPath { ServerName = "fsclu", PathOnServer = @"F:\" };
            disk.PossibleTargets.Add(new LocalPath { ServerName = "node1", PathOnServer = @"F:\" });
            disk.PossibleTargets.Add(new LocalPath { ServerName = "node2", PathOnServer = @"F:\" });
            disk.CurrentTarget = disk.PossibleTargets[1];
            cluster.ServerData.PathLinks.Add(disk);
            List<Node> nodes = new List<Node> { dfs, cluster };

            List<LocalPath> all = helper.ConvertSharePathToLocal(nodes, @"\\dfs01\corp\finance\2026", false, false);
            Assert.Equal(new[] { @"node1 F:\Shares\Finance\2026", @"node2 F:\Shares\Finance\2026" }, all.Select(p => p.ServerName + " " + p.PathOnServer));
            List<LocalPath> current = helper.ConvertSharePathToLocal(nodes, @"\\dfs01\corp\finance\2026", true, true);
            Assert.Equal(new[] { @"node2 F:\Shares\Finance\2026" }, current.Select(p => p.ServerName + " " + p.PathOnServer));
            Assert.Equal(@"\\fsclu\finance\", target.GetUncPath());
        }

        [Fact]
        public void NetAppRequestsGoToTheFilerUrlAndWithNoFilerEndInTheCodesOwnError()
        {
            NetAppConfig config = new NetAppConfig { Server = "localhost", Login = "root", Password = "secret" };
            Assert.IsType<System.Net.WebException>(Record.Exception(() => config.CheckCifsAudit()));
            NetAppLogGrabber grabber = new NetAppLogGrabber { NaConfig = config };
            Exception error = Record.Exception(() => grabber.DetectTransportType());
            Assert.Equal("NetApp filer can't be accessed via both HTTP and HTTPS protocols", error.Message);
        }

        [Fact]
        public void TheNetAppSettingsDialogOpensAndRefusesAnEmptyLogin()
        {
            DialogWatcher watcher = new DialogWatcher();
            DialogResult result = DialogResult.None;
            using (NetAppSettings settings = new NetAppSettings())
            {
                settings.LoadConfig("", @"D:\SourceData", @"\\fs01\SourceData", false, false, false);
                watcher.Run(() => result = settings.ShowDialog(), form =>
                {
                    Assert.Equal("File Server settings", form.Text);
                    form.BeginInvoke((MethodInvoker)delegate
                    {
                        Control.ControlCollection controls = form.Controls;
                        controls.Find("textBox1", false)[0].Text = "";
                        controls.Find("textBox2", false)[0].Text = "secret";
                        ((Button)controls.Find("ok", false)[0]).PerformClick();
                        Assert.True(form.Visible);
                        controls.Find("textBox1", false)[0].Text = @"EXAMPLE\svc-fscr";
                        ((Button)controls.Find("ok", false)[0]).PerformClick();
                    });
                });
                Assert.Equal(new[] { "Fill in the user name, the password and both data paths." }, watcher.Messages);
                Assert.Equal(DialogResult.OK, settings.Result);
                Assert.Equal(@"EXAMPLE\svc-fscr", settings.Login);
                Assert.Equal("secret", settings.Password);
                Assert.Equal(@"\\fs01\SourceData", settings.SharePath);
            }
        }
    }
}
