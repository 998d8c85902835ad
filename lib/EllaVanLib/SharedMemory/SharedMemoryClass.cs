using System.IO.MemoryMappedFiles;

namespace EllaVanLib.SharedMemory
{
    /// <summary>
    /// A named block of shared memory holding one value, through which the console signals a provider's processes.
    /// </summary>
    public class SharedMemoryClass
    {
        private const int Size = sizeof(int);
        private readonly MemoryMappedFile memory;

        public SharedMemoryClass(string name)
        {
            memory = MemoryMappedFile.CreateOrOpen(name, Size);
        }

        public void WriteToSM(bool value)
        {
            WriteToSM(value ? 1 : 0);
        }

        public void WriteToSM(int value)
        {
            using (MemoryMappedViewAccessor view = memory.CreateViewAccessor(0, Size))
            {
                view.Write(0, value);
            }
        }
    }
}
