namespace sessioninterfaces
{
    /// <summary>
    /// An item (computer, mailbox, ...) that a provider audits and the licence counts.
    /// </summary>
    public class LicensedItem
    {
        private string type;
        private string name;

        public LicensedItem(string type, string name)
        {
            this.type = type;
            this.name = name;
        }

        public string Type
        {
            get { return type; }
        }

        public string Name
        {
            get { return name; }
        }
    }
}
