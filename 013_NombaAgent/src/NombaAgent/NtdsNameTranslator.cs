/*
 * Abstract base for name translators that wraps the ntdsapi directory-name functions. It declares
 * native calls for binding, credentials, name cracking and freeing results. CrackNames turns one
 * native cracking call into a managed array of per-name results. The native buffer is released
 * before CrackNames returns.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;


public abstract partial class NtdsNameTranslator: INameTranslator {
    [DllImport("ntdsapi.dll", CharSet=CharSet.Auto)]
    protected static extern uint DsCrackNames(IntPtr hDS, DsNameFlags flags, DsNameFormat formatOffered, DsNameFormat formatDesired, uint cNames, string[] rpNames, out IntPtr ppResult);

    [DllImport("ntdsapi.dll", CharSet=CharSet.Auto)]
    protected static extern void DsFreeNameResult(IntPtr pResult);

    [DllImport("ntdsapi.dll", CharSet=CharSet.Auto)]
    protected static extern uint DsBind(string DomainController, string DnsDomainName, out IntPtr phDS);

    [DllImport("ntdsapi.dll", CharSet=CharSet.Auto)]
    protected static extern uint DsBindWithCred(string DomainController, string DnsDomainName, IntPtr AuthIdentity, out IntPtr phDS);

    [DllImport("ntdsapi.dll", CharSet=CharSet.Auto)]
    protected static extern uint DsFreePasswordCredentials(IntPtr AuthIdentity);

    [DllImport("ntdsapi.dll", CharSet=CharSet.Auto)]
    protected static extern uint DsMakePasswordCredentials(string User, string Domain, string Password, out IntPtr pAuthIdentity);

    [DllImport("ntdsapi.dll", CharSet=CharSet.Auto)]
    protected static extern uint DsUnBind(IntPtr phDS);

    /// <summary>
    /// Managed mirror of the native result header: a count plus a pointer to a contiguous block of
    /// result items.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
    protected struct DS_NAME_RESULT {
        public uint cItems;

        public IntPtr rItems;
    }

    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
    protected struct DS_NAME_RESULT_ITEM {
        /// <summary>
        /// Each name gets its own status, so a successful overall call can still return items that
        /// failed.
        /// </summary>
        public DS_NAME_ERROR status;

        public string pDomain;

        public string pName;
    }

    protected enum DS_NAME_ERROR {
        DS_NAME_NO_ERROR = 0,

        DS_NAME_ERROR_RESOLVING = 1,

        DS_NAME_ERROR_NOT_FOUND = 2,

        DS_NAME_ERROR_NOT_UNIQUE = 3,

        DS_NAME_ERROR_NO_MAPPING = 4,

        DS_NAME_ERROR_DOMAIN_ONLY = 5,

        DS_NAME_ERROR_NO_SYNTACTICAL_MAPPING = 6,

        DS_NAME_ERROR_TRUST_REFERRAL = 7
    }

    protected static DS_NAME_RESULT_ITEM[] CrackNames(IntPtr hDs, DsNameFlags flags, DsNameFormat formatOffered, DsNameFormat formatDesired, string[] names) {
        DS_NAME_RESULT_ITEM[] listToReturn = new DS_NAME_RESULT_ITEM[0];

        IntPtr ptrToResult;

        // A null names array is passed with a count of zero rather than throwing here.
        uint result = DsCrackNames(hDs, flags, formatOffered, formatDesired, ((uint)(names != null ? names.Length : 0)), names, out ptrToResult);

        // The failure path throws before the try block, so DsFreeNameResult is not called for it.
        if ((result != 0)) {
            throw new Win32Exception(((int)(result)));
        }

        try {
            DS_NAME_RESULT structResult = ((DS_NAME_RESULT)(Marshal.PtrToStructure(ptrToResult, typeof(DS_NAME_RESULT))));

            // The array is sized from the native count, so a zero count yields an empty array.
            listToReturn = new DS_NAME_RESULT_ITEM[structResult.cItems];

            System.Type itempType = typeof(DS_NAME_RESULT_ITEM);

            int itemSize = Marshal.SizeOf(itempType);

            for (uint i = 0; (i
                        < structResult.cItems); i = (i + 1)) {
                // Item i sits i * itemSize bytes past rItems; with 24-byte items, item 2 starts 48
                // bytes in.
                IntPtr itemPtr = new System.IntPtr((structResult.rItems.ToInt64() + (i * itemSize)));

                // Marshaling copies the string fields into managed strings, so the items stay
                // valid after the buffer is freed.
                listToReturn[i] = ((DS_NAME_RESULT_ITEM)(Marshal.PtrToStructure(itemPtr, itempType)));
            }
        }
        finally {
            // Runs even if marshaling throws, so the native result is always released once
            // obtained.
            DsFreeNameResult(ptrToResult);
        }
        return listToReturn;
    }

    /// <summary>
    /// Subclasses define the actual translation; this base supplies only the native calls and
    /// CrackNames.
    /// </summary>
    public abstract string Translate(string p0) ;
}
