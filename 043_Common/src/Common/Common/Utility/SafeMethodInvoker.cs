/*
 * Runs an action with one argument and returns true, or hands any exception to the handler and
 * returns false; an exception thrown by the handler itself propagates.
 */
using System;


using System.Runtime.CompilerServices;

namespace UAVR.Common.Helpers
{
    public static class SafeMethodHelper
    {
        public static bool DoSafe<T>(Action<T> action, T arg, Action<Exception> exceptionHandler)
            
        {
            try
            {
                action(arg);
                return true;
            }
            catch (Exception e)
            {
                exceptionHandler(e);
                return false;
            }
        }

    }
}
