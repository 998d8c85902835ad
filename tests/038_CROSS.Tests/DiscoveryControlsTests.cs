using System;
using System.IO;
using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.DiscoveryControls;
using sessioninterfaces.Properties;
using Xunit;

namespace sessioninterfaces.Tests
{
    public class DiscoveryControlsTests
    {
        private static Form Host(Control control)
        {
            Form host = new Form();
            control.Dock = DockStyle.Fill;
            host.Controls.Add(control);
            host.Show();
            return host;
        }

        [Fact]
        public void FileControlRejectsAnEmptyOrMissingFileAndAcceptsAReadableOne()
        {
            FileUserControl control = new FileUserControl();
            using (Form host = Host(control))
            {
                DialogWatcher watcher = new DialogWatcher();
                bool valid = true;
                watcher.Run(() => valid = control.ValidateSource(), f => f.Close());
                Assert.False(valid);
                Assert.Equal(new[] { DiscoveryRes.PleaseSpecifyFileName }, watcher.Messages);

                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
                control.Initialize(new FilePathSource(file));
                watcher.Run(() => valid = control.ValidateSource(), f => f.Close());
                Assert.False(valid);
                Assert.Equal(DiscoveryRes.FileDoesNotExist, watcher.Messages[1]);

                File.WriteAllText(file, "computer1\r\n");
                try
                {
                    Assert.True(control.ValidateSource());
                    Assert.Equal(file, ((FilePathSource)control.Source).Path);
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void FileServerControlRefusesABadUncPathAndAddsAGoodOne()
        {
            FileServerUserControl control = new FileServerUserControl();
            WindowsFileServerSource source = new WindowsFileServerSource { ServerName = "fs1", AuditAllShares = false };
            using (Form host = Host(control))
            {
                control.Initialize(source);
                Button add = (Button)control.Controls.Find("addNewShareButton", false)[0];
                string[] answers = { @"fs1\share", @"\\fs2\share", @"\\fs1\data" };
                int answered = 0;
                DialogWatcher watcher = new DialogWatcher();
                watcher.Run(add.PerformClick, dialog =>
                {
                    ((TextBox)dialog.Controls.Find("uncTextBox", false)[0]).Text = answers[answered++];
                    dialog.DialogResult = DialogResult.OK;
                });

                Assert.Equal(3, answered);
                Assert.Equal(new[] { DiscoveryRes.InvalidUncPath, DiscoveryRes.InvalidServerName }, watcher.Messages);
                Assert.Equal(new[] { @"\\fs1\data" }, source.GetUncPaths().ToArray());
                Assert.True(control.ValidateSource());
            }
        }
    }
}
