/*
 * Reads Windows event log files through the native Advapi32 and Wevtapi APIs. ConvertEvtxToEvt
 * exports all events of one log file into another file with EvtExportLog. GetLastRecordPosition
 * opens a saved log file, reads its newest record and returns that record's number and write time
 * as a Position. Both methods throw Win32Exception with the native error code when a call fails.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace FSCRLib.NetAppFunctions
{
    public class EvtFunctions
    {
        /// <summary>
        /// Identifies one event record by its record number and write time; the operators below
        /// count two positions as equal only when both fields match.
        /// </summary>
        public struct Position
        {
            public ulong RecordNumber; // for backup log (compare with dates)
            public DateTime TimeWritten; // for current log         (compare with records id)
            public static bool operator ==(Position pos1, Position pos2)
            {
                return pos1.RecordNumber == pos2.RecordNumber && pos1.TimeWritten == pos2.TimeWritten;
            }
            public static bool operator !=(Position pos1, Position pos2)
            {
                return !(pos1 == pos2);
            }
        }

        // win api constants
        public const uint ERROR_INSUFFICIENT_BUFFER = 122;
        /// <summary>
        /// Win32 error code for a corrupt event log file.
        /// </summary>
        public const int ERROR_EVENTLOG_FILE_CORRUPT = 1500;

        // win api event log read flags
        public enum ReadFlags : uint
        {
            /// <summary>
            /// Flag values of the Win32 ReadEventLog call; one direction flag is combined with
            /// either sequential or seek reading.
            /// </summary>
            EventLogSequentialRead = 0x0001,
            EventLogSeekRead = 0x0002,
            EventLogForwardsRead = 0x0004,
            EventLogBackwardsRead = 0x0008
        }

        // win api structures
        public struct EventLogRecord
        {
            /// <summary>
            /// Mirrors the fixed EVENTLOGRECORD header field by field; the order and widths must
            /// match the native layout, because Marshal.PtrToStructure copies the fields in
            /// sequence.
            /// </summary>
            public uint Length;
            public uint Reserved;
            public uint RecordNumber;
            public uint TimeGenerated;
            /// <summary>
            /// Seconds since the Unix epoch in UTC.
            /// </summary>
            public uint TimeWritten;
            public uint EventID;
            public UInt16 EventType;
            public UInt16 NumStrings;
            public UInt16 EventCategory;
            public UInt16 ReservedFlags;
            public uint ClosingRecordNumber;
            public uint StringOffset;
            public uint UserSidLength;
            public uint UserSidOffset;
            public uint DataLength;
            public uint DataOffset;

            //More data follows
        }

        /// <summary>
        /// Flags of EvtExportLog stating whether the source is a channel name or a file path.
        /// </summary>
        public enum EvtExportFlags : uint
        {
            EvtExportLogChannelPath = 0x00000001, //IN source is a channel
            EvtExportLogFilePath = 0x00000002,    //IN source is a file
            EvtExportLogTolerateQueryErrors = 0x00001000 //Copy events even if errors occur in query (FileName)
            //Flags can be combined e.g. EvtExportLogChannelPath | EvtExportLogTolerateQueryErrors
        }

        /// <summary>
        /// SetLastError on these imports lets Marshal.GetLastWin32Error report the native error
        /// after a failed call.
        /// </summary>
        [DllImport("Advapi32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern bool CloseEventLog(IntPtr hEventLog);

        [DllImport("Advapi32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, SetLastError =  true)]
        private static extern bool ReadEventLog(IntPtr hEventLog, ReadFlags dwReadFlags, uint dwRecordOffset, IntPtr lpBuffer,
          int nNumberOfBytesToRead, out int pnBytesRead, out int pnMinNumberOfBytesNeeded);

        [DllImport("Advapi32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern IntPtr OpenBackupEventLog(
            string lpUNCServerName,
            string lpFileName
        );

        [DllImport("Wevtapi.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern bool EvtExportLog(IntPtr hSession, string sourcePath, string query, string filePath, EvtExportFlags flags);

        public void ConvertEvtxToEvt(string source, string target)
        {
            // A null query exports every event; no session handle means the local machine.
            bool status = EvtExportLog(IntPtr.Zero, source, null, target, EvtExportFlags.EvtExportLogFilePath);
            if (status == false)
            {
                int err = Marshal.GetLastWin32Error();
                throw new Win32Exception(err);
            }
        }

        /// <summary>
        /// Opens the log file, reads backward from its newest record and converts that record's
        /// header into a Position. Both the log handle and the buffer are released in the finally
        /// block on every path.
        /// </summary>
        public Position GetLastRecordPosition(string fullFileName)
        {
            Position res = new Position();
            IntPtr eventLog = new IntPtr();
            IntPtr buffer = new IntPtr();
            try
            {
                // Open backup event log
                eventLog = OpenBackupEventLog(null, fullFileName);
                // A zero handle means the file could not be opened; the native error is thrown.
                if (eventLog == IntPtr.Zero)
                {
                    int err = Marshal.GetLastWin32Error();
                    throw new Win32Exception(err);
                }
                // Allocate buffer for reading
                int bufferSize = Marshal.SizeOf(typeof(EventLogRecord));
                // The first buffer only fits the fixed header, so reading a record that carries
                // strings or data fails once and is retried with a larger buffer.
                buffer = Marshal.AllocHGlobal(bufferSize);

                int bytesRead, minNumberOfBytesNeeded;
                bool status;

                // Each failed read with ERROR_INSUFFICIENT_BUFFER resizes the buffer to the byte
                // count the API asks for and reads again.
                while ((status = ReadEventLog(eventLog,
                  ReadFlags.EventLogSequentialRead | ReadFlags.EventLogBackwardsRead, 0, buffer, bufferSize,
                  out bytesRead, out minNumberOfBytesNeeded)) == false)
                {
                    int err = Marshal.GetLastWin32Error();
                    if (err == ERROR_INSUFFICIENT_BUFFER)
                    {
                        bufferSize = minNumberOfBytesNeeded;
                        buffer = Marshal.ReAllocHGlobal(buffer, new IntPtr(bufferSize));
                        continue;
                    }
                    // Any error other than insufficient buffer ends the loop with an exception.
                    throw new Win32Exception(err);
                }
                // Only the fixed header is read from the buffer; the strings and data that follow
                // it are ignored.
                EventLogRecord evt = (EventLogRecord)Marshal.PtrToStructure(buffer, typeof(EventLogRecord));
                res.RecordNumber = evt.RecordNumber;
                DateTime time1970 = new DateTime();
                // new DateTime() is the start of year 1, so adding 1969 years gives the Unix
                // epoch. For example, a TimeWritten of 86400 gives one day after the epoch. The
                // resulting DateTime has Kind Unspecified and holds UTC time.
                res.TimeWritten = time1970.AddYears(1969).AddSeconds(evt.TimeWritten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Handles are released only when they were obtained, so an early failure does not
                // close or free a zero pointer.
                if (eventLog != IntPtr.Zero) CloseEventLog(eventLog);
                // Release allocated memory
                if (buffer != IntPtr.Zero) Marshal.FreeHGlobal(buffer);
            }
            return res;
        }
    }
}
