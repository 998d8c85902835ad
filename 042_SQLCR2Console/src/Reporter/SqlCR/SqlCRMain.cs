/*
 * Compares two line-based snapshot files of directory objects and builds a list of SQLChangeElem
 * entries from their differences; a separate pass then filters and reshapes such a list using
 * pattern files. CompareFiles reads both files in step and pairs lines whose object GUIDs match,
 * handing each matched pair to ObjectChangeSet.AppendChanges. When the GUIDs differ it reads ahead
 * to line the files up again: unmatched lines from the first file become adds and those from the
 * second become deletes. FilterChanges reloads the exclusion, rename and property tables, drops
 * excluded objects and properties, turns userAccountControl bit changes into flag names and
 * renames properties. If ProgressBar is set, it receives progress and is polled for cancellation
 * during comparison.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;

using System.Threading;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;

using SQLCRLib;
using EllaVanLib;
using sessioninterfaces;

using EllaVanLib.DataBase;
using EllaVanLib.DataBase.SQLCR;

/// <summary>
/// The pattern tables are rebuilt on every FilterChanges call, while the userAccountControl name
/// table is built once and kept for the lifetime of the instance.
/// </summary>
sealed class DirectoryChangeComparer
{
    /// <summary>
    /// Optional; when null, CompareFiles makes no progress updates and no cancellation checks.
    /// </summary>
    public ProgressBarF ProgressBar;

    public DirectoryChangeComparer()
    {
        // ExclusionsLoaded is static, so resetting it here affects every ObjectChangeSet, not only
        // the ones this comparer creates.
        ObjectChangeSet.ExclusionsLoaded = false;
    }

    /// <summary>
    /// Cancellation is seen only at these polling points inside the read loops; both readers are
    /// closed before the ApplicationException leaves CompareFiles for the caller.
    /// </summary>
    private void CheckForCancel(StreamReader sr1, StreamReader sr2)
    {
        if ((this.ProgressBar != null) && (this.ProgressBar.doCancel))
        {
            sr1.Close();
            sr2.Close();
            throw new ApplicationException(LocalizedStrings.LocalizedText26());
        }
    }

    /// <summary>
    /// Returns an empty SQLChanges, without opening anything, if either path is null or empty.
    /// Objects found only in file1 are reported as ctAdd and objects found only in file2 as
    /// ctDelete.
    /// </summary>
    public SQLChanges CompareFiles(string file1, string file2)
    {
        SQLChanges dif = new SQLChanges();
        if ((file1 != null) && (file1.Length != 0) && (file2 != null) && (file2.Length != 0))
        {
            CompressedFile csf1 = new CompressedFile(file1);
            // BeginUsing gives the path that is actually read; StopUsing at the end of the method
            // pairs with it.
            file1 = csf1.BeginUsing();

            CompressedFile csf2 = new CompressedFile(file2);
            file2 = csf2.BeginUsing();

            // Encoding is detected per file, so the two readers may differ, and each offset
            // calculation below branches on its own reader's encoding.
            StreamReader sr1 = new StreamReader(file1, AD_Utils.DetectEncoding(file1));
            StreamReader sr2 = new StreamReader(file2, AD_Utils.DetectEncoding(file2));

            string str11 = null;
            string str22 = null;
            long file1Offset = 0;

            // Byte offsets are tracked by hand because StreamReader reads ahead into a buffer, so
            // BaseStream.Position does not mark line starts. The start offset skips the byte-order
            // mark: 2 bytes for UTF-16, 3 for UTF-8 and 0 otherwise.
            if (sr1.CurrentEncoding == Encoding.Unicode)
                file1Offset = Encoding.Unicode.GetPreamble().Length;
            else if (sr1.CurrentEncoding == Encoding.UTF8)
                file1Offset = Encoding.UTF8.GetPreamble().Length;

            long file2Offset = 0;

            if (sr2.CurrentEncoding == Encoding.Unicode)
                file2Offset = Encoding.Unicode.GetPreamble().Length;
            else if (sr2.CurrentEncoding == Encoding.UTF8)
                file2Offset = Encoding.UTF8.GetPreamble().Length;
            // Used only to count the UTF-8 bytes of a line; for example "é" counts as 2 bytes, not
            // 1.
            UTF8Encoding encoding = new UTF8Encoding();


            #region progress
            // nStep cycles within 1..max, while nTacts counts every read step and is the number
            // shown in the message. nInterval comes to 100000 / 100 = 1000, so ShowProgress runs
            // once every 1000 steps.
            int nStep = 0;
            int nInterval = 1;
            int nTacts = 0;
            if (this.ProgressBar != null)
            {
                Trace.TraceInformation(StringTable.LookupString(484527042) + Path.GetFileName(file1) + "....." + Path.GetFileName(file2));
                this.ProgressBar.current = 0;
                this.ProgressBar.min = 0;
                this.ProgressBar.max = 100000;
                if (this.ProgressBar.max < 1)
                    this.ProgressBar.max = 1;
                nStep = this.ProgressBar.current;
                nInterval = this.ProgressBar.max / 100;
                if (nInterval < 1)
                    nInterval = 1;
            }
            #endregion

            while (true)
            {
                #region progress & cancel
                if (this.ProgressBar != null)
                {
                    CheckForCancel(sr1, sr2);
                    // After step 100000 the counter starts again at 1, so the bar loops instead of
                    // showing how much of the file has been read.
                    if (nStep >= this.ProgressBar.max)
                        nStep = 0;
                    nStep++;
                    nTacts++;
                    if ((nStep % nInterval == 0) | (nStep == this.ProgressBar.max))
                    {
                        this.ProgressBar.ShowProgress(nStep, string.Format(Messages.SearchingProgress(), nTacts.ToString()));
                        // The short sleep at each report is made only in the outer loop, not in
                        // the look-ahead loop.
                        Thread.Sleep(1);
                    }
                }
                #endregion


                // These are the start offsets of this round's two lines; the look-ahead below
                // seeks back to them when one of these lines must be read again.
                long nCurPosFile1 = file1Offset;
                long nCurPosFile2 = file2Offset;

                str11 = sr1.ReadLine();
                str22 = sr2.ReadLine();
                if ((str11 == null) & (str22 == null))
                    break;


                ObjectChangeSet object1 = null;
                SQLChangeElem chObj = new SQLChangeElem();
                // Once one file has ended, no further seek can happen, so each later round turns
                // one remaining line of the other file into a single delete (file2 line) or add
                // (file1 line).
                if (str11 == null)
                {
                    object1 = new ObjectChangeSet(str22);
                    chObj.ctChangeType = ChangeType.ctDelete;
                }
                if (str22 == null)
                {
                    object1 = new ObjectChangeSet(str11);
                    chObj.ctChangeType = ChangeType.ctAdd;
                }

                if (object1 != null)
                {
                    object1.ParseSpec();
                    chObj.WhenChanged = object1.GetWhenChanged();
                    chObj.SecurityDescriptor = object1.GetSecurityDescriptor();
                    chObj.strObjectPath = object1.ObjectPath;
                    chObj.strObjectType = object1.ObjectType;
                    chObj.strObjectGuid = object1.ObjectGuid;
                    chObj.ObjectId = object1.ObjectId;
                    dif.changes.Add(chObj);
                }

                else
                {
                    // Moves the offsets past the line just read, counting two terminator
                    // characters: in UTF-16, "abc" adds (3+2)*2 = 10 bytes; in UTF-8 it adds 3+2 =
                    // 5; in other encodings one byte per character.
                    if (sr1.CurrentEncoding == Encoding.Unicode)
                        file1Offset += ((str11.Length + 2) * 2);
                    else if (sr1.CurrentEncoding == Encoding.UTF8)
                        file1Offset += encoding.GetByteCount(str11) + 2;
                    else
                        file1Offset += (str11.Length + 2);

                    if (sr2.CurrentEncoding == Encoding.Unicode)
                        file2Offset += ((str22.Length + 2) * 2);
                    else if (sr2.CurrentEncoding == Encoding.UTF8)
                        file2Offset += encoding.GetByteCount(str22) + 2;
                    else
                        file2Offset += (str22.Length + 2);

                    // Positions just after str11 and str22; if the look-ahead finds no match, both
                    // readers come back here and the next round goes on with the following lines.
                    long oldPos1 = file1Offset;
                    long oldPos2 = file2Offset;

                    ObjectChangeSet object1Copy = new ObjectChangeSet(str11);
                    ObjectChangeSet object2Copy = new ObjectChangeSet(str22);

                    // The GUIDs differ, so both files are read ahead in step until one side shows
                    // the other's GUID. Example: file1 holds X then B and file2 holds B. Here X is
                    // paired with B, the next file1 line B matches, file2 rewinds to its B line,
                    // file1 is placed at its B line, and X is reported as an add. The next round
                    // then pairs B with B.
                    if (object1Copy.ObjectGuid.CompareTo(object2Copy.ObjectGuid) != 0)
                    {


                        // al1_names holds the file1 objects read since the mismatch (future adds)
                        // and al2_names the file2 objects (future deletes); the first entry of
                        // each is the mismatched pair.
                        System.Collections.ArrayList al1_names = new System.Collections.ArrayList();


                        System.Collections.ArrayList al2_names = new System.Collections.ArrayList();

                        object1Copy.Reset();
                        al1_names.Add(object1Copy);

                        object2Copy.Reset();
                        al2_names.Add(object2Copy);

                        while (true)
                        {

                            string sline1 = null;
                            string sline2 = null;

                            #region progress & cancel
                            if (this.ProgressBar != null)
                            {
                                CheckForCancel(sr1, sr2);
                                if (nStep >= this.ProgressBar.max)
                                    nStep = 0;
                                nStep++;
                                nTacts++;
                                if ((nStep % nInterval == 0) | (nStep == this.ProgressBar.max))
                                {
                                    this.ProgressBar.ShowProgress(nStep, string.Format(Messages.SearchingProgress(), nTacts.ToString()));
                                }
                            }
                            #endregion




                            // Offsets before this look-ahead pair; when a match is found, the
                            // matching line is read again from here.
                            long curPos1 = file1Offset;
                            long curPos2 = file2Offset;

                            sline1 = sr1.ReadLine();
                            sline2 = sr2.ReadLine();

                            // Both files ended without a match: only the original pair is kept
                            // (one delete, one add), and both readers go back to just after that
                            // pair so the look-ahead lines are compared again in later rounds.
                            if ((sline1 == null) & (sline2 == null))
                            {
                                if (al2_names.Count > 1)
                                    al2_names.RemoveRange(1, al2_names.Count - 1);

                                if (al1_names.Count > 1)
                                    al1_names.RemoveRange(1, al1_names.Count - 1);

                                sr1.BaseStream.Seek(oldPos1, SeekOrigin.Begin);
                                // DiscardBufferedData is needed after seeking BaseStream, or the
                                // reader would keep returning text it had already buffered.
                                sr1.DiscardBufferedData();
                                file1Offset = oldPos1;

                                sr2.BaseStream.Seek(oldPos2, SeekOrigin.Begin);
                                sr2.DiscardBufferedData();
                                file2Offset = oldPos2;
                                break;
                            }

                            ObjectChangeSet item11 = null;
                            if (sline1 != null)
                            {
                                if (sr1.CurrentEncoding == Encoding.Unicode)
                                    file1Offset += ((sline1.Length + 2) * 2);
                                else if (sr1.CurrentEncoding == Encoding.UTF8)
                                    file1Offset += encoding.GetByteCount(sline1) + 2;
                                else
                                    file1Offset += (sline1.Length + 2);

                                item11 = new ObjectChangeSet(sline1);
                            }

                            ObjectChangeSet item22 = null;
                            if (sline2 != null)
                            {
                                if (sr2.CurrentEncoding == Encoding.Unicode)
                                    file2Offset += ((sline2.Length + 2) * 2);
                                else if (sr2.CurrentEncoding == Encoding.UTF8)
                                    file2Offset += encoding.GetByteCount(sline2) + 2;
                                else
                                    file2Offset += (sline2.Length + 2);

                                item22 = new ObjectChangeSet(sline2);
                            }

                            // A file1 line matches str22's GUID, so file1 had extra objects before
                            // it. File2's look-ahead is dropped and file2 rewinds to the start of
                            // str22. File1 is placed at the start of the matching line so the next
                            // round pairs the two. This check runs first, so it wins if both
                            // look-ahead lines match in the same round.
                            if ((item11 != null) && (item11.ObjectGuid.CompareTo(object2Copy.ObjectGuid) == 0))
                            {
                                al2_names.Clear();

                                sr2.BaseStream.Seek(nCurPosFile2, SeekOrigin.Begin);
                                sr2.DiscardBufferedData();
                                file2Offset = nCurPosFile2;

                                sr1.BaseStream.Seek(curPos1, SeekOrigin.Begin);
                                sr1.DiscardBufferedData();
                                file1Offset = curPos1;
                                break;
                            }

                            // Mirror case: file2 had extra objects before the line matching str11.
                            // These stay in al2_names as deletes, and file1 rewinds to the start
                            // of str11.
                            if ((item22 != null) && (item22.ObjectGuid.CompareTo(object1Copy.ObjectGuid) == 0))
                            {
                                al1_names.Clear();

                                sr1.BaseStream.Seek(nCurPosFile1, SeekOrigin.Begin);
                                sr1.DiscardBufferedData();
                                file1Offset = nCurPosFile1;

                                sr2.BaseStream.Seek(curPos2, SeekOrigin.Begin);
                                sr2.DiscardBufferedData();
                                file2Offset = curPos2;
                                break;
                            }


                            // No match yet: the lines read are kept as candidates. Reading goes on
                            // until a match or the end of both files, so one unmatched object can
                            // make the look-ahead scan the rest of both files.
                            if (item11 != null)
                            {
                                al1_names.Add(item11);
                                item11.Reset();
                            }
                            if (item22 != null)
                            {
                                al2_names.Add(item22);
                                item22.Reset();
                            }
                        }

                        // Deletes are added to the result before adds, and each entry's when is
                        // parsed from its WhenChanged text.
                        foreach (ObjectChangeSet s in al2_names)
                        {
                            SQLChangeElem ch = new SQLChangeElem();
                            ch.ctChangeType = ChangeType.ctDelete;
                            ch.strObjectPath = s.ObjectPath;
                            ch.strObjectType = s.ObjectType;
                            ch.WhenChanged = s.GetWhenChanged();
                            ch.when = Repository_Utils.ParseDateTime(ch.WhenChanged);
                            ch.SecurityDescriptor = s.GetSecurityDescriptor();
                            ch.strObjectGuid = s.ObjectGuid;
                            ch.ObjectId = s.ObjectId;
                            dif.changes.Add(ch);
                        }

                        foreach (ObjectChangeSet s in al1_names)
                        {
                            SQLChangeElem ch = new SQLChangeElem();
                            ch.ctChangeType = ChangeType.ctAdd;
                            ch.strObjectPath = s.ObjectPath;
                            ch.strObjectType = s.ObjectType;
                            ch.WhenChanged = s.GetWhenChanged();
                            ch.when = Repository_Utils.ParseDateTime(ch.WhenChanged);
                            ch.SecurityDescriptor = s.GetSecurityDescriptor();
                            ch.strObjectGuid = s.ObjectGuid;
                            ch.ObjectId = s.ObjectId;
                            dif.changes.Add(ch);
                        }
                    }
                    else
                    {
                        // Same GUID: both specs are parsed and the pair is handed, with the result
                        // collection, to AppendChanges.
                        object1Copy.ParseSpec();
                        object2Copy.ParseSpec();

                        object1Copy.AppendChanges(object2Copy, dif);
                    }

                    // A full collection and finalizer wait run once for every round in which both
                    // files supplied a line.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }
            }
            // Reached only when both files are exhausted; a cancellation exception leaves the
            // method before this point.
            sr1.Close();
            sr2.Close();

            csf1.StopUsing();
            csf2.StopUsing();
        }

        return dif;
    }

    /// <summary>
    /// Single-bit flags of the directory userAccountControl attribute, used only as keys of the
    /// decode table; the Reserved members map to empty names.
    /// </summary>
    private enum UserAccountControl
    {
        ADS_UF_SCRIPT = 0x0001,
        ADS_UF_ACCOUNTDISABLE = 0x0002,
        Reserved4 = 0x0004,
        ADS_UF_HOMEDIR_REQUIRED = 0x0008,
        ADS_UF_LOCKOUT = 0x0010,
        ADS_UF_PASSWD_NOTREQD = 0x0020,
        ADS_UF_PASSWD_CANT_CHANGE = 0x0040,
        ADS_UF_ENCRYPTED_TEXT_PASSWORD_ALLOWED = 0x0080,
        ADS_UF_TEMP_DUPLICATE_ACCOUNT = 0x0100,
        ADS_UF_NORMAL_ACCOUNT = 0x0200,
        Reserved400 = 0x0400,
        ADS_UF_INTERDOMAIN_TRUST_ACCOUNT = 0x0800,
        ADS_UF_WORKSTATION_TRUST_ACCOUNT = 0x1000,
        ADS_UF_SERVER_TRUST_ACCOUNT = 0x2000,
        Reserved4000 = 0x4000,
        Reserved8000 = 0x8000,
        ADS_UF_DONT_EXPIRE_PASSWD = 0x10000,
        ADS_UF_MNS_LOGON_ACCOUNT = 0x20000,
        ADS_UF_SMARTCARD_REQUIRED = 0x40000,
        ADS_UF_TRUSTED_FOR_DELEGATION = 0x80000,
        ADS_UF_NOT_DELEGATED = 0x100000,
        ADS_UF_USE_DES_KEY_ONLY = 0x200000,
        ADS_UF_DONT_REQUIRE_PREAUTH = 0x400000,
        ADS_UF_PASSWORD_EXPIRED = 0x800000,
        ADS_UF_TRUSTED_TO_AUTHENTICATE_FOR_DELEGATION = 0x1000000,
        Reserved2000000 = 0x2000000,
        Reserved4000000 = 0x4000000,
        Reserved8000000 = 0x8000000,
        Reserved10000000 = 0x10000000,
        Reserved20000000 = 0x20000000,
        Reserved40000000 = 0x40000000,
    }


    /// <summary>
    /// arrGroupRename maps a pattern to a replacement property name. The two "allowed" tables use
    /// only their keys (values are 1), and a match against them excludes the item.
    /// arrDecodeUserAccountControl is built on first use.
    /// </summary>
    private Hashtable arrGroupRename;
    private Hashtable arrAllowedObjectTypes;
    private Hashtable arrAllowedProperties;
    private Hashtable arrDecodeUserAccountControl;

    /// <summary>
    /// Rebuilds the three pattern tables from files next to the application; a missing file leaves
    /// its table empty, so nothing is excluded or renamed.
    /// </summary>
    private void PrepareIgnoredData()
    {
        StreamReader fsr = null;

        this.arrAllowedObjectTypes = new Hashtable();

        // The AppInfo value is appended right after the trailing separator is trimmed, with no
        // separator added here.
        string strPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        strPath += AppInfo.PatternsOfAllowedObjects();

        string str;
        if (File.Exists(strPath))
        {
            fsr = new StreamReader(strPath, Encoding.Default);
            // The loop reads at least once; an empty file yields null, which IsNullOrEmpty skips.
            // The '#' test runs on the untrimmed line, so indented comments are kept as patterns.
            do
            {
                str = fsr.ReadLine();
                if (!string.IsNullOrEmpty(str) && !(str.StartsWith("#")))
                {
                    this.arrAllowedObjectTypes[str.Trim()] = 1;
                }
            }
            while (!fsr.EndOfStream);
            fsr.Close();
        }


        this.arrGroupRename = new Hashtable();

        strPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        strPath += AppInfo.PatternsOfTypeReplacement();

        if (File.Exists(strPath))
        {
            fsr = new StreamReader(strPath, Encoding.Default);
            do
            {
                str = fsr.ReadLine();
                if (!string.IsNullOrEmpty(str) && !(str.StartsWith("#")))
                {
                    // Split at the first ';': "a;b;c" gives key "a" and value "b;c". A line with
                    // no ';' makes Substring throw, and nothing here catches it. A repeated key
                    // keeps the last line's value.
                    this.arrGroupRename[str.Substring(0, str.IndexOf(";")).Trim()] =
                        str.Substring(str.IndexOf(";") + 1).Trim();
                }
            }
            while (!fsr.EndOfStream);
            fsr.Close();
        }


        this.arrAllowedProperties = new Hashtable();

        strPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        strPath += AppInfo.PatternsOfAllowedAttributes();

        if (File.Exists(strPath))
        {
            fsr = new StreamReader(strPath, Encoding.Default);
            do
            {
                str = fsr.ReadLine();
                if (!string.IsNullOrEmpty(str) && !(str.StartsWith("#")))
                {
                    this.arrAllowedProperties[str.Trim()] = 1;
                }
            }
            while (!fsr.EndOfStream);
            fsr.Close();
        }
    }

    /// <summary>
    /// Returns false as soon as any pattern matches the type; with an empty table every type
    /// passes.
    /// </summary>
    private bool AllowObjectType(string strObjType)
    {
        bool bRes = true;

        foreach (DictionaryEntry pair in this.arrAllowedObjectTypes)
        {
            if (AD_Utils.IsInWildcards(strObjType, pair.Key.ToString()))
            {
                bRes = false;
                break;
            }
        }

        return bRes;
    }

    /// <summary>
    /// Same test against arrAllowedProperties, after unescaping the path; three-part keys meant for
    /// FilterForIgnoring are also tried here as whole-path patterns.
    /// </summary>
    private bool AllowObjectPath(string strObjPath)
    {
        bool bRes = true;

        strObjPath = AD_Utils.UnescapeString(strObjPath);

        foreach (DictionaryEntry pair in this.arrAllowedProperties)
        {
            if (AD_Utils.IsInWildcards(strObjPath, pair.Key.ToString()))
            {
                bRes = false;
                break;
            }
        }
        return bRes;
    }

    /// <summary>
    /// Removes from one change the property details that three-part keys in arrAllowedProperties
    /// mark as ignored for the object's path.
    /// </summary>
    private void FilterForIgnoring(SQLChangeElem change)
    {
        string strObjPath = AD_Utils.UnescapeString(change.strObjectPath);
        foreach (DictionaryEntry pair in this.arrAllowedProperties)
        {
            // Any exception abandons the current pattern, and filtering continues with the next
            // one.
            try
            {
                // Key "P:Q:R" gives the object path pattern "P$Q" and the property pattern "R";
                // keys with any other number of parts are ignored here.
                string[] arr = pair.Key.ToString().Split(new char[] { ':' });
                if (arr.Length == 3)
                {
                    string strPropIgnore = arr[0] + "$" + arr[1];
                    if (AD_Utils.IsInWildcards(strObjPath, strPropIgnore))
                    {
                        // Removal happens in place: nIndx-- shrinks the bound and i-- revisits the
                        // index that now holds the next detail.
                        for (int nIndx = change.arrDetails.Count, i = 0; i < nIndx; i++)
                        {
                            SQLChangeDetails det = change.arrDetails[i] as SQLChangeDetails;
                            if (AD_Utils.IsInWildcards(det.strPropName, arr[2]))
                            {
                                change.arrDetails.RemoveAt(i);
                                nIndx--;
                                i--;
                            }
                        }
                    }
                }
            }

            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Returns the replacement from the first pattern that matches, or null if none does. Hashtable
    /// order is undefined, so when patterns overlap, which one wins cannot be predicted.
    /// </summary>
    private string PropertyRename(string strKey)
    {
        string strRes = null;
        foreach (DictionaryEntry pair in this.arrGroupRename)
        {
            if (AD_Utils.IsInWildcards(strKey, pair.Key.ToString()))
            {
                strRes = pair.Value.ToString();
                break;
            }
        }

        return strRes;
    }

    /// <summary>
    /// Replaces the numeric old and new values with the names of the flags that changed.
    /// </summary>
    private void UserAccountControlTransformation(SQLChangeDetails csd)
    {
        string oldPropVal = null;
        string newPropVal = null;
        // Built on the first call and kept for the lifetime of this comparer.
        if (arrDecodeUserAccountControl == null)
        {
            arrDecodeUserAccountControl = new Hashtable();
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_SCRIPT] = "SCRIPT";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_ACCOUNTDISABLE] = "ACCOUNTDISABLE";
            arrDecodeUserAccountControl[UserAccountControl.Reserved4] = "";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_HOMEDIR_REQUIRED] = "HOMEDIR_REQUIRED";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_LOCKOUT] = "LOCKOUT";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_PASSWD_NOTREQD] = "PASSWD_NOTREQD";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_PASSWD_CANT_CHANGE] = "PASSWD_CANT_CHANGE";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_ENCRYPTED_TEXT_PASSWORD_ALLOWED] = "ENCRYPTED_TEXT_PASSWORD_ALLOWED";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_TEMP_DUPLICATE_ACCOUNT] = "TEMP_DUPLICATE_ACCOUNT";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_NORMAL_ACCOUNT] = "NORMAL_ACCOUNT";
            arrDecodeUserAccountControl[UserAccountControl.Reserved400] = "";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_INTERDOMAIN_TRUST_ACCOUNT] = "INTERDOMAIN_TRUST_ACCOUNT";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_WORKSTATION_TRUST_ACCOUNT] = "WORKSTATION_TRUST_ACCOUNT";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_SERVER_TRUST_ACCOUNT] = "SERVER_TRUST_ACCOUNT";
            arrDecodeUserAccountControl[UserAccountControl.Reserved4000] = "";
            arrDecodeUserAccountControl[UserAccountControl.Reserved8000] = "";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_DONT_EXPIRE_PASSWD] = "DONT_EXPIRE_PASSWD";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_MNS_LOGON_ACCOUNT] = "MNS_LOGON_ACCOUNT";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_SMARTCARD_REQUIRED] = "SMARTCARD_REQUIRED";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_TRUSTED_FOR_DELEGATION] = "TRUSTED_FOR_DELEGATION";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_NOT_DELEGATED] = "NOT_DELEGATED";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_USE_DES_KEY_ONLY] = "USE_DES_KEY_ONLY";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_DONT_REQUIRE_PREAUTH] = "DONT_REQUIRE_PREAUTH";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_PASSWORD_EXPIRED] = "PASSWORD_EXPIRED";
            arrDecodeUserAccountControl[UserAccountControl.ADS_UF_TRUSTED_TO_AUTHENTICATE_FOR_DELEGATION] = "TRUSTED_TO_AUTHENTICATE_FOR_DELEGATION";
            arrDecodeUserAccountControl[UserAccountControl.Reserved2000000] = "";
            arrDecodeUserAccountControl[UserAccountControl.Reserved4000000] = "";
            arrDecodeUserAccountControl[UserAccountControl.Reserved8000000] = "";
            arrDecodeUserAccountControl[UserAccountControl.Reserved10000000] = "";
            arrDecodeUserAccountControl[UserAccountControl.Reserved20000000] = "";
            arrDecodeUserAccountControl[UserAccountControl.Reserved40000000] = "";
        }

        try
        {
            int nVal;
            // Empty values are replaced with a StringTable string before the numeric conversion
            // below.
            if (string.IsNullOrEmpty(csd.strOldVal))
            {
                csd.strOldVal = StringTable.LookupString(484526938);
            }
            if (string.IsNullOrEmpty(csd.strNewVal))
            {
                csd.strNewVal = StringTable.LookupString(484526938);
            }

            oldPropVal = string.Empty;
            newPropVal = string.Empty;

            // For each flag whose bit differs, a bit set in the old value lists the flag in the
            // old text, and a bit set in the new value lists it in the new text. Example: old 514
            // (0x202) and new 512 (0x200) give old "ACCOUNTDISABLE" and new "". Unchanged bits are
            // left out, and names follow Hashtable order, not bit order.
            foreach (DictionaryEntry pair in arrDecodeUserAccountControl)
            {
                nVal = Convert.ToInt32(pair.Key);
                if ((Convert.ToInt32(csd.strOldVal) & nVal) != (Convert.ToInt32(csd.strNewVal) & nVal))
                {
                    if ((Convert.ToInt32(csd.strOldVal) & nVal) != 0)
                        oldPropVal += (string.IsNullOrEmpty(oldPropVal) ? string.Empty : ", ") + arrDecodeUserAccountControl[pair.Key];
                    else
                        newPropVal += (string.IsNullOrEmpty(newPropVal) ? string.Empty : ", ") + arrDecodeUserAccountControl[pair.Key];
                }
            }

            csd.strOldVal = oldPropVal;
            csd.strNewVal = newPropVal;
            // bMulti is set only when decoding succeeds.
            csd.bMulti = true;
        }
        catch (Exception e)
        {
            // On failure, for example a non-numeric value, the error is only traced; csd keeps the
            // values it had then, including the substitutions above, and bMulti is not set.
            Trace.TraceInformation(Messages.DecodingError() + e.Message);
        }
    }

    /// <summary>
    /// Filters the given list in place; the pattern files are read again on every call.
    /// </summary>
    public void FilterChanges(List<SQLChangeElem> arrCha)
    {
        this.PrepareIgnoredData();


        // The loop runs backwards so RemoveAt does not shift entries that have not been visited
        // yet.
        for (int indx = arrCha.Count - 1; indx >= 0; indx--)
        {
            SQLChangeElem change = arrCha[indx] as SQLChangeElem;


            if (!this.AllowObjectType(change.strObjectType))
            {
                arrCha.RemoveAt(indx);
                continue;
            }
            else
            {
                if (!this.AllowObjectPath(change.strObjectPath))
                {
                    arrCha.RemoveAt(indx);
                    continue;
                }
                else
                {
                    this.FilterForIgnoring(change);


                    // The userAccountControl test is case-sensitive and runs before the rename, so
                    // it sees the original property name. Rename patterns are matched against
                    // "objectType$propName".
                    for (int indxDet = change.arrDetails.Count - 1; indxDet >= 0; indxDet--)
                    {
                        SQLChangeDetails csd = change.arrDetails[indxDet] as SQLChangeDetails;
                        if (string.Compare(csd.strPropName, "userAccountControl") == 0)
                        {
                            this.UserAccountControlTransformation(csd);
                        }

                        string str = PropertyRename(change.strObjectType + "$" + csd.strPropName);
                        csd.strPropName = (str == null) ? csd.strPropName : str;
                    }

                    // Only generic changes left with no details are dropped; adds and deletes stay
                    // even with no details.
                    if ((change.ctChangeType == ChangeType.ctGeneric) && (change.arrDetails.Count == 0))
                    {
                        arrCha.RemoveAt(indx);
                    }
                }
            }
        }
    }
}
