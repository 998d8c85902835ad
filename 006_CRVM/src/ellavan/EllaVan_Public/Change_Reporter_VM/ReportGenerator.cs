/*
 * Builds HTML reports for configuration snapshots and change sets, assembling markup from
 * ResourceStrings, Resources2 and LocalizedMessages. WriteReportFile writes a configuration
 * overview to a new temporary file: a header, a summary table built by GenerateConfigurationInfo,
 * then one table per object rendered by GenerateScriptedXML from a map-rule file under the
 * application base directory. BuildChangeReport loads the new snapshot into a CRVMChanges through
 * CRVMChangeBuilder and compares it with a previous snapshot when both files exist. It then sorts
 * the changes and returns the whole change report as one string. Both paths end with a footer
 * built from ComputeMachineId, and much of the content depends on Program.IsFullVersion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

using CRVM;
using EllaVanLib;
using EllaVanLib.DataBase;
using EllaVanLib.DataBase.CRVM;

/// <summary>
/// Class for reporting
/// </summary>
internal sealed class ReportGenerator
{
    /// <summary>
    /// Returns resource fragments wrapped around the lower-cased machine name and the lower-cased
    /// fully qualified domain name. Both report paths use it in their footer.
    /// </summary>
    internal static string ComputeMachineId()
    {
        // Filled by GetDomainParameters through ref. If that call throws, this falls back to the
        // user's domain name in the catch block.
        string strFQDomainName = string.Empty;
        string strDomainLogin = string.Empty;

        try
        {
            EllaVanLib.AD_Utils.GetDomainParameters(Environment.UserDomainName,
                                        ref strFQDomainName,
                                        ref strDomainLogin);
        }
        catch (Exception ex)
        {
            // If the directory lookup fails, the short user domain name is used in its place, so
            // the id still has a domain part. The exception message is only traced.
            strFQDomainName = Environment.UserDomainName;
            System.Diagnostics.Trace.TraceInformation(ResourceStrings.GetString(-1044468392) + ex.Message);
        }

        // Lower-casing makes the id independent of the casing returned by the lookup or the
        // environment.
        strFQDomainName = strFQDomainName.ToLower();

        return (ResourceStrings.GetString(-1044468474) + Environment.MachineName.ToLower() + ResourceStrings.GetString(-1044464908) + strFQDomainName + ResourceStrings.GetString(-1044471049));
    }

    /// <summary>
    /// generates summary row for one configuration category
    /// </summary>
    private string GenerateConfigurationInfo(CRVMChanges change, string sDisplayName, string sProp, int nElementCounter)
    {
        string xml = String.Empty;

        // Rows alternate between two CSS class strings by the parity of the counter.
        // WriteReportFile passes 0, 1 and 2, so the three summary rows get the first, second and
        // first class.
        string rowClass = (nElementCounter % 2 == 0) ? ResourceStrings.GetString(-1044471062) : ResourceStrings.GetString(-1044471072);

        // First cell of the row: the category's display name in a fixed 200-wide column, the same
        // width as the header cell written in WriteReportFile.
        xml += ResourceStrings.GetString(-1044471084) + rowClass + ResourceStrings.GetString(-1044471095) + 200.ToString() +
               ResourceStrings.GetString(-1044471132) + sDisplayName + ResourceStrings.GetString(-1044471124);

        xml += ResourceStrings.GetString(-1044471144) + rowClass + ResourceStrings.GetString(-1044471159);

        // Outside the full version, only the category keyed by the same resource that
        // WriteReportFile passes for its third row shows a real count. Every other category gets
        // placeholder text.
        if (!Program.IsFullVersion && sProp != ResourceStrings.GetString(-1044465809))
        {
            xml += ResourceStrings.GetString(-1044471195);
        }
        else if (change.conf_info.Contains(sProp))
        {
            xml += ((Dictionary<string, CRVMObject>)change.conf_info[sProp]).Count.ToString();
        }
        else
        {
            xml += ResourceStrings.GetString(-1044471171);
        }

        // Closes the value cell and the row opened above.
        xml += ResourceStrings.GetString(-1044470793);

        return xml;
    }

    /// <summary>
    /// Thin wrapper over WriteReportFile that discards the text output and returns only the path of
    /// the temporary file. Nothing here deletes that file.
    /// </summary>
    public string CreateReportText(string strReportPath, string strDomainName, CRVMChanges newCRVMChanges)
    {
        string strChangeReport = string.Empty;
        string filePath = WriteReportFile(strReportPath, strDomainName, newCRVMChanges, out strChangeReport);
        return filePath;
    }

    /// <summary>
    /// writes the configuration overview into a temporary file
    /// </summary>
    /// <returns>File path with saved information.</returns>
    public string WriteReportFile(string strReportPath, string strDomainName, CRVMChanges newCRVMChanges, out string strChangeReport)
    {
        // The same 600 width is hard-coded in GenerateScriptedXML. Change both together to keep
        // nested tables aligned.
        int nTableWidth = 600;
        // Opening tag of a table with the given width. It is reused for the summary table and for
        // each per-object wrapper table below.
        string strTableOpen = string.Concat(ResourceStrings.GetString(-1044470808), nTableWidth, ResourceStrings.GetString(-1044470878));
        strChangeReport = string.Empty;

        // A random file name gets the extension from the resource and is placed in the temp
        // folder, so concurrent reports do not collide.
        string filePath = Path.ChangeExtension(Path.GetRandomFileName(), ResourceStrings.GetString(-1044470869));
        filePath = Path.Combine(Path.GetTempPath(), filePath);

        // Creating and disposing the stream leaves an empty file and releases its handle before
        // the StreamWriter reopens it. The writer opens with append set to false, so the file is
        // written from the start.
        FileStream fileStream = File.Create(filePath);
        fileStream.Dispose();

        // Encoding.UTF8 makes the writer emit a byte-order mark at the start of the file.
        using (StreamWriter buffer = new StreamWriter(filePath, false, Encoding.UTF8))
        {
            // The days-left message is formatted here but written only for an evaluation copy of
            // the full version.
            string strDaysWillExpireGPR = LocalizedMessages.GetMessage40();

            strDaysWillExpireGPR = String.Format(strDaysWillExpireGPR, Program.LicenseHelper.GetDaysLeft());

            // fi_Report is non-null only when a report path was given and the file exists. Only
            // its length is used, to choose the header wording.
            System.IO.FileInfo fi_Report = null;
            if (strReportPath.Length > 0 && File.Exists(strReportPath))
            {
                fi_Report = new System.IO.FileInfo(strReportPath);
            }

            // The first header template is formatted with an empty argument. It goes only to the
            // file, not to strChangeReport.
            buffer.Write(string.Format(Resources2.GetResourceText64(), string.Empty));
            buffer.Write(Resources2.GetResourceText67());
            // strChangeReport collects a parallel text with the same header, license and domain
            // lines as the file. It never receives the configuration tables, and its ending
            // differs from the file's footer.
            strChangeReport += Resources2.GetResourceText67();
            // GenerateUpdateInfo is called twice, once for each output, instead of reusing one
            // result.
            strChangeReport += EllaVanLib.Updater.GenerateUpdateInfo(EllaVanLib.About.title, Program.ProductCode, EllaVanLib.About.version, Program.ProductId);
            buffer.Write(EllaVanLib.Updater.GenerateUpdateInfo(EllaVanLib.About.title, Program.ProductCode, EllaVanLib.About.version, Program.ProductId));
            if (Program.IsFullVersion && Program.LicenseHelper.IsEval())
            {
                buffer.Write(strDaysWillExpireGPR);
                strChangeReport += strDaysWillExpireGPR;
            }
            buffer.Write(Program.LicenseHelper.GenSupportExpireInfo(EllaVanLib.About.title));
            strChangeReport += Program.LicenseHelper.GenSupportExpireInfo(EllaVanLib.About.title);

            // A non-empty domain name writes only a header line. The configuration tables in the
            // else branch are then skipped entirely.
            if (strDomainName.Length > 0)
            {
                buffer.Write(string.Format(Resources2.GetResourceText48(), strDomainName));
                strChangeReport += string.Format(Resources2.GetResourceText48(), strDomainName);
            }
            else
            {
                // A non-empty existing report selects one header text. Otherwise the header names
                // the current task's domain.
                if (fi_Report != null && fi_Report.Length > 0)
                {
                    buffer.Write(Resources2.GetResourceText57());
                    strChangeReport += Resources2.GetResourceText57();
                }
                else
                {
                    buffer.Write(string.Format(Resources2.GetResourceText53(), Program.CurrentTaskInfo.strDomainName));
                    strChangeReport += string.Format(Resources2.GetResourceText53(), Program.CurrentTaskInfo.strDomainName);
                }

                // Tables are written only when configuration info was collected. With a null or
                // empty conf_info, the file goes straight to the footer.
                if (newCRVMChanges != null && newCRVMChanges.conf_info != null && newCRVMChanges.conf_info.Count > 0)
                {
                    buffer.Write(ResourceStrings.GetString(-1044470891) + Resources2.GetResourceText45());
                    buffer.Write(LocalizedMessages.GetMessage33());
                    buffer.Write(strTableOpen + ResourceStrings.GetString(-1044470883));
                    // Width of the label column, matching the 200 used for data rows in
                    // GenerateConfigurationInfo.
                    int prL = 200;
                    buffer.Write(ResourceStrings.GetString(-1044470904) + prL.ToString() + ResourceStrings.GetString(-1044470931));
                    buffer.Write(ResourceStrings.GetString(-1044470964));
                    buffer.Write(ResourceStrings.GetString(-1044471012));

                    // The counter drives row striping: the three calls below receive 0, 1 and 2 in
                    // that order.
                    int nElementCounter = 0;
                    buffer.Write(GenerateConfigurationInfo(newCRVMChanges, ResourceStrings.GetString(-1044465530), ResourceStrings.GetString(-1044471031), nElementCounter));
                    nElementCounter++;
                    buffer.Write(GenerateConfigurationInfo(newCRVMChanges, ResourceStrings.GetString(-1044464060), ResourceStrings.GetString(-1044465866), nElementCounter));
                    nElementCounter++;
                    buffer.Write(GenerateConfigurationInfo(newCRVMChanges, ResourceStrings.GetString(-1044471578), ResourceStrings.GetString(-1044465809), nElementCounter));
                    // Closes the summary table before the per-category detail sections start.
                    buffer.Write(ResourceStrings.GetString(-1044471587));

                    // Each lookup may yield null for a missing category. The null checks before
                    // each section guard against that.
                    Dictionary<string, CRVMObject> categoryObjects1 = (Dictionary<string, CRVMObject>)newCRVMChanges.conf_info[ResourceStrings.GetString(-1044471031)];
                    Dictionary<string, CRVMObject> categoryObjects3 = (Dictionary<string, CRVMObject>)newCRVMChanges.conf_info[ResourceStrings.GetString(-1044465809)];
                    Dictionary<string, CRVMObject> categoryObjects2 = (Dictionary<string, CRVMObject>)newCRVMChanges.conf_info[ResourceStrings.GetString(-1044465866)];

                    buffer.Write(LocalizedMessages.GetMessage07());
                    // Outside the full version, a placeholder replaces this section's details,
                    // since the block below requires the full version.
                    if (!Program.IsFullVersion)
                    {
                        buffer.Write(ResourceStrings.GetString(-1044471604));
                    }

                    // The first two categories are detailed only in the full version. The third,
                    // at the block further down, is rendered in every version.
                    if (categoryObjects1 != null && Program.IsFullVersion)
                    {
                        string rurl0 = AppDomain.CurrentDomain.BaseDirectory;
                        // The leading backslash is trimmed because Path.Combine returns the second
                        // argument alone when it is rooted. That would drop the base directory.
                        rurl0 = Path.Combine(rurl0, ResourceStrings.GetString(-1044471737).TrimStart('\\'));

                        StringBuilder sb_0 = new StringBuilder();

                        // If the map file is missing, the message is traced and the rules stay
                        // empty. GenerateScriptedXML then emits only an empty table per object.
                        if (System.IO.File.Exists(rurl0))
                        {
                            // Lines are rejoined with AppendLine. GenerateScriptedXML splits them
                            // again through SplitLines.
                            string[] arrStrings = System.IO.File.ReadAllLines(rurl0);
                            foreach (string st_0 in arrStrings)
                            {
                                sb_0.AppendLine(st_0);
                            }
                        }
                        else
                        {
                            Trace.TraceInformation(ResourceStrings.GetString(-1044471771));
                        }

                        string xmlText_0 = sb_0.ToString();

                        CRVMObject obj_0 = null;
                        int nCRVMObjECounter = 0;
                        // Each object becomes a separator, an outer table, the generated rows and
                        // the outer table's close. The generated rows bring their own nested
                        // 600-wide table.
                        foreach (CRVMObject obj in categoryObjects1.Values)
                        {
                            buffer.Write(ResourceStrings.GetString(-1044471310));
                            buffer.Write(strTableOpen);
                            obj_0 = obj;
                            buffer.Write(GenerateScriptedXML(xmlText_0, obj_0.m_arrProps));
                            buffer.Write(ResourceStrings.GetString(-1044471587));

                            // The counter is local to this category loop and passed by reference
                            // along with 50.
                            sessioninterfaces.Shared_Methods.Perform_GC(ref nCRVMObjECounter, 50);
                        }
                    }

                    // An explicit collection runs between sections, after each category's objects
                    // have been rendered.
                    GC.Collect();
                    buffer.Write(LocalizedMessages.GetMessage23());
                    if (!Program.IsFullVersion)
                    {
                        buffer.Write(ResourceStrings.GetString(-1044471604));
                    }

                    // Same pattern as the first category, with its own map-rule file and
                    // missing-file trace message.
                    if (categoryObjects2 != null && Program.IsFullVersion)
                    {
                        string rurl0 = AppDomain.CurrentDomain.BaseDirectory;
                        rurl0 = Path.Combine(rurl0, ResourceStrings.GetString(-1044471299).TrimStart('\\'));

                        StringBuilder sb_0 = new StringBuilder();

                        if (System.IO.File.Exists(rurl0))
                        {
                            string[] arrStrings = System.IO.File.ReadAllLines(rurl0);
                            foreach (string st_0 in arrStrings)
                            {
                                sb_0.AppendLine(st_0);
                            }
                        }
                        else
                        {
                            Trace.TraceInformation(ResourceStrings.GetString(-1044471336));
                        }

                        string xmlText_0 = sb_0.ToString();

                        int nCRVMObjECounter = 0;
                        CRVMObject obj_0 = null;
                        foreach (CRVMObject obj in categoryObjects2.Values)
                        {
                            obj_0 = obj;
                            buffer.Write(ResourceStrings.GetString(-1044471310));
                            buffer.Write(strTableOpen);
                            buffer.Write(GenerateScriptedXML(xmlText_0, obj_0.m_arrProps));
                            buffer.Write(ResourceStrings.GetString(-1044471587));

                            sessioninterfaces.Shared_Methods.Perform_GC(ref nCRVMObjECounter, 50);
                        }
                    }

                    GC.Collect();
                    buffer.Write(LocalizedMessages.GetMessage41());

                    // No version check here, which matches GenerateConfigurationInfo: this
                    // category's count and details appear in every version.
                    if (categoryObjects3 != null)
                    {
                        string rurl0 = AppDomain.CurrentDomain.BaseDirectory;
                        rurl0 = Path.Combine(rurl0, ResourceStrings.GetString(-1044471390).TrimStart('\\'));

                        StringBuilder sb_0 = new StringBuilder();

                        if (System.IO.File.Exists(rurl0))
                        {
                            string[] arrStrings = System.IO.File.ReadAllLines(rurl0);
                            foreach (string st_0 in arrStrings)
                            {
                                sb_0.AppendLine(st_0);
                            }
                        }
                        else
                        {
                            Trace.TraceInformation(ResourceStrings.GetString(-1044471397));
                        }

                        string xmlText_0 = sb_0.ToString();

                        CRVMObject obj_0 = null;
                        int nCRVMObjECounter = 0;
                        foreach (CRVMObject obj in categoryObjects3.Values)
                        {
                            buffer.Write(ResourceStrings.GetString(-1044471310));
                            buffer.Write(strTableOpen);
                            obj_0 = obj;
                            buffer.Write(GenerateScriptedXML(xmlText_0, obj_0.m_arrProps));
                            buffer.Write(ResourceStrings.GetString(-1044471587));

                            sessioninterfaces.Shared_Methods.Perform_GC(ref nCRVMObjECounter, 50);
                        }
                    }
                }
            }

            GC.Collect();
            // File footer: a formatted line with the machine id, followed by two closing
            // fragments.
            buffer.Write(string.Format(Resources2.GetResourceText46(), ComputeMachineId()));
            buffer.Write(Resources2.GetResourceText66());
            buffer.Write(Resources2.GetResourceText63());
            // The text output ends differently from the file. It gets a different closing fragment
            // and a separator before the machine-id line, and omits the file's last fragment.
            strChangeReport += Resources2.GetResourceText65();
            strChangeReport += ResourceStrings.GetString(-1044471310);
            strChangeReport += string.Format(Resources2.GetResourceText46(), ComputeMachineId());
            strChangeReport += Resources2.GetResourceText66();

            Trace.TraceInformation(ResourceStrings.GetString(-1044471453));

            // Returning inside the using block disposes the writer, which flushes the file before
            // the caller receives the path.
            return filePath;
        }
    }

    /// <summary>
    /// Renders one object's properties as table rows, driven by map rules with one rule per line.
    /// Each rule has semicolon-separated fields: a row label, a property key or directive, an
    /// optional format or regex field, and an optional substring to strip. Two label values act as
    /// loop start and loop end markers. A loop repeats its body once for each distinct key captured
    /// from the property names.
    /// </summary>
    private string GenerateScriptedXML(string mapRules, Hashtable props)
    {
        StringBuilder sb = new StringBuilder();

        List<string> lines = ReportGenerator.SplitLines(mapRules);

        int nTableWidth = 600;
        // Opens the inner table. The last line of the method closes it.
        sb.AppendLine(ResourceStrings.GetString(-1044470808) + nTableWidth.ToString() + ResourceStrings.GetString(-1044470878));

        // sKey is the key captured for the current loop pass. keys holds every key already used,
        // so each one is rendered once per loop.
        string sKey = string.Empty;
        List<string> keys = new List<string>();

        // Index of the loop-start line for the active pass. The loop-end handler jumps back to it.
        int counter_lines = -1;
        // True once the loop has no unused keys left. Body lines are then skipped until the end
        // marker.
        bool preCheck = false;

        // Counts rendered rows only, so skipped or ignored rule lines do not affect striping or
        // the first-row layout.
        int row_counter = 0;

        // The index is modified inside the body at the loop end, which is how loops repeat.
        for (int c_count = 0; c_count < lines.Count; c_count++)
        {

            #region line pasring


            string line = lines[c_count];

            // Fields are split on every semicolon, so no field, including a regex, can contain
            // one.
            string[] arrLine = line.Split(new char[] { ';' });

            // Blank lines and one-field lines are ignored.
            if (arrLine.Length < 2)
                continue;

            string strTagType = arrLine[0];
            string strParam1 = arrLine[1];

            string strSplit = string.Empty;
            string strMatch = string.Empty;

            if (arrLine.Length >= 3)
            {
                strSplit = arrLine[2];
            }
            if (arrLine.Length >= 4)
            {
                strMatch = arrLine[3];
            }

            // Loop start: the second field is a regex tested against every property name. The
            // first match whose named group yields an unseen key starts a new pass.
            if (strTagType == ResourceStrings.GetString(-1044471476))
            {
                // IgnorePatternWhitespace makes spaces in the rule ignored and lets # start a
                // comment. A new compiled regex is built each time this line is revisited.
                Regex rx = new Regex(strParam1, RegexOptions.Compiled |
                                       RegexOptions.IgnoreCase | RegexOptions.Multiline |
                                        RegexOptions.IgnorePatternWhitespace);
                sKey = string.Empty;
                // Hashtable enumeration order is unspecified, so the order of loop passes follows
                // the table's internal ordering, not the property order.
                foreach (string hashKey in props.Keys)
                {
                    string input = hashKey;

                    Match match = rx.Match(input);

                    if (!match.Success)
                        continue;

                    // If the named group did not take part in the match, Value is empty. The empty
                    // key is recorded and the loop is treated as exhausted.
                    string key = match.Groups[ResourceStrings.GetString(-1044471491)].Value;

                    if (keys.Contains(key))
                        continue;

                    sKey = key;

                    keys.Add(sKey);

                    // Only set when a key is found. Loops cannot nest, since there is a single
                    // sKey and a single return index.
                    counter_lines = c_count;

                    break;
                }

                if (sKey.Length > 0)
                    preCheck = false;
                else
                    preCheck = true;
                continue;
            }

            // While the loop is exhausted, every line except the end marker is skipped.
            if (preCheck && strTagType != ResourceStrings.GetString(-1044471511))
                continue;

            // Loop end example: keys k1 and k2 match. The body is rendered for k1, then the index
            // is set to the start line minus one so the for-increment lands on the start line,
            // which picks k2. The third visit finds nothing, so the body is skipped and keys is
            // cleared here.
            if (strTagType == ResourceStrings.GetString(-1044471511))
            {
                preCheck = false;

                if (sKey.Length > 0)
                    c_count = counter_lines - 1;
                else
                    keys.Clear();

                continue;
            }

            // Inside a loop pass, the placeholder is replaced by the key. It is HTML-encoded in
            // the label because the label goes straight into markup, and left raw in the property
            // key.
            if (sKey.Length > 0)
            {
                strParam1 = strParam1.Replace(ResourceStrings.GetString(-1044471526), sKey);
                strTagType = strTagType.Replace(ResourceStrings.GetString(-1044471526), WebUtility.HtmlEncode(sKey));
            }

            // Default text used when no rule below produces a value.
            string strValue = Resources2.GetResourceText78();

            // Join directive: the third field becomes a case-insensitive regex, with the
            // placeholder replaced by the key. The non-empty values of all matching properties are
            // HTML-escaped and joined with a separator, in Hashtable order.
            if (strParam1 == ResourceStrings.GetString(-1044471548))
            {
                strSplit = strSplit.Replace(ResourceStrings.GetString(-1044471526), sKey);
                string strJoined = string.Empty;
                Regex rx = new Regex(strSplit, RegexOptions.IgnoreCase);

                foreach (string hashKey in props.Keys)
                {
                    Match match = rx.Match(hashKey);

                    if (!match.Success)
                        continue;

                    // The cast assumes every property whose name matches is a CRVMProp.
                    string strPropValue = ((CRVMProp)props[hashKey]).m_value;
                    if (!string.IsNullOrEmpty(strMatch))
                    {
                        // Only the first occurrence of the strip text is removed.
                        // string.IndexOf(string) compares using the current culture.
                        int nPos = strPropValue.IndexOf(strMatch);
                        if (nPos >= 0)
                            strPropValue = strPropValue.Remove(nPos, strMatch.Length);
                    }

                    if (!string.IsNullOrEmpty(strPropValue))
                    {
                        if (strJoined.Length > 0)
                            strJoined += ResourceStrings.GetString(-1044470018);
                        strJoined += HtmlText(strPropValue);
                    }
                }

                // Assigned even when empty. In that case the empty-value fallback further down
                // applies.
                strValue = strJoined;
            }

            // Direct lookup uses the upper-cased second field, so property names in the table are
            // expected in upper case.
            if (props[strParam1.ToUpper()] != null && props[strParam1.ToUpper()] is CRVMProp)
            {
                string strPropValue = ((CRVMProp)props[strParam1.ToUpper()]).m_value;
                if (!string.IsNullOrEmpty(strMatch))
                {
                    int nPos = strPropValue.IndexOf(strMatch);
                    if (nPos >= 0)
                        strPropValue = strPropValue.Remove(nPos, strMatch.Length);
                }

                strValue = HtmlText(strPropValue);
                // After HTML-escaping, one resource fragment is replaced by another in the
                // displayed value.
                strValue = strValue.Replace(ResourceStrings.GetString(-1044470041), ResourceStrings.GetString(-1044470061));

                // The third field can name a size format. This one starts at the base unit and
                // divides by 1024 up to four times, changing the suffix at each step. For example,
                // 5368709120 divides three times to 5 and takes the third-step suffix. Exactly
                // 1024 stays undivided because the test is strict. A negative number becomes
                // empty.
                if (strSplit.Equals(ResourceStrings.GetString(-1044470053)))
                {
                    long lgVal = 0;
                    if (long.TryParse(strValue, out lgVal))
                    {
                        double dbVal = lgVal;
                        if (lgVal >= 0)
                        {
                            string strPostText = ResourceStrings.GetString(-1044470075);
                            if (dbVal > (1024))
                            {
                                dbVal = dbVal / 1024;
                                strPostText = ResourceStrings.GetString(-1044470096);
                            }
                            if (dbVal > (1024))
                            {
                                dbVal = dbVal / 1024;
                                strPostText = ResourceStrings.GetString(-1044470087);
                            }
                            if (dbVal > (1024))
                            {
                                dbVal = dbVal / 1024;
                                strPostText = ResourceStrings.GetString(-1044470110);
                            }
                            if (dbVal > (1024))
                            {
                                dbVal = dbVal / 1024;
                                strPostText = ResourceStrings.GetString(-1044470101);
                            }

                            // Rounded to two decimals. ToString uses the current culture's decimal
                            // separator.
                            dbVal = Math.Round(dbVal, 2);

                            strValue = dbVal.ToString() + ResourceStrings.GetString(-1044470891) + strPostText;
                        }
                        else
                        {
                            strValue = string.Empty;
                        }
                    }
                }

                // Same scaling, but starting one unit step higher with at most three divisions.
                // There is no sign check, so a negative number is shown with the starting suffix
                // instead of being blanked.
                if (strSplit.Equals(ResourceStrings.GetString(-1044470124)))
                {
                    long lgVal = 0;
                    if (long.TryParse(strValue, out lgVal))
                    {
                        double dbVal = lgVal;
                        string strPostText = ResourceStrings.GetString(-1044470096);

                        if (dbVal > (1024))
                        {
                            dbVal = dbVal / 1024;
                            strPostText = ResourceStrings.GetString(-1044470087);
                        }
                        if (dbVal > (1024))
                        {
                            dbVal = dbVal / 1024;
                            strPostText = ResourceStrings.GetString(-1044470110);
                        }
                        if (dbVal > (1024))
                        {
                            dbVal = dbVal / 1024;
                            strPostText = ResourceStrings.GetString(-1044470101);
                        }

                        dbVal = Math.Round(dbVal, 2);
                        strValue = dbVal.ToString() + ResourceStrings.GetString(-1044470891) + strPostText;
                    }
                }

                // Starts two unit steps higher with at most two divisions. A negative number
                // becomes empty.
                if (strSplit.Equals(ResourceStrings.GetString(-1044470143)))
                {
                    long lgVal = 0;
                    if (long.TryParse(strValue, out lgVal))
                    {
                        double dbVal = lgVal;

                        string strPostText = ResourceStrings.GetString(-1044470087);
                        if (lgVal >= 0)
                        {
                            if (dbVal > (1024))
                            {
                                dbVal = dbVal / 1024;
                                strPostText = ResourceStrings.GetString(-1044470110);
                            }
                            if (dbVal > (1024))
                            {
                                dbVal = dbVal / 1024;
                                strPostText = ResourceStrings.GetString(-1044470101);
                            }
                            dbVal = Math.Round(dbVal, 2);
                            strValue = dbVal.ToString() + ResourceStrings.GetString(-1044470891) + strPostText;
                        }
                        else
                        {
                            strValue = string.Empty;
                        }
                    }
                }

                // Decimal scaling: a value over 1000 is divided by 1000 once and takes the other
                // suffix, so 2500 becomes 2.5. Otherwise the suffix is the selector text itself.
                if (strSplit.Equals(ResourceStrings.GetString(-1044470131)))
                {
                    long lgVal = 0;
                    if (long.TryParse(strValue, out lgVal))
                    {
                        double dbVal = lgVal;
                        string strPostText = ResourceStrings.GetString(-1044470131);

                        if (lgVal >= 0)
                        {
                            if (dbVal > (1000))
                            {
                                dbVal = dbVal / 1000;
                                strPostText = ResourceStrings.GetString(-1044470153);
                            }

                            dbVal = Math.Round(dbVal, 2);

                            strValue = dbVal.ToString() + ResourceStrings.GetString(-1044470891) + strPostText;
                        }
                        else
                        {
                            strValue = string.Empty;
                        }
                    }
                }
            }

            // Any empty result, such as a blanked negative or an empty join, shows the placeholder
            // text.
            if (string.IsNullOrEmpty(strValue))
            {
                strValue = ResourceStrings.GetString(-1044470175);
            }

            string sLoopTD = string.Empty;
            // The first rendered row uses a plain cell layout without a row class. Later rows
            // alternate the two classes by parity, like the summary rows in
            // GenerateConfigurationInfo.
            if (row_counter == 0)
            {
                sLoopTD += ResourceStrings.GetString(-1044470883);
                sLoopTD += ResourceStrings.GetString(-1044470190) + strTagType + ResourceStrings.GetString(-1044470220);
                // The value is inserted through a format template rather than being concatenated
                // directly.
                sLoopTD += ResourceStrings.GetString(-1044470190) + string.Format(ResourceStrings.GetString(-1044470236), strValue) + ResourceStrings.GetString(-1044470220);
                sLoopTD += ResourceStrings.GetString(-1044471012);
            }
            else
            {
                string rowClass = (row_counter % 2 == 0) ? ResourceStrings.GetString(-1044471062) : ResourceStrings.GetString(-1044471072);

                sLoopTD += ResourceStrings.GetString(-1044471084) + rowClass + ResourceStrings.GetString(-1044470226) + 200.ToString() +
                           ResourceStrings.GetString(-1044471132) + strTagType + ResourceStrings.GetString(-1044471124);
                sLoopTD += ResourceStrings.GetString(-1044471144) + rowClass + ResourceStrings.GetString(-1044471159);
                sLoopTD += string.Format(ResourceStrings.GetString(-1044470236), strValue);
                sLoopTD += ResourceStrings.GetString(-1044470793);
            }

            sb.AppendLine(sLoopTD);

            row_counter++;

            #endregion

        }
        // Closes the inner table opened at the start. The outer wrapper table is closed by the
        // caller.
        sb.AppendLine(ResourceStrings.GetString(-1044471587));

        return sb.ToString();
    }

    /// <summary>
    /// Null or empty input is returned unchanged. Otherwise the value is unescaped first and then
    /// HTML-encoded, so what is encoded is the unescaped text.
    /// </summary>
    private static string HtmlText(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;
        return WebUtility.HtmlEncode(AD_Utils.UnescapeString(value));
    }

    /// <summary>
    /// StringReader.ReadLine splits on CR, LF or CRLF and yields no extra entry for a trailing
    /// newline. An empty string gives an empty list, and null makes the StringReader constructor
    /// throw.
    /// </summary>
    public static List<string> SplitLines(string text)
    {
        List<string> lines = new List<string>();
        string content = text;

        StringReader strReader = new StringReader(content);

        while (true)
        {
            string line = strReader.ReadLine();
            if (line == null)
                break;
            lines.Add(line);
        }
        return lines;
    }

    /// <summary>
    /// builds the change report text.
    /// If the previous snapshot is specified - then two snapshots will be compared
    /// </summary>
    /// <param name="strPrevSnapshotFilePath">Previous snapshot to compare with.</param>
    /// <param name="strNewSnapshotFilePath">Current snapshot.</param>
    /// <param name="strExistingReportPath">Path of an already existing report.</param>
    /// <param name="strDomainName">Name shown in the report header.</param>
    /// <returns>Report text.</returns>
    public string BuildChangeReport(string strPrevSnapshotFilePath, string strNewSnapshotFilePath, string strExistingReportPath, string strDomainName,
                                            ref string strReportPath, ref CRVMChanges newCRVMChanges)
    {
        // Cleared first, then set to the existing report path only if that file exists and is
        // non-empty.
        strReportPath = string.Empty;
        ArrayList changeElements = null;


        CRVMChangeBuilder builder = new CRVMChangeBuilder();

        // A caller may pass null, in which case a fresh object receives the configuration. It
        // reaches the caller through the ref parameter.
        if (newCRVMChanges == null)
        {
            newCRVMChanges = new CRVMChanges();
        }

        // Loads the new snapshot's configuration into newCRVMChanges. This happens even when no
        // comparison follows.
        builder.BuildConfigurationInfo(strNewSnapshotFilePath, newCRVMChanges);

        GC.Collect();

        // A comparison runs only when a previous path is given and both snapshot files exist.
        // Otherwise changeElements stays null and no change table is built.
        if (strPrevSnapshotFilePath != null && strPrevSnapshotFilePath.Length != 0 && File.Exists(strPrevSnapshotFilePath) && File.Exists(strNewSnapshotFilePath))
        {
            // Compare returns the object that replaces the caller's reference, so the caller sees
            // the compared result.
            newCRVMChanges = builder.Compare(strPrevSnapshotFilePath, strNewSnapshotFilePath, newCRVMChanges);

            if (!Program.IsFullVersion)
            {
                // Outside the full version, the trial filter is applied to the compared changes
                // before they are listed.
                TrialChangeFilter.Apply(newCRVMChanges, strPrevSnapshotFilePath, strNewSnapshotFilePath);
            }

            changeElements = newCRVMChanges.changes;
            ChangeElemComparer itc = new ChangeElemComparer();
            // Sorts the changes list of newCRVMChanges in place, because changeElements refers to
            // the same list.
            changeElements.Sort(itc);

            ChangeDetailsComparer icrvmChH = new ChangeDetailsComparer();

            foreach (CRVMChangeElem elem in changeElements)
            {
                // Each element's detail list is sorted too, which fixes the order of the lines in
                // its Details cell.
                elem.arrDetails.Sort(icrvmChH);
            }
        }

        GC.Collect();


        string strDaysWillExpireGPR = LocalizedMessages.GetMessage05();

        strDaysWillExpireGPR = String.Format(strDaysWillExpireGPR, Program.LicenseHelper.GetDaysLeft());

        System.IO.FileInfo fi_Report = null;
        // strExistingReportPath must be non-null, since its Length is read before the existence
        // check.
        if (strExistingReportPath.Length > 0 && File.Exists(strExistingReportPath))
        {
            fi_Report = new System.IO.FileInfo(strExistingReportPath);
        }

        if (fi_Report != null && fi_Report.Length > 0)
        {
            strReportPath = strExistingReportPath;
        }

        // The header mirrors the one built in WriteReportFile: the same fragments in the same
        // order, with the evaluation message for a full-version evaluation copy.
        string strChangeReport = string.Empty;
        strChangeReport += Resources2.GetResourceText67();
        strChangeReport += EllaVanLib.Updater.GenerateUpdateInfo(EllaVanLib.About.title, Program.ProductCode, EllaVanLib.About.version, Program.ProductId);
        if (Program.IsFullVersion && Program.LicenseHelper.IsEval())
        {
            strChangeReport += strDaysWillExpireGPR;
        }
        strChangeReport += Program.LicenseHelper.GenSupportExpireInfo(EllaVanLib.About.title);

        strChangeReport += ResourceStrings.GetString(-1044466705);

        string strReportTitle = LocalizedMessages.GetMessage01();

        // Three cases: a domain name gives only a header line; no previous snapshot gives
        // first-snapshot wording; otherwise the comparison results are shown.
        if (strDomainName.Length > 0)
        {
            strChangeReport += String.Format(Resources2.GetResourceText47(), strDomainName);
        }
        else if (strPrevSnapshotFilePath == null || strPrevSnapshotFilePath.Length == 0)
        {
            if (fi_Report != null && fi_Report.Length > 0)
            {
                strChangeReport += ResourceStrings.GetString(-1044469777);
                strChangeReport += Resources2.GetResourceText50();
                if (Program.IsFullVersion)
                {
                    strChangeReport += Resources2.GetResourceText80();
                }
                strChangeReport += ResourceStrings.GetString(-1044469815);
            }
            else
            {
                strChangeReport += Resources2.GetResourceText49();
            }

            // Outside the full version, a notice containing the report title message is appended.
            if (!Program.IsFullVersion)
            {
                strChangeReport += ResourceStrings.GetString(-1044471310) + Resources2.GetResourceText07() + strReportTitle + ResourceStrings.GetString(-1044469825);
            }
        }
        else
        {
            if (fi_Report != null && fi_Report.Length > 0)
            {
                strChangeReport += ResourceStrings.GetString(-1044469777);
                strChangeReport += Resources2.GetResourceText56() + ResourceStrings.GetString(-1044470891);
                if (Program.IsFullVersion)
                {
                    strChangeReport += Resources2.GetResourceText80();
                }
                strChangeReport += ResourceStrings.GetString(-1044469845);
            }
            else
            {
                strChangeReport += String.Format(Resources2.GetResourceText52(), Program.CurrentTaskInfo.strDomainName);
            }

            // The change table is built only when the comparison produced at least one element.
            // Otherwise the no-change text is used.
            if (changeElements != null && changeElements.Count > 0)
            {
                string strAdded = newCRVMChanges.added.ToString();
                string strRemoved = newCRVMChanges.removed.ToString();
                string strModified = newCRVMChanges.modified.ToString();

                // The reports folder is the event source id combined with the encoded domain name.
                // It is passed to GetReportsInfo2 along with the version flag.
                string strReportsFolder = Path.Combine(Program.EventSourceId, sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(Program.CurrentTaskInfo.strDomainName));
                strChangeReport += ResourceStrings.GetString(-1044469859) + EllaVanLib.DB_Utils.GetReportsInfo2(Program.IsFullVersion, strReportsFolder, LocalizedMessages.GetMessage02(), Program.EventSourceId, Program.CurrentTaskInfo.strDomainName);

                // Summary line with the added, removed and modified counts taken from
                // newCRVMChanges.
                strChangeReport += LocalizedMessages.GetMessage35() + strAdded +
                                   LocalizedMessages.GetMessage39() + strRemoved +
                                   LocalizedMessages.GetMessage38() + strModified +
                                   ResourceStrings.GetString(-1044469876);

                if (!Program.IsFullVersion)
                {
                    strChangeReport += Resources2.GetResourceText07() + strReportTitle + ResourceStrings.GetString(-1044469911);
                }

                strChangeReport += Resources2.GetResourceText44();
                strChangeReport += LocalizedMessages.GetMessage04();
                strChangeReport += LocalizedMessages.GetMessage37();
                strChangeReport += LocalizedMessages.GetMessage36();

                // Parity of this counter alternates the two row classes, as in the other tables.
                long nRowCounter = 0;

                foreach (CRVMChangeElem elem in changeElements)
                {
                    string rowClass = (nRowCounter % 2 == 0) ? ResourceStrings.GetString(-1044471062) : ResourceStrings.GetString(-1044471072);

                    strChangeReport += ResourceStrings.GetString(-1044471084) + rowClass + ResourceStrings.GetString(-1044471159);

                    // Only the three change types get a label. Any other value leaves the first
                    // cell's text empty.
                    switch (elem.ctChangeType)
                    {
                        case ChangeType.Added:
                            strChangeReport += LocalizedMessages.GetMessage20();
                            break;
                        case ChangeType.Removed:
                            strChangeReport += LocalizedMessages.GetMessage22();
                            break;
                        case ChangeType.Modified:
                            strChangeReport += LocalizedMessages.GetMessage21();
                            break;
                    }

                    // Outside the full version, the Who and When cells show the report title
                    // message instead of real data.
                    string strWho = strReportTitle;
                    string strWhen = strReportTitle;

                    if (Program.IsFullVersion)
                    {
                        strWho = WebUtility.HtmlEncode(elem.who);
                        if (string.IsNullOrEmpty(strWho))
                        {
                            strWho = LocalizedMessages.GetMessage34();
                        }

                        // DateTime.MinValue marks an unknown time and is shown as the unknown
                        // text.
                        if (elem.when == DateTime.MinValue)
                        {
                            strWhen = LocalizedMessages.GetMessage34();
                        }
                        else
                        {
                            // Converted to local time and formatted with the current culture's
                            // default pattern.
                            strWhen = elem.when.ToLocalTime().ToString();
                        }
                    }

                    // WebUtility.HtmlEncode returns null for null input, and the IsNullOrEmpty
                    // check then substitutes the fallback text.
                    string strObjectType = WebUtility.HtmlEncode(elem.strObjectType);
                    if (string.IsNullOrEmpty(strObjectType))
                    {
                        strObjectType = ResourceStrings.GetString(-1044469927);
                    }

                    string strObjectPath = WebUtility.HtmlEncode(elem.strObjectPath);
                    if (string.IsNullOrEmpty(strObjectPath))
                    {
                        strObjectPath = ResourceStrings.GetString(-1044469927);
                    }

                    strChangeReport += ResourceStrings.GetString(-1044469945) + rowClass + ResourceStrings.GetString(-1044469955) + strObjectType + ResourceStrings.GetString(-1044471124);

                    strChangeReport += ResourceStrings.GetString(-1044471144) + rowClass + ResourceStrings.GetString(-1044469955) + strWhen +
                                       ResourceStrings.GetString(-1044469945) + rowClass + ResourceStrings.GetString(-1044469955) + strWho +
                                       ResourceStrings.GetString(-1044471124);

                    strChangeReport += ResourceStrings.GetString(-1044471144) + rowClass + ResourceStrings.GetString(-1044469955) + strObjectPath +
                                       ResourceStrings.GetString(-1044469945) + rowClass + ResourceStrings.GetString(-1044469955);

                    // Per detail line: deleted details are skipped; a null old value uses the
                    // added wording; a null new value uses the removed wording; a matching
                    // property type uses on/off wording; anything else shows old and new values,
                    // with a placeholder for empty ones.
                    if (elem.arrDetails.Count > 0)
                    {
                        foreach (CRVMChangeDetails details in elem.arrDetails)
                        {
                            if (details.bDeleted)
                                continue;

                            if (details.strOldVal == null)
                            {
                                strChangeReport += String.Format(LocalizedMessages.GetMessage43(),
                                    HtmlText(details.strPropName),
                                    HtmlText(details.strNewVal));
                            }
                            else if (details.strNewVal == null)
                            {
                                strChangeReport += String.Format(LocalizedMessages.GetMessage44(),
                                    HtmlText(details.strPropName),
                                    HtmlText(details.strOldVal));
                            }
                            else if (string.Compare(details.strPropType, ResourceStrings.GetString(-1044470000)) == 0)
                            {
                                // The new value must unescape to a Boolean string, or
                                // Convert.ToBoolean throws FormatException.
                                if (Convert.ToBoolean(AD_Utils.UnescapeString(details.strNewVal)))
                                {
                                    strChangeReport += String.Format(LocalizedMessages.GetMessage29(), HtmlText(details.strPropName));
                                }
                                else
                                {
                                    strChangeReport += String.Format(LocalizedMessages.GetMessage28(), HtmlText(details.strPropName));
                                }
                            }
                            else
                            {
                                strChangeReport += String.Format(LocalizedMessages.GetMessage06(),
                                    HtmlText(details.strPropName),
                                    string.IsNullOrEmpty(details.strOldVal) ? ResourceStrings.GetString(-1044469989) : HtmlText(details.strOldVal),
                                    string.IsNullOrEmpty(details.strNewVal) ? ResourceStrings.GetString(-1044469989) : HtmlText(details.strNewVal));
                            }
                        }
                    }
                    else
                    {
                        // Elements without details get a fixed message in the Details cell.
                        strChangeReport += LocalizedMessages.GetMessage27();
                    }

                    // Closes the Details cell and the row.
                    strChangeReport += ResourceStrings.GetString(-1044470009);

                    nRowCounter++;
                }

                // Closes the change table.
                strChangeReport += ResourceStrings.GetString(-1044471587);
            }
            else
            {
                // A comparison that found no changes shows the no-change text instead of a table.
                strChangeReport += Resources2.GetResourceText51();

                if (!Program.IsFullVersion)
                {
                    strChangeReport += ResourceStrings.GetString(-1044471310) + Resources2.GetResourceText07() + strReportTitle + ResourceStrings.GetString(-1044469825);
                }
            }
        }

        // Footer: the machine id and closing fragments, the same sequence WriteReportFile writes
        // to its file.
        strChangeReport += String.Format(Resources2.GetResourceText46(), ComputeMachineId());
        strChangeReport += Resources2.GetResourceText66();
        strChangeReport += Resources2.GetResourceText63();

        return strChangeReport;
    }
}
