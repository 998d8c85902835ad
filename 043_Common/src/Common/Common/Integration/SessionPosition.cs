using System;
using System.Globalization;
using System.IO;

namespace Ellavan.UAVR.AuditArchive
{
    /// <summary>How many records of a session's action log were uploaded, kept in a file.</summary>
    public class SessionPosition : IDisposable
    {
        private readonly string path;

        public SessionPosition(string path)
        {
            this.path = path;
            long position;
            if (File.Exists(path) && long.TryParse(File.ReadAllText(path).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out position))
                Position = position;
        }

        public long Position { get; private set; }

        public void Update(long position)
        {
            Position = position;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, position.ToString(CultureInfo.InvariantCulture));
        }

        public void Dispose()
        {
        }
    }
}
