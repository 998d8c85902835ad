using System.IO;
using Xunit;

namespace FSCRLib.Tests
{
    public class TaskSettingsTests
    {
        [Fact]
        public void ATaskCommandLineIsParsedAndGeneratedBack()
        {
            Globals.m_bFullVersion = false;
            CTaskInfo ti = new CTaskInfo();
            Assert.True(CmdLineParser.ParseParams(@"-servers=fs01\finance|1|0|1|0;fs02 -smtp=mail.example.com -smtpport=2525 -sender=fscr@example.com" +
                " -admins=a@example.com;b@example.com -savepath=%2Fsrv%2Frepository -useagent=False -shadowcopy=True", ref ti));

            Assert.Equal(2, ti.ServerList.Count);
            Assert.Equal("fs01", ti.ServerList[0].serverName);
            Assert.Equal("finance", ti.ServerList[0].serverShare);
            Assert.True(ti.ServerList[0].accessReport);
            Assert.False(ti.ServerList[0].changesFailureReport);
            Assert.False(ti.ServerList[1].isShare);
            Assert.Equal("mail.example.com", ti.strSmtpServer);
            Assert.Equal(2525, ti.nSmtpPort);
            Assert.Equal("fscr@example.com", ti.strSmtpFromAddress);
            Assert.Equal(new object[] { "a@example.com", "b@example.com" }, ti.lstAdminAddrs.ToArray());
            Assert.Equal("/srv/repository", ti.strLocalSavePath);
            Assert.False(ti.m_bUseAgent);
            Assert.False(ti.bUseShadowCopy); // the free edition keeps the full version's options off

            string line = CmdLineParser.GenerateCmdLine(ti);
            CTaskInfo back = new CTaskInfo();
            Assert.True(CmdLineParser.ParseParams(line, ref back));
            Assert.Equal(ti.ServerShareToString(), back.ServerShareToString());
            Assert.Equal(ti.strSmtpServer, back.strSmtpServer);
            Assert.Equal(ti.nSmtpPort, back.nSmtpPort);
            Assert.Equal(ti.strLocalSavePath, back.strLocalSavePath);
            Assert.Equal(ti.lstAdminAddrs.ToArray(), back.lstAdminAddrs.ToArray());
            Assert.False(back.m_bUseAgent);
        }

        [Theory]
        [InlineData("servers=fs01")]            // no leading dash
        [InlineData("-servers")]                // no value separator
        [InlineData("-servers=fs01 -color=red")] // a key the task does not know
        public void AMalformedParameterFailsTheParse(string line)
        {
            CTaskInfo ti = new CTaskInfo();
            Assert.False(CmdLineParser.ParseParams(line, ref ti));
        }

        [Fact]
        public void AProfileIsSavedInTheInstallFolderAndLoadedBack()
        {
            using (FscrInstall install = new FscrInstall())
            {
                CTaskInfo ti = new CTaskInfo();
                ti.profileName = "Finance";
                ti.strLocalSavePath = "/srv/repository";
                ti.ServerList.Add(new CTaskInfo.ServerShare("fs01", "finance"));
                ti.strSmtpUser = "mailer";
                ti.strSmtpFromAddress = null;

                Assert.Equal("/profile=Finance", CmdLineParser.GenerateCmdLine(ti));
                Assert.True(File.Exists(install.Combine("Finance.config")));

                CTaskInfo loaded = new CTaskInfo();
                Assert.True(CmdLineParser.ParseParams(" /profile=Finance ", ref loaded));
                Assert.Equal("Finance", loaded.profileName);
                Assert.Equal("/srv/repository", loaded.strLocalSavePath);
                Assert.Equal(@"fs01\finance", loaded.ServerList[0].enterName);
                Assert.Equal("mailer", loaded.strSmtpFromAddress); // an old profile without a sender sends as the SMTP user

                CTaskInfo missing = new CTaskInfo();
                Assert.False(CmdLineParser.ParseParams("/profile=Payroll", ref missing));
            }
        }
    }
}
