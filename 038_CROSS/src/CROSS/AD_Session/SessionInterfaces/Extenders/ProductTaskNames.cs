namespace sessioninterfaces
{
    /// <summary>
    /// The names of a product's scheduled tasks: one task a managed object (server, domain, ...), named
    /// "EllaVan Management Console - [product] - [object]"; the free edition's single task has the old name
    /// "EllaVan [product]".
    /// </summary>
    public abstract class ProductTaskNames : IScheduleTasksNames
    {
        private const string prefix = "EllaVan Management Console";
        private readonly string productName;
        private readonly eSessionProvider provider;

        protected ProductTaskNames(string productName, eSessionProvider provider)
        {
            this.productName = productName;
            this.provider = provider;
        }

        public string MiddlePart
        {
            get { return productName; }
        }

        public string OldTaskName
        {
            get { return "EllaVan " + productName; }
        }

        public string LongTaskNameSuffix
        {
            get { return prefix + " - " + productName + " - {0}"; }
        }

        public ProviderParameterStyle providerParameterStyle
        {
            get { return ProviderParameterStyle.Raw; }
        }

        public eSessionProvider providerEnum
        {
            get { return provider; }
        }
    }
}
