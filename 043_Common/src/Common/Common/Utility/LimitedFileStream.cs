/*
 * A write-only stream that appends to one log file and rotates the file when a write would pass a
 * size limit. Rotation closes the file, renames it with a timestamp suffix and reopens an empty
 * file under the original name. Each open then deletes older rotated parts once their combined
 * size passes a second limit. Both limits are in bytes here, and zero disables either one. Length
 * and Position report the bytes counted in the current file.
 */
using System;
using System.IO;


namespace UAVR.Common
{
    public class LimitedFileStream : Stream
    {
        FileStream   _currStream;
        string       _filename;
        string       _filepath;
        string       _filenameWithoutExt;
        string       _ext;
        long         _size;
        long         _maxSizeInBytes;
        long         _maxAllInBytes;

        public LimitedFileStream(string filename, long maxFileLength, long maxTotalSize)
            : base()
        {
            _size = 0;
            _filename = Path.GetFullPath(filename);
            _filenameWithoutExt = Path.GetFileNameWithoutExtension(_filename);
            _filepath = Path.GetDirectoryName(_filename);
            _ext = Path.GetExtension(_filename);
            _maxSizeInBytes = maxFileLength;
            _maxAllInBytes = maxTotalSize;

            OpenStream(_filename);
        }

        /// <summary>
        /// Parses path;maxFileKB;maxTotalKB. Example: app.log;1024;10240 allows 1 MB per file and
        /// 10 MB of rotated parts. A missing field means 0, which is no limit, and a non-numeric
        /// field throws from Convert.ToInt64.
        /// </summary>
        public static LimitedFileStream InitFromConfig(string cfg)
        {
            string[] aopt = cfg.Split(new char[] { ';' });

            long maxSizeBytes = 0;
            long maxSizeAll = 0;
            string filename = aopt[0];

            if (aopt.Length > 1)
                maxSizeBytes = Convert.ToInt64(aopt[1]);
            
            if (aopt.Length > 2)
                maxSizeAll = Convert.ToInt64(aopt[2]);

            return new LimitedFileStream(filename, maxSizeBytes*1024, maxSizeAll*1024);
        }

        private void OpenStream(string file)
        {
            // Creates the log folder if needed. FileMode.Append positions the stream at the end,
            // so the position gives the existing file size.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            _currStream = new FileStream(file, FileMode.Append);
            _size = _currStream.Position;

            // A file that is already over the limit is rotated at once. The reopened file is
            // empty, so this recursion stops after one level.
            if (_maxSizeInBytes != 0 && _size > _maxSizeInBytes)
            {
                RoleChange();
            }
            // Pruning runs at every open, including the open that follows each rotation.
            OwnChange();
        }

        private void RoleChange()
        {
            // Close releases the file and clears _currStream and _size so the file can be moved.
            Close();
            File.Move(_filename, GetPartFileName());
            OpenStream(_filename);
        }

        private void OwnChange()
        {
            if (_maxAllInBytes == 0)
                return;

            // Any failure while listing or deleting is swallowed, so pruning does not stop
            // logging.
            try
            {
                // Rotated parts carry the base name plus an underscore, so the current file is not
                // in this list. Sorting in descending order puts the newest timestamp first, and
                // sizes are added up starting from the newest. Once the running total passes the
                // limit, that part and every older one is deleted. Example: with a 10 MB limit and
                // three 4 MB parts, the totals are 4, 8 and 12, so the oldest part is deleted.
                string[] existForFile = Directory.GetFiles(_filepath, _filenameWithoutExt + "_*" + this._ext);
                Array.Sort(existForFile);
                Array.Reverse(existForFile);
                long totalSize = 0;
                foreach (string item in existForFile)
                {
                    FileInfo fi = new FileInfo(item);
                    totalSize += fi.Length;
                    if (totalSize > _maxAllInBytes)
                        fi.Delete();
                }
            }
            catch (Exception)
            { 
            }
        }

        private string GetPartFileName()
        {
            // Example: app.log becomes app_yyyyMMdd_HHmmss.log with the current local time. If
            // that name exists, the suffixes _1, _2 and so on up to _99 are tried.
            string baseName = Path.Combine(_filepath, _filenameWithoutExt  + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss"));
            string tempBaseName = baseName;
            for (int i = 1; i < 100; i++)
            {
                if (!File.Exists(tempBaseName + _ext))
                    break;
                tempBaseName = baseName + "_" + i;
            }
            return tempBaseName + _ext;
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }


        public override void Write(byte[] buffer, int offset, int count)
        {
            int minSize = Math.Min(count, buffer.Length);
            // Rotation happens before a write that would pass the limit, so a single write larger
            // than the limit still lands whole in a fresh file.
            if (_maxSizeInBytes != 0 && _size + minSize > _maxSizeInBytes)
            {
                RoleChange();
            }
            _currStream.Write(buffer, offset, count);
            _size += minSize;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void Flush()
        {
            _currStream.Flush();
        }

        public override void Close()
        {
            if (_currStream != null)
            {
                _currStream.Close();
                _currStream = null;
                _size = 0;
            }
        }

        public override long Length
        {
            get { return _size; }
        }

        public override long Position
        {
            get
            {
                return _size;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public override void SetLength(long value)
        {
            _currStream.SetLength(value);
            // After truncation, the counted size follows the underlying stream's position.
            _size = _currStream.Position;
        }
    }
}
