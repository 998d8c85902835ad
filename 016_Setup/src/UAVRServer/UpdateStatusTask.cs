/*
 * Refreshes managed object state as a scheduled task by calling UpdateManagedObjectsState(false)
 * on the shared collection. Any exception is logged and swallowed, so Execute reports Completed
 * whether or not the update succeeded.
 */
using System;
using Ellavan.UAVR.Server.Interfaces;
using Ellavan.UAVR.Server.Interfaces.ManagedObject;
using TaskLib;
using UavrServer.ManagedObjectManagement;
using static UAVR.TraceService;

namespace UAVRServer
{
    class UpdateStatusTask : ITask
    {
        private readonly ManagedObjectCollection _moCollection;

        public UpdateStatusTask(ManagedObjectCollection moCollection)
        {
            _moCollection = moCollection;
        }

        #region ITask Members

        public TaskExecutionStatusEnum Execute()
        {
            try
            {
                _moCollection.UpdateManagedObjectsState(false);
            }
            catch (Exception ex)
            {
                CommonLogger.Error("Error while updating status.", ex);
            }
            return TaskExecutionStatusEnum.Completed;
        }
        #endregion
    }
}
