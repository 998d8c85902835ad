/*
 * Pairs an owner name with data of any type, both as public fields that the parameterless
 * constructor leaves at their defaults.
 */
namespace UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry
{
    namespace Ownership
    {
        public class Owner<TData>
        {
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
}
