namespace UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry.Ownership
{
    /// <summary>
    /// Represents computer's owner
    /// </summary>
    /// <typeparam name="TData">Data of that ownership</typeparam>
    public class Owner<TData>
    {
        /// <summary>
        /// Public fields. The parameterless constructor leaves OwnerName null and Data at its
        /// default.
        /// </summary>
        public string OwnerName;
        public TData Data;

        public Owner()
        {
        }

        public Owner(string ownerName)
        {
            OwnerName = ownerName;
        }
    }
}
