using System;
using EllaVanLib;

namespace sessioninterfaces
{
    /// <summary>
    /// One call sends one message covering every report in the subscription; warnings come back
    /// through the out array.
    /// </summary>
    public interface ISubscriptionMailer
    {
        /// <summary>
        /// Generates sigle e-mail message with all reports that included in subscription and sends them.
        /// </summary>
        /// <param name="serverParams">The SMTP Server settings object. Cannot be null.</param>
        /// <param name="mailParameters">The subscription mail parameters. Cannot be null.</param>
        /// <param name="warnings">Array of warning messages</param>
        void SendSrsReports(ISMTPSettings serverParams, ISubscriptionMailParameters mailParameters, out string[] warnings);
    }
}
