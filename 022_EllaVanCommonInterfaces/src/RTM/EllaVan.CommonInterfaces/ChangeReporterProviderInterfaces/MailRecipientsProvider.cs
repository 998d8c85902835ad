/*
 * Base class for recipient lists, holding a main and a site list of MailAddress plus an enable
 * flag that starts true. The two config string properties join the checked addresses of each list,
 * each one prefixed by a tab and followed by a line break. The static MailListToString joins any
 * list with a chosen separator and can include unchecked entries. The list, flag and string
 * properties are virtual.
 */
using System.Collections.Generic;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public abstract class MailRecipientsProvider
    {
        /// <summary>
        /// Static and not readonly, so a change made through any subclass applies to every
        /// instance.
        /// </summary>
        protected static string SEPARATOR1 = "\t";
        protected static string SEPARATOR2 = "\r\n";

        protected bool _EnableProvider = true;

        /// <summary>Initializes a new instance of the MailRecipientsProvider class.</summary>
        public MailRecipientsProvider()
        {
        }

        protected List<MailAddress> _MailAddresses = new List<MailAddress>();

        public virtual List<MailAddress> MailAddresses
        {
            get { return _MailAddresses; }
            set { _MailAddresses = value; }
        }

        protected List<MailAddress> _MailAddressesSite = new List<MailAddress>();

        public virtual List<MailAddress> MailAddressesSite
        {
            get { return _MailAddressesSite; }
            set { _MailAddressesSite = value; }
        }

        public virtual bool EnableProvider
        {
            get { return _EnableProvider; }
            set { _EnableProvider = value; }
        }

        public virtual string ConfigStringRepresentation
        {
            get
            {
                string MailRecipientsString = string.Empty;
                // Reads through the virtual MailAddresses property, so an override is used here.
                // For example, checked a and b build "\ta\r\n\tb\r\n".
                foreach (MailAddress mailAddress in MailAddresses.FindAll(delegate (MailAddress address) { return address.Checked; }))
                {
                    MailRecipientsString += SEPARATOR1;
                    MailRecipientsString += mailAddress.Mail;
                    MailRecipientsString += SEPARATOR2;
                }
                if (!string.IsNullOrEmpty(MailRecipientsString))
                    MailRecipientsString = MailRecipientsString.Remove(MailRecipientsString.Length - 2);
                return MailRecipientsString;
            }
        }

        public virtual string ConfigStringRepresentationSite
        {
            get
            {
                string MailRecipientsString = string.Empty;
                // Reads the _MailAddressesSite field directly, so an override of MailAddressesSite
                // is not consulted here.
                foreach (MailAddress mailAddress in _MailAddressesSite.FindAll(delegate (MailAddress address) { return address.Checked; }))
                {
                    MailRecipientsString += SEPARATOR1;
                    MailRecipientsString += mailAddress.Mail;
                    MailRecipientsString += SEPARATOR2;
                }
                if (!string.IsNullOrEmpty(MailRecipientsString))
                    MailRecipientsString = MailRecipientsString.Remove(MailRecipientsString.Length - 2);
                return MailRecipientsString;
            }
        }

        public static string MailListToString(List<MailAddress> mailAddresses, string separator)
        {
            return MailListToString(mailAddresses, separator, false);
        }

        public static string MailListToString(List<MailAddress> mailAddresses, string separator, bool forceAddUnchecked)
        {
            List<string> MailRecipients = new List<string>();
            foreach (MailAddress mailAddress in mailAddresses)
            {
                // For example, a checked a and an unchecked b joined with ";" give "a", or "a;b"
                // when forceAddUnchecked is true; an empty list gives an empty string.
                if (mailAddress.Checked || forceAddUnchecked)
                    MailRecipients.Add(mailAddress.ToString());
            }
            return string.Join(separator, MailRecipients.ToArray());
        }
    }
}
