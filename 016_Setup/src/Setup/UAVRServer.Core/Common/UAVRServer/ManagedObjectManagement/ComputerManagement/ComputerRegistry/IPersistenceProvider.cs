/*
 * Loads and saves a whole list of T items in one call.
 */
namespace UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry
{
    using System.Collections.Generic;

    public interface IPersistenceProvider<T>
    {
        List<T> Load();

        void Save(List<T> data);
    }
}
