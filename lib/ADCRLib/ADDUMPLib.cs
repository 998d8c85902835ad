using System.Runtime.InteropServices;

namespace ADDUMPLib
{
    // The COM interop types of the product's native AD dumper (ADDump), as its type library imports them. The dumper
    // reads a domain controller's event logs and AD time stamps into a file; it is a COM server of Windows, so creating
    // it fails elsewhere.

    [ComImport, Guid("C9B5E2A1-3F4D-4E8B-9A61-7D2E0B5C4A10"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IADDumper
    {
        /// <summary>Saves the DC's events (into the file when it is the source DC); the errors met come back in errors.</summary>
        [DispId(1)]
        void SaveEvents([MarshalAs(UnmanagedType.BStr)] string dc, [MarshalAs(UnmanagedType.BStr)] string domain, bool isSourceDC,
            [MarshalAs(UnmanagedType.BStr)] string fileName, [MarshalAs(UnmanagedType.BStr)] ref string errors);

        /// <summary>Saves the DC's AD time stamps, one "log=time" line each, compressed, into the file.</summary>
        [DispId(2)]
        void RetrieveADTimeStamps([MarshalAs(UnmanagedType.BStr)] string dc, [MarshalAs(UnmanagedType.BStr)] string fileName);
    }

    [ComImport, Guid("C9B5E2A1-3F4D-4E8B-9A61-7D2E0B5C4A10"), CoClass(typeof(ADDumperClass))]
    public interface ADDumper : IADDumper
    {
    }

    [ComImport, Guid("C9B5E2A2-3F4D-4E8B-9A61-7D2E0B5C4A10"), ClassInterface(ClassInterfaceType.None)]
    public class ADDumperClass
    {
    }
}
