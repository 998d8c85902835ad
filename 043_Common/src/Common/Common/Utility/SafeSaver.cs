using System;
using System.IO;

namespace UAVR.Common.Helpers
{
    /// <summary>Saves a file whole or not at all: the data go to a temporary file that Commit puts in the file's place.</summary>
    public class SafeSaver : IDisposable
    {
        private readonly string path;
        private bool committed;

        public SafeSaver(string path)
        {
            this.path = path;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        }

        public string TmpFileName
        {
            get { return path + ".tmp"; }
        }

        public void Commit()
        {
            if (File.Exists(path))
                File.Delete(path);
            File.Move(TmpFileName, path);
            committed = true;
        }

        public void Dispose()
        {
            if (!committed && File.Exists(TmpFileName))
                File.Delete(TmpFileName);
        }
    }
}
