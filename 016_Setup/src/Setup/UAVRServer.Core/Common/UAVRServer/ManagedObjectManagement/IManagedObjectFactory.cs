/*
 * Creates a managed object by name, given a callback that saves its state.
 */
namespace UavrServer.ManagedObjectManagement
{
    using System;

    public interface IManagedObjectFactory
    {
        ManagedObject CreateManagedObject(string moName, Action saveStateAction);
    }
}
