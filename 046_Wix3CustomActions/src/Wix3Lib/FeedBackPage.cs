/*
 * Posts uninstall feedback taken from session properties, plus the host name and its addresses, to
 * a web form. If the upload fails, a Yes/No/Cancel box reads its text from MessageBoxText. No
 * retries the upload. Cancel marks the feedback as sent and returns Success. Yes returns Failure
 * and leaves Sent unchanged. After a successful post, Sent is "1".
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Net;
using Microsoft.Deployment.WindowsInstaller;

namespace Wix3Lib
{
    public static class FeedBackPage
    {
        /// <summary>
        /// Send the information of the feedback
        /// </summary>
        /// <param name="session">The session to get all parameters to process</param>
        /// <returns>ActionResult contains the result code</returns>
        public static ActionResult SendFeedBack(Session session)
        {
            string narFeedbackText = session["FeedBackText"];
            string narSent = session["Sent"];
            string narUninstallReason = session["UninstallReason"];
            string narUseFeedBack = session["UseFeedBack"];
            string narUserName = session["UserName"];
            string narUserEmail = session["UserEmail"];

            string messageBoxText = session["MessageBoxText"];
            string messageBoxCaption = session["MessageBoxCaption"];

            string localIPs = String.Empty;

            try
            {
                string hostName = Dns.GetHostName();

                localIPs += hostName;

                IPHostEntry hostEntry = Dns.GetHostEntry(hostName);

                foreach (IPAddress address in hostEntry.AddressList)
                    localIPs += address + "; ";
            }
            catch
            {
                // A failed lookup appends "N / A", so whatever was gathered before the failure is
                // kept.
                localIPs += "N / A";
            }

            DialogResult result;

            do
            {
                try
                {
                    WebClient webClient = new WebClient();

                    NameValueCollection nvc = new NameValueCollection(6);

                    nvc.Add("FeedBackText", narFeedbackText);
                    nvc.Add("Sent", narSent);
                    nvc.Add("UninstallReason", narUninstallReason);
                    nvc.Add("UseFeedBack", narUseFeedBack);
                    nvc.Add("UserName", narUserName);
                    nvc.Add("UserEmail", narUserEmail);
                    nvc.Add("IPs", localIPs);

                    webClient.UploadValues("http://feedback.example/autofeedback.html", "POST", nvc);

                    // prevent sending feedback message again
                    session["Sent"] = "1";

                    return ActionResult.Success;
                }
                catch
                {
                    result = MessageBox.Show(messageBoxText, messageBoxCaption, MessageBoxButtons.YesNoCancel);
                }

                // Cancel counts as handled: Sent is set so the feedback isn't offered again.
                if (DialogResult.Cancel == result)
                {
                    session["Sent"] = "1";
                    return ActionResult.Success;
                }

                // Yes returns Failure without setting Sent.
                if (DialogResult.Yes == result)
                    return ActionResult.Failure;
            }
            while (DialogResult.No == result);

            session["Sent"] = "1";
            return ActionResult.Success;
        }
    }
}
