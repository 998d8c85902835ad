namespace Configuration
{
    using System;

    /// <summary>
    /// GetRecipients returns only addresses with Checked set.
    /// </summary>
    [Serializable]
    public class MailAddress
    {        
        /// <summary>
        /// E-mail address
        /// </summary>
        public string Address;
        
        /// <summary>
        /// Checkbox state
        /// </summary>
        public bool Checked;
    }
}
