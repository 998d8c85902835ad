using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The COM interop of the product's native collector engine (CollectEngine.dll): its file compressor. The engine
// itself is not in the tree; on a machine without it, creating the COM object fails (on Linux there is no COM).
namespace CollectEngineLib
{
    [ComImport, Guid("6E3D5B2A-4C1F-4B7E-9A51-2F0C8D41B7A3"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IFileCompress
    {
        [DispId(1)]
        void PackFile([MarshalAs(UnmanagedType.BStr)] string inPath, [MarshalAs(UnmanagedType.BStr)] string outPath);

        [DispId(2)]
        void UnpackFile([MarshalAs(UnmanagedType.BStr)] string inPath, [MarshalAs(UnmanagedType.BStr)] string outPath);
    }

    [ComImport, Guid("6E3D5B2A-4C1F-4B7E-9A51-2F0C8D41B7A3"), CoClass(typeof(FileCompressClass))]
    public interface FileCompress : IFileCompress
    {
    }

    [ComImport, Guid("A4F2C7E1-9B3D-4E60-8C15-7D2B0E9F4A68"), ClassInterface(ClassInterfaceType.None)]
    public class FileCompressClass : IFileCompress, FileCompress
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)]
        public virtual extern void PackFile([MarshalAs(UnmanagedType.BStr)] string inPath, [MarshalAs(UnmanagedType.BStr)] string outPath);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)]
        public virtual extern void UnpackFile([MarshalAs(UnmanagedType.BStr)] string inPath, [MarshalAs(UnmanagedType.BStr)] string outPath);
    }
}
