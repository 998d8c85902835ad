/*
 * Tells whether an exception is a COMException that carries the HRESULT named in the comparison
 * below.
 */
using System;
using System.Runtime.InteropServices;

namespace UAVR.Common.Helpers
{
    public static class ExceptionHelper
    {
        public static bool IsWMIException(Exception e)
        {
            COMException wmiException = e as COMException;
            return (wmiException != null && wmiException.ErrorCode == /*RPC_S_SERVER_UNAVAILABLE*/ unchecked((int)0x800706BA));
        }
    }
}
