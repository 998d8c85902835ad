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
///  You can use it to sort objects by CRVMChangeDetails.strPropName and then by CRVMChangeDetails.num.
///  </summary>
internal sealed class ChangeDetailsComparer : IComparer
{
    /// <summary>
    /// Implement method IComparer.Compare
    /// </summary>
    /// <param name="nodex">Object to compare.</param>
    /// <param name="nodey">Object to compare.</param>
    /// <returns></returns>
    public int Compare(object nodex, object nodey)
    {
        // Orders by strPropName using culture-sensitive CompareTo, then by num. Both arguments
        // must be CRVMChangeDetails or the cast throws, and a null strPropName on the first
        // argument throws.
        int nRet = ((CRVMChangeDetails)nodex).strPropName.CompareTo(((CRVMChangeDetails)nodey).strPropName);
        if (nRet == 0)
        {
            // Equal num values leave the result at 0.
            if (((CRVMChangeDetails)nodex).num > ((CRVMChangeDetails)nodey).num)
                nRet = 1;

            if (((CRVMChangeDetails)nodex).num < ((CRVMChangeDetails)nodey).num)
                nRet = -1;

        }
        return nRet;
    }
}
