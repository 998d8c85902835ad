using System;
using System.Collections.Generic;
using System.Collections;

using System.Windows.Forms;
using VimApi;
using CRVMLib;
using EllaVanLib.DataBase;
using EllaVanLib;
using EllaVanLib.DataBase.CRVM;
using System.Data.SqlClient;

///  <summary>
///  This class implements the IComparer interface.  
///  You can use it to sort CRVMChangeElem objects by path, change type and time.
///  </summary>
internal sealed class ChangeElemComparer : IComparer
{
    /// <summary>
    /// Implement method IComparer.Compare
    /// </summary>
    /// <param name="nodex">Object to compare.</param>
    /// <param name="nodey">Object to compare.</param>
    /// <returns></returns>
    public int Compare(object nodex, object nodey)
    {
        // Both arguments must be CRVMChangeElem or the cast throws.
        int nRet = ((CRVMChangeElem)nodex).strObjectPath.CompareTo(((CRVMChangeElem)nodey).strObjectPath);
        // Change types are compared by their enum names as text, so the order is alphabetical
        // rather than by numeric value.
        if (nRet == 0)
            nRet = ((CRVMChangeElem)nodex).ctChangeType.ToString().CompareTo(((CRVMChangeElem)nodey).ctChangeType.ToString());

        // Equal path and type fall back to the time.
        if (nRet == 0)
            //Sort by "when" type.
            nRet = ((CRVMChangeElem)nodex).when.CompareTo(((CRVMChangeElem)nodey).when);

        return nRet;

    }
}
