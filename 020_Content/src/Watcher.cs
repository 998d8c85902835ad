/*
 * Runs a single background watchdog thread for the process. Once a loop tick lands on a
 * four-minute boundary, it logs memory figures when virtual memory is above 50 MB. When mail is
 * enabled, it also sends one notification e-mail per Start to every admin address after 10 hours
 * have passed. errCounter is stored in the registry and caps these sends at three across runs.
 * Start loads or resets that counter. Stop clears bStarted, which ends the loop. SendMail installs
 * a process-wide certificate callback. If an SSL send fails on certificate errors, it retries with
 * validation turned off and may attach the error text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Management;
using System.Net.Mail;
using System.Net;
using System.IO;
using EllaVanLib;
using System.ServiceProcess;
using EllaVan;
using Microsoft.Win32;
using System.Windows.Forms;


namespace FSCRLib
{
    /// <summary>
    /// Summary description for Watcher.
    /// </summary>
    public class Watcher
    {
        /// <summary>
        /// 10 hours, measured from Start, before a notification may be sent.
        /// </summary>
        private TimeSpan timeOut = new TimeSpan(10, 0, 0);
        private Process p = Process.GetCurrentProcess();
        /// <summary>
        /// Count of e-mails sent, persisted in the registry so the cap of three holds across
        /// restarts.
        /// </summary>
        private int errCounter;
        /// <summary>
        /// Set in Start; MemoryObserver measures elapsed time from this point.
        /// </summary>
        private DateTime firstErrTime;
        private Thread thr;
        /// <summary>
        /// Set only after a successful send, which limits each Start to one e-mail.
        /// </summary>
        private bool bInitialTasksFinished;
        private bool needSendMail;
        private CTaskInfo ti;
        private static Watcher w;
        private bool bStarted;
        /// <summary>
        /// Policy errors last reported by the validation callback; SendMail uses them to decide
        /// whether to retry.
        /// </summary>
        private System.Net.Security.SslPolicyErrors mysslPolicyErrors;
        #region -- obtain instance of watcher ---
        private Watcher()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same instance afterwards.
        /// </summary>
        public static Watcher GetWatcher()
        {
            if (w == null)
                w = new Watcher();

            return w;
        }
        #endregion

        private void Watcher_Proc()
        {
            int num = 0;
            int sleepTime = 1000;
            // The loop checks bStarted once per second, so after Stop it exits within one sleep.
            while (bStarted)
            {
                try
                {
                    // With 1000 ms steps, this is true when num is a multiple of 240. That
                    // includes num 0, so the first check runs at once and the next about four
                    // minutes later.
                    if ((num * sleepTime) % (4 * 60 * 1000) == 0)
                        MemoryObserver();
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and the loop keeps running.
                    Tracer.TraceFormatInfo("Watcher_Proc exception:{0}", new object[] { ex });
                }
                Thread.Sleep(sleepTime);
                num++;
            }
        }

        private void MemoryObserver()
        {
            DateTime currentTime = DateTime.Now;
            // Time elapsed since Start.
            TimeSpan duration = new TimeSpan(currentTime.Ticks - firstErrTime.Ticks);
            p.Refresh();

            // The threshold is 50 × 1024 × 1024 = 52,428,800 bytes. The logged figures are divided
            // by 1,000,000.
            if (p.VirtualMemorySize64 > 1024 * 1024 * 50)//VirtualMem>50Mb
            {
                string str = string.Concat(new object[] { "PageMem PEAK:", p.PeakPagedMemorySize64 / 1000000, " NOW:", p.PagedMemorySize64 / 1000000 });
                str = string.Concat(new object[] { str, "PEAK:", p.PeakWorkingSet64 / 1000000, " NOW:", p.WorkingSet64 / 1000000 });
                Tracer.TraceFormatInfo("Process'VirtualMem: {0}", new object[] { str });
            }

            // All four must hold: mail is enabled, no mail has been sent yet in this run, more
            // than 10 hours have passed, and fewer than three sends are recorded.
            if (needSendMail && !bInitialTasksFinished && duration > timeOut && errCounter < 3)
            {
                try
                {
                    // If SendMail throws, the flag and counter below stay unchanged, and the next
                    // four-minute check tries again.
                    SendMail();
                    bInitialTasksFinished = true;
                    errCounter++;
                    WriteRegValues();
                }
                catch (Exception ex)
                {
                    Tracer.TraceFormatInfo("Send e-mail EXC: {0}", new object[] { ex });
                }
            }
        }

        private void SendMail()
        {
            System.Collections.IEnumerator myEnumerator;

            SmtpClient mySmtpClient = new SmtpClient();

            // Reset so that errors from an earlier call cannot trigger the retry path.
            mysslPolicyErrors = System.Net.Security.SslPolicyErrors.None;

            mySmtpClient.Host = ti.strSmtpServer;
            mySmtpClient.Port = ti.nSmtpPort;

            // Credentials are set only when authentication is on and both user and password are
            // present. The stored password passes through AD_Utils.DecodeString first.
            if (ti.SmtpAuth && ti.strSmtpUser != null && ti.strSmtpPass != null)
                mySmtpClient.Credentials = new NetworkCredential(ti.strSmtpUser, EllaVanLib.AD_Utils.DecodeString(ti.strSmtpPass));

            mySmtpClient.EnableSsl = ti.SmtpUseSSL;

            // The callback is global to the process, so the previous one is saved for restoring
            // after a retry.
            System.Net.Security.RemoteCertificateValidationCallback prevCallback = ServicePointManager.ServerCertificateValidationCallback;
            if (mySmtpClient.EnableSsl)
            {
                // Records the policy errors and rejects the certificate when there are any. The
                // catch block relies on the recorded value.
                ServicePointManager.ServerCertificateValidationCallback =
                    delegate(object s, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                    System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
                    {
                        mysslPolicyErrors = sslPolicyErrors;
                        if (sslPolicyErrors != System.Net.Security.SslPolicyErrors.None)
                            return false;
                        return true;
                    };
            }

            // Milliseconds: 1,000,000 ms is about 16.7 minutes per Send.
            mySmtpClient.Timeout = 1000000;

            MailMessage myMail = createMessage();

            try
            {
                // Each address gets its own Send with a single To entry.
                for (myEnumerator = ti.lstAdminAddrs.GetEnumerator(); myEnumerator.MoveNext(); )
                {
                    string s = (string)myEnumerator.Current;
                    myMail.To.Clear();
                    myMail.To.Add(s);
                    mySmtpClient.Send(myMail);
                }
            }
            catch (Exception ex)
            {
                // The retry runs only for SSL sends where the callback saw certificate errors. Any
                // other failure is rethrown to MemoryObserver.
                if (mySmtpClient.EnableSsl && mysslPolicyErrors != System.Net.Security.SslPolicyErrors.None)
                {
                    Tracer.TraceFormatInfo("1_Exc during email sending: {0}", new object[] { ex });
                    // For the retry, any certificate is accepted.
                    ServicePointManager.ServerCertificateValidationCallback =
                        delegate(object s, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                        System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
                        {
                            return true;
                        };

                    // The registry value defaults to 1. Any nonzero value replaces the message
                    // with one carrying a text attachment that names the host.
                    if (GetAskToSSLRegVal() != 0)
                        myMail = createMessageWithAttachment(string.Format(LocalizedMessages2.GetMessageGv(), mySmtpClient.Host));

                    try
                    {
                        foreach (string s in ti.lstAdminAddrs)
                        {
                            myMail.To.Clear();
                            myMail.To.Add(s);
                            mySmtpClient.Send(myMail);
                        }
                    }
                    finally
                    {
                        // The saved callback is restored whether the retry succeeds or throws.
                        ServicePointManager.ServerCertificateValidationCallback = prevCallback;
                    }

                }
                else
                    throw ex;
            }
            myMail.Dispose();
        }

        /// <summary>
        /// Reads the SSLCertificateVerify value from the product key. It returns 1 when the key
        /// cannot be opened or the value is missing. The cast expects a DWORD.
        /// </summary>
        private int GetAskToSSLRegVal()
        {
            string val_name = "SSLCertificateVerify";
            string keyName = null;
            //try to open InstalledProdInfo key
            RegistryKey InstProdKey = null;
            try
            {
                keyName = Updater.GetKey(LocalizedMessages.Message06());
                InstProdKey = Registry.LocalMachine.OpenSubKey(keyName, true);
            }
            catch (Exception ex)
            {
                Tracer.TraceFormatInfo("GetAskToSSLRegVal exception {0}", new object[] { ex });
            }
            if (InstProdKey != null)
            {
                return (int)InstProdKey.GetValue(val_name, 1);
            }
            return 1;
        }


        /// <summary>
        /// Builds a UTF-8 HTML message from localized fragments plus the server name from
        /// AD_Utils.GetServer().
        /// </summary>
        private MailMessage createMessage()
        {
            MailMessage msg = new MailMessage();
            msg.SubjectEncoding = Encoding.UTF8;
            msg.BodyEncoding = Encoding.UTF8;
            msg.From = new MailAddress(ti.strSmtpFromAddress);
            msg.Subject = LocalizedStrings.ResourceString23();
            msg.IsBodyHtml = true;
            msg.Body = LocalizedMessages2.GetMessageHp();
            msg.Body += LocalizedMessages2.GetMessageHr();
            msg.Body += LocalizedStrings.ResourceString01();
            msg.Body += "<br/>";
            msg.Body += string.Format(LocalizedStrings.ResourceString28(), AD_Utils.GetServer());
            msg.Body += LocalizedMessages2.GetMessageHq();
            msg.Body += LocalizedMessages2.GetMessageHo();
            return msg;
        }

        /// <summary>
        /// Builds the same body as createMessage. It also writes certificateErrors to a file in the
        /// temp folder and attaches that file. The StreamWriter overwrites any earlier file of that
        /// name.
        /// </summary>
        private MailMessage createMessageWithAttachment(string certificateErrors)
        {
            MailMessage msg = new MailMessage();
            msg.SubjectEncoding = Encoding.UTF8;
            msg.BodyEncoding = Encoding.UTF8;
            msg.From = new MailAddress(ti.strSmtpFromAddress);
            msg.Subject = LocalizedStrings.ResourceString23();
            msg.IsBodyHtml = true;
            msg.Body = LocalizedMessages2.GetMessageHp();
            msg.Body += LocalizedMessages2.GetMessageHr();
            msg.Body += LocalizedStrings.ResourceString01();
            msg.Body += "<br/>";
            msg.Body += string.Format(LocalizedStrings.ResourceString28(), AD_Utils.GetServer());
            msg.Body += LocalizedMessages2.GetMessageHq();
            msg.Body += LocalizedMessages2.GetMessageHo();
            string attachmentFilePath = Funcs.Combine(System.IO.Path.GetTempPath(), LocalizedMessages.Message15());
            StreamWriter writer = new StreamWriter(attachmentFilePath);
            writer.WriteLine(certificateErrors);
            writer.Close();
            msg.Attachments.Add(new Attachment(attachmentFilePath));
            return msg;
        }

        /// <summary>
        /// Loads errCounter from the registry. If the value is absent, the current in-memory count
        /// is kept. If the key cannot be opened, nothing changes.
        /// </summary>
        private void ReadRegValues()
        {
            string keyName = null;
            //try to open InstalledProdInfo key
            RegistryKey InstProdKey = null;
            try
            {
                keyName = Updater.GetKey(LocalizedMessages.Message06());
                InstProdKey = Registry.LocalMachine.OpenSubKey(keyName, true);
            }
            catch (Exception ex)
            {
                Tracer.TraceFormatInfo("ReadRegValues exception {0}", new object[] { ex });
            }
            if (InstProdKey != null)
            {
                errCounter = (int)InstProdKey.GetValue("errCounter", errCounter);
            }
        }

        /// <summary>
        /// Stores errCounter as a DWORD. This does nothing if the key cannot be opened.
        /// </summary>
        private void WriteRegValues()
        {
            string keyName = null;
            //try to open InstalledProdInfo key
            RegistryKey InstProdKey = null;
            try
            {
                keyName = Updater.GetKey(LocalizedMessages.Message06());
                InstProdKey = Registry.LocalMachine.OpenSubKey(keyName, true);
            }
            catch (Exception ex)
            {
                Tracer.TraceFormatInfo("WriteRegValues exception {0}", new object[] { ex });
            }
            //start writing....
            if (InstProdKey != null)
            {
                InstProdKey.SetValue("errCounter", errCounter);
            }
        }

        public bool IsStarted
        {
            get
            {
                return bStarted;
            }
            // Assignments are ignored; only Start and Stop change bStarted.
            set
            {
            }
        }
        #region ----- start/stop watchdog thread ---------------
        /// <summary>
        /// Holds a lock on the Watcher type and throws if the watchdog is already running.
        /// </summary>
        public void Start(CTaskInfo ti, bool needSendMail)
        {
            lock (typeof(Watcher))
            {
                if (bStarted)
                    throw new InvalidOperationException("already started");
                bStarted = true;
                this.ti = ti;
                this.needSendMail = needSendMail;
                if (needSendMail)
                    ReadRegValues();
                // For event-only tasks, the stored counter is reset to 0 and mail is turned off
                // for this run.
                if (ti.NeedProcessEventsOnly())
                {
                    errCounter = 0;
                    WriteRegValues();
                    this.needSendMail = false;
                }
                thr = new Thread(new ThreadStart(this.Watcher_Proc));
                // Set before the thread starts so the 10-hour wait is measured from here.
                firstErrTime = DateTime.Now;
                thr.Start();
                Tracer.TraceInfo("Error Watchdog started successfully");
            }
        }

        /// <summary>
        /// Clears bStarted under the same lock used by Start, and throws if the watchdog is already
        /// stopped.
        /// </summary>
        public void Stop()
        {
            lock (typeof(Watcher))
            {
                if (!bStarted)
                    throw new InvalidOperationException("already stopped");
                bStarted = false;

                // A thread inside Thread.Sleep reports WaitSleepJoin. In that case Stop returns at
                // once and the loop ends by itself after its current sleep.
                if (thr.ThreadState == System.Threading.ThreadState.Running || thr.ThreadState == System.Threading.ThreadState.Suspended)
                {
                    this.thr.Join(15000);
                    this.thr.Abort();
                }
            }
        }
        #endregion
    }
}
