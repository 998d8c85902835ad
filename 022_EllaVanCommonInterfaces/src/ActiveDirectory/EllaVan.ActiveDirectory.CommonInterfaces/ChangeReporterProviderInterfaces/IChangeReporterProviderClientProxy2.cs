/*
 * Client proxy contract with a settable managed object, an Update handler and an event of the
 * UpdateProvider delegate type.
 */
using System;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterProviderClientProxy2
    {
        event UpdateProvider UpdateProviderEvent;

        void Update(Object sender, EventArgs args);

        Object ManagedObject { get; set; }
    }
}
