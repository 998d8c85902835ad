using System.Collections.Generic;

namespace EllaVan.ChangeReporterRealTime
{
    /// <summary>
    /// Mobile carriers and the mail domains of their e-mail to SMS gateways: a text to
    /// &lt;number&gt;@&lt;domain&gt; reaches the phone.
    /// </summary>
    public static class PhoneProviders
    {
        public static readonly Dictionary<string, string> Providers = new Dictionary<string, string>
        {
            { "AT&T", "txt.att.net" },
            { "Verizon", "vtext.com" },
            { "T-Mobile", "tmomail.net" },
            { "Sprint", "messaging.sprintpcs.com" },
            { "US Cellular", "email.uscc.net" },
            { "Virgin Mobile", "vmobl.com" },
            { "Boost Mobile", "sms.myboostmobile.com" },
            { "Cricket", "sms.cricketwireless.net" },
            { "Nextel", "messaging.nextel.com" },
            { "Alltel", "message.alltel.com" },
        };
    }
}
