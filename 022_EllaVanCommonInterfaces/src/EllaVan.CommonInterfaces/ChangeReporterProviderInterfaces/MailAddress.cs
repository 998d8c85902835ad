/*
 * Holds one mail address and a Checked flag; a new instance has an empty address and Checked set
 * to true. ToString returns the bare address, and MailRecipientsProvider uses Checked to decide
 * which addresses it joins.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public class MailAddress
    {
        private string _strMailAddress = string.Empty;

        public string Mail
        {
            get { return _strMailAddress; }
            set { _strMailAddress = value; }
        }


        private bool _bChecked = true;

        public bool Checked
        {
            get { return _bChecked; }
            set { _bChecked = value; }
        }

        public MailAddress()
        {
        }

        public override string ToString()
        {
            return Mail;
        }
    }
}
