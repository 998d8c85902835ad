using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Deployment.WindowsInstaller;

namespace Wix3Lib.Tests
{
    /// <summary>
    /// Does Windows Installer's part of the DTF custom action contract, as the installer's custom action server does: it
    /// calls CustomActionProxy.InvokeCustomAction with a session handle, the entry point and a native callback through
    /// which the session's MSI calls come back (a RemoteMsiFunctionId and request fields: a VARTYPE and a value each).
    /// The calls are answered from the properties kept here; logged messages are kept too. (The callback is of DTF's own
    /// delegate type: Mono hands a managed callback's own delegate back from its function pointer.)
    /// </summary>
    internal sealed class TestInstaller : IDisposable
    {
        private const int VT_I4 = 3, VT_LPWSTR = 31;
        private const int MsiCreateRecord = 0x02, MsiGetProperty = 0x12, MsiProcessMessage = 0x16, MsiRecordSetString = 0x20, MsiSetProperty = 0x27;
        private static readonly int FieldSize = 2 * IntPtr.Size;

        public readonly Dictionary<string, string> Properties = new Dictionary<string, string>();
        public readonly List<string> Log = new List<string>();
        private readonly Dictionary<int, string> records = new Dictionary<int, string>();
        private readonly IntPtr response = Marshal.AllocHGlobal(4 * 2 * IntPtr.Size);
        private readonly List<IntPtr> strings = new List<IntPtr>();
        private readonly Delegate callback;

        public TestInstaller()
        {
            Type remoteInvoke = typeof(Session).Assembly.GetType("Microsoft.Deployment.WindowsInstaller.MsiRemoteInvoke", true);
            callback = Delegate.CreateDelegate(remoteInvoke, this, typeof(TestInstaller).GetMethod("Answer", BindingFlags.Instance | BindingFlags.NonPublic));
        }

        /// <summary>Runs a custom action of Wix3Lib; its ActionResult as the installer receives it.</summary>
        public ActionResult Run(string action)
        {
            MethodInfo invoke = typeof(Session).Assembly.GetType("Microsoft.Deployment.WindowsInstaller.CustomActionProxy", true)
                .GetMethod("InvokeCustomAction", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return (ActionResult)(int)invoke.Invoke(null, new object[] { 1, "Wix3Lib!Wix3Lib.CustomActions." + action, Marshal.GetFunctionPointerForDelegate(callback) });
        }

        private void Answer(int function, IntPtr request, out IntPtr answer)
        {
            for (int field = 0; field < 4; field++)
                Marshal.WriteInt32(response, field * FieldSize, 0);
            int result = 0;
            switch (function)
            {
                case MsiGetProperty:
                    string value;
                    Properties.TryGetValue(ReadString(request, 1), out value);
                    WriteString(1, value ?? string.Empty);
                    break;
                case MsiSetProperty:
                    Properties[ReadString(request, 1)] = ReadString(request, 2);
                    break;
                case MsiCreateRecord:
                    result = records.Count + 100;
                    records[result] = string.Empty;
                    break;
                case MsiRecordSetString:
                    if (ReadInt(request, 1) == 0)
                        records[ReadInt(request, 0)] = ReadString(request, 2);
                    break;
                case MsiProcessMessage:
                    Log.Add(records[ReadInt(request, 2)]);
                    break;
            }
            Marshal.WriteInt32(response, 0, VT_I4);
            Marshal.WriteInt32(response, IntPtr.Size, result);
            answer = response;
        }

        private static int ReadInt(IntPtr request, int field)
        {
            return Marshal.ReadInt32(request, field * FieldSize + IntPtr.Size);
        }

        private static string ReadString(IntPtr request, int field)
        {
            return Marshal.PtrToStringUni(Marshal.ReadIntPtr(request, field * FieldSize + IntPtr.Size));
        }

        private void WriteString(int field, string value)
        {
            IntPtr text = Marshal.StringToHGlobalUni(value);
            strings.Add(text);
            Marshal.WriteInt32(response, field * FieldSize, VT_LPWSTR);
            Marshal.WriteIntPtr(response, field * FieldSize + IntPtr.Size, text);
        }

        public void Dispose()
        {
            strings.ForEach(Marshal.FreeHGlobal);
            Marshal.FreeHGlobal(response);
        }
    }
}
