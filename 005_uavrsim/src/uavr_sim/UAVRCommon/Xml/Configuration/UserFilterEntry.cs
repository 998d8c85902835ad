/*
 * Describes one user in a user filter; of its fields, UserFilterConfiguration reads only sid.
 */
namespace Configuration
{
    using System;

    [Serializable]
    public class UserFilterEntry
    {
        public string sid;
        public string displayName;
        public string accountName;
        public string schemaType;        
    }
}
