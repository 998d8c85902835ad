/*
 * Runs an action on the thread that owns a synchronization context when a call from the current
 * thread must be marshalled there. Otherwise it runs the action directly. An exception thrown
 * inside the marshalled call is caught on the owning thread and thrown again on the calling
 * thread.
 */
namespace EllaVan.ChangeReporterConfigurator
{
    using System;
    internal static class SynchContextSwitcher
    {
        public static void Switch<T>(ISynchronizationContext synchContext, Action<T> func, T inputArgument)
        {
            // A null context means no switch is needed, so the action runs inline on the calling
            // thread.
            if (IsSynchContextEnabled(synchContext))
            {
                ThreadSwitch<T>(synchContext, func, inputArgument);
            }
            else
            {
                func(inputArgument);
            }
        }

        private static void ThreadSwitch<T>(ISynchronizationContext synchContext, Action<T> func, T inputArgument)
        {
            Exception threadException = null;
            // The wrapper catches the exception where it happens and stores it in a captured
            // variable. The original thread can then check for it once Invoke returns.
            Action<T> localVarFunc = delegate(T arg)
            {
                try
                {
                    func(arg);
                }
                catch (Exception ex)
                {
                    threadException = ex;
                }
            };

            synchContext.SynchContext.Invoke(localVarFunc, new object[] { inputArgument });

            if (threadException != null) throw threadException;
        }

        public static bool IsSynchContextEnabled(ISynchronizationContext synchContext)
        {
            return (synchContext != null && synchContext.SynchContext.InvokeRequired);
        }
    }
}
