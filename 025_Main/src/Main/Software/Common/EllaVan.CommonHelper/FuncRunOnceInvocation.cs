/*
 * Guards against re-entry: while Run executes an action, further Run calls on the same instance
 * are traced and skipped.
 */
using System;

namespace EllaVan.CommonHelper
{
    public class FuncRunOnceInvocation
    {
        public FuncRunOnceInvocation()
        {
            IsAlreadyExecuted = false;
        }

        public void Run(Action func)
        {
            if(IsAlreadyExecuted)
            {
                System.Diagnostics.Trace.TraceInformation("Method {0} is already executed.", func.Method.Name);
                return;
            }
            // The flag resets in Dispose even if func throws, so later Run calls execute again.
            using (new AcquiredFuncInvocation(() => IsAlreadyExecuted = true, () => IsAlreadyExecuted = false)) 
                func();
        }

        private bool IsAlreadyExecuted { get; set; }
    }
}
