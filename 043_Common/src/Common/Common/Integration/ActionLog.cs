/*
 * Reads and writes line-based logs of LogRecord values in UTF-8, one record per line.
 * ActionLogWriter creates or truncates the file and writes each record's ToString text as a line
 * that is flushed at once. ActionLogReader turns each line back into a record with
 * LogRecord.Parse. When the reader is built with a SessionPosition, it skips as many records as
 * the position holds and counts every record it reads, so that UpdateSessionPosition can later
 * store that count as the new starting point.
 */
using System;
using System.IO;


using System.Collections.Generic;
using System.Text;

namespace UAVR.Common
{
    public class ActionLogReader : IEnumerable<LogRecord>, IDisposable
    {
        public const string actionLogFileName = ".log";
        private StreamReader _stream;
        private string _filename;
        private bool _disposed;

        /// <summary>
        /// Null when the reader is built through the single-argument constructor; then no records
        /// are skipped and UpdateSessionPosition does nothing.
        /// </summary>
        private readonly Ellavan.UAVR.AuditArchive.SessionPosition _position;
        /// <summary>
        /// Counts every record read in the current enumeration, skipped ones included, and is reset
        /// to zero when each new enumeration starts.
        /// </summary>
        private long _read;

        /// <summary>A reader that starts after the records the position counts, and moves the position on when told.</summary>
        public ActionLogReader(string filename, Ellavan.UAVR.AuditArchive.SessionPosition position) : this(filename)
        {
            _position = position;
        }

        /// <summary>Records that all records read so far are done with.</summary>
        public void UpdateSessionPosition()
        {
            // If the caller stopped the enumeration early, the stored count covers only the
            // records read up to that point.
            if (_position != null)
                _position.Update(_read);
        }

        public ActionLogReader(string filename)
        {
            if (string.IsNullOrEmpty(filename) || ! File.Exists(filename.Trim()))
                throw new ArgumentException(string.Format("Specified file not exists! Parameter value is: [{0}]", filename));

            _filename = filename;
            _stream = new StreamReader(filename, Encoding.UTF8);
        }

        public IEnumerator<LogRecord> GetEnumerator()
        {
            // Because this is an iterator, this check and the rewind below run at the first
            // MoveNext, not when GetEnumerator is called.
            if (_disposed)
                throw new ObjectDisposedException("ActionLogReader");

            // Every enumeration restarts at the beginning of the file. The reader's buffer must be
            // discarded after the base stream moves, or stale buffered text would be read.
            // Enumerations share one stream and one counter, so only one may run at a time.
            _stream.BaseStream.Position = 0;
            _stream.DiscardBufferedData();
            
            _read = 0;
            LogRecord record = ReadRecord();
            while (record != null)
            {
                _read++;
                // Example: with position 3 and a five-line file, records 4 and 5 are yielded and
                // _read ends at 5.
                if (_position == null || _read > _position.Position)
                    yield return record;
                record = ReadRecord();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private LogRecord ReadRecord()
        {
            string str = _stream.ReadLine();
            if (str == null)
                return null;
            // A null returned from Parse also ends the enumeration loop.
            return LogRecord.Parse(str);
        }


        public void Dispose()
        {
            if (!_disposed)
            {
                if (_stream != null)
                {
                    _stream.Dispose();
                    _stream = null;
                }
                _disposed = true;
            }
        }
    }

    public class ActionLogWriter : IDisposable
    {
        private FileStream _stream;
        private StreamWriter _writer;
        private bool _disposed;

        public ActionLogWriter(string filename)
        {
            if (filename == null || string.IsNullOrEmpty(filename.Trim()))
                throw new ArgumentException("Invalid filename: parameter was null or empty");

            // FileMode.Create truncates an existing file, and FileShare.None keeps other handles
            // from opening the file while this writer lives.
            _stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);       
            _writer = new StreamWriter(_stream, Encoding.UTF8);
            
            // Each WriteLine reaches the file stream at once instead of waiting in the writer's
            // buffer.
            _writer.AutoFlush = true;
        }

        public void Write(LogRecord record)
        {
            if (_disposed)
                throw new ObjectDisposedException("ActionLogWriter");
            _writer.WriteLine(record.ToString());
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                if (_writer != null)
                {
                    // The writer is disposed before the stream it wraps.
                    _writer.Dispose();
                    _writer = null;
                }
                if (_stream != null)
                {
                    _stream.Dispose();
                    _stream = null;
                }
                _disposed = true;
            }
        }
    }

}
