/*
 * Maps a Win32 error code to a managed exception. The message is the caller's trace text, then a
 * decoded separator, then the system message for that code.
 */
using System;
using System.ComponentModel;
using System.IO;

internal sealed class ExceptionFactory {
    public static Exception CreateWin32Exception(int errorCode, string trace) {
        Win32Exception win32Exception = new Win32Exception(errorCode);
        Exception result;
        // Codes 1326 through 1331, and code 5, give UnauthorizedAccessException; 2 and 53 give
        // FileNotFoundException; any other code gives a plain Exception. For example, 53 becomes
        // FileNotFoundException.
        if (errorCode >= 1326 && errorCode <= 1331) {
            result = new UnauthorizedAccessException(trace + StringDecoder.DecodeString(1412861272) + win32Exception.Message);
        } else if (errorCode == 2 || errorCode == 53) {
            result = new FileNotFoundException(trace + StringDecoder.DecodeString(1412861272) + win32Exception.Message);
        } else if (errorCode == 5) {
            result = new UnauthorizedAccessException(trace + StringDecoder.DecodeString(1412861272) + win32Exception.Message);
        } else {
            result = new Exception(trace + StringDecoder.DecodeString(1412861272) + win32Exception.Message);
        }
        return result;
    }
}
