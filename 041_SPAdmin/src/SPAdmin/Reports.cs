/*
 * Compares two farm snapshots and renders the differences as HTML. CompareFarmObjects scans both
 * snapshot trees, optionally with a progress window, and returns the changes. BuildReport cleans
 * those changes up, writes one table row per change, counts them by type and appends scope
 * warnings. The other builders wrap a message or a scope list in the same HTML head. The markup
 * fragments are static fields filled at type initialization, so the localized text they contain is
 * fixed when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using SPAdmin.Reflection.Comparison.Methods;
using SPAdmin.Reflection.Creating;
using EllaVanLib.DataBase;
using EllaVanLib.DataBase.SP;
using System.Xml.XPath;
using EllaVanLib;

static class ReportBuilder
{
    /// <summary>
    /// Format string: {0} takes tableCssClass and {1} the page body, as used by BuildReport,
    /// WrapInDocument and BuildScopeSection.
    /// </summary>
    private static string _sHtmlHead =
               ao.ur(2107464865);

    /// <summary>
    /// Computed once at type initialization; it reads the registry domain through GetCssStyles.
    /// </summary>
    private static string _sCssStyles = GetCssStyles();

    private static string _sHtmlTailDefault =
           ao.ur(2107464913);

    private static readonly string rowCssClass =
            ao.ur(2107464711);

    /// <summary>
    /// Appended at the end of the page built by BuildScopeSection.
    /// </summary>
    private static readonly string _noChangesRow =
             GetNoChangesRow();

    private static readonly string tableCssClass =
               ao.ur(2107464749);

    /// <summary>
    /// The four localized column captions are formatted in once, so each table gets the same header
    /// row.
    /// </summary>
    private static readonly string tableCaptionTemplate =
                string.Format(ao.ur(2107465292),
                               ResourceStrings2.GetLocalizedText03(),
                               ResourceStrings2.GetLocalizedText09(),
                               ResourceStrings2.GetLocalizedText08(),
                               ResourceStrings2.GetLocalizedText04());

    /// <summary>
    /// Takes five values: the alternating row class, the change-type label, the server, the
    /// resource path and the change cell.
    /// </summary>
    private static readonly string tableRowTemplate =
               ao.ur(2107465486);

    /// <summary>
    /// Wraps the caption plus all rows in {0}, padded with a newline on each side.
    /// </summary>
    private static readonly string reportColumnHeaders =
               '\n' + ao.ur(2107463856) + '\n';

    /// <summary>
    /// Takes the counts of added, modified and removed changes, in that order.
    /// </summary>
    private static readonly string reportCaptionTemplate =
               ao.ur(2107463687);

    /// <summary>
    /// Type labels as BuildReport uses them: Added rows get _columnHeaders_Modified, Modified rows
    /// _columnHeaders_inherited, and Removed rows _columnHeaders_Removed.
    /// </summary>
    private static readonly string _columnHeaders_inherited =
               string.Format(ao.ur(2107464356), ResourceStrings2.GetLocalizedText06());

    private static readonly string _columnHeaders_Modified =
        string.Format(ao.ur(2107464385), ResourceStrings2.GetLocalizedText01());

    private static readonly string _columnHeaders_Removed =
        string.Format(ao.ur(2107464430), ResourceStrings2.GetLocalizedText05());

    /// <summary>
    /// Used by getChanges when a property has both an old and a new value: {0} is the display name
    /// and {1} the formatted arrow text.
    /// </summary>
    private static readonly string _sWarningAppPools =
        ao.ur(2107464208);

    /// <summary>
    /// {0} receives the concatenated warning items, or an error message in WrapInDocument.
    /// </summary>
    private static readonly string _sWarning =
        ao.ur(2107464240);


    public static ICollection<ReportString> CompareFarmObjects(FarmRootObject _wasRootObject,
                                FarmRootObject _isRootObject, XmlDocument _xmlDocExtended, bool showProgressBar)
    {
        // Returns null, not an empty collection, when either snapshot is missing, so callers must
        // check for null.
        if (_wasRootObject == null || _isRootObject == null)
            return null;

        // The first element with the given tag name is used. XmlNodeList's indexer yields null
        // when the list is empty, so the scanners then get a null element.
        XmlElement _xmlElmExtended = (_xmlDocExtended == null) ? null
                                    : _xmlDocExtended.GetElementsByTagName(ao.ur(2107458476))[0] as XmlElement;

        ICollection<ReportString> resulting_rsc;

        if (showProgressBar)
        {
            using (ProgressForm proggr = new ProgressForm())
            {
                ProgressReporter cpc = new ProgressReporter(proggr);

                proggr.Show();

                FarmScanner _wasCmp = new FarmScanner(_wasRootObject, _xmlElmExtended, cpc);
                FarmScanner _isCmp = new FarmScanner(_isRootObject, _xmlElmExtended, cpc);

                // Both scanners share one reporter, and the total comes from the old snapshot's
                // node count before the comparison runs, so progress is measured against the old
                // tree.
                cpc.SetTotal(_wasCmp.CountNodes());

                // The current snapshot's scanner collects the changes against the old snapshot's
                // scanner.
                resulting_rsc = _isCmp.CollectChanges(_wasCmp);

                // Closes the window once the comparison ends; if an exception is thrown, the using
                // block still disposes the form.
                proggr.Close();
            }
        }
        else
        {
            FarmScanner _wasCmp = new FarmScanner(_wasRootObject, _xmlElmExtended, null);
            FarmScanner _isCmp = new FarmScanner(_isRootObject, _xmlElmExtended, null);

            resulting_rsc = _isCmp.CollectChanges(_wasCmp);
        }

        return resulting_rsc;
    }


    public static ICollection<ReportString> CompareFarmsSilently(FarmRootObject _wasRootObject,
                                FarmRootObject _isRootObject, XmlDocument _xmlDocExtended)
    {
        return CompareFarmObjects(_wasRootObject, _isRootObject, _xmlDocExtended, false);
    }


    /// <summary>
    /// Changes are filtered to valid ones first. They are traced before duplicates are merged, so
    /// the trace can list entries that the report later folds together. Values are transformed
    /// last. apncSetts must not be null, because the foreach over it would throw.
    /// </summary>
    public static string BuildReport(ICollection<ReportString> _changes, ICollection<ScopeItem> apncSetts)
    {
        StringBuilder sbChangesColl = new StringBuilder();  

        // Starts false, so the first row gets the second of the two classes and rows alternate
        // after that.
        bool odd = false;
        int iSumAdd = 0; int iSumMod = 0; int iSumRem = 0;

        ICollection<ReportString> changes = ReportStringTransforms.FilterValidChanges(_changes);
        ReportString.TraceChanges(changes);
        changes = ReportStringTransforms.MergeDuplicates(changes);
        changes = ReportStringTransforms.CloneWithTransformedValues(changes);

        foreach (ReportString rsc in changes)
        {
            StringBuilder sbChangeCell = new StringBuilder();
            string tableRow = string.Empty;


            // Added and Modified cells begin with a marker and Removed cells start empty. Any
            // other type gets an empty label and no count, but still produces a row.
            switch (rsc.Type)
            {
                case ChangeType.Added:
                    tableRow = _columnHeaders_Modified;
                    ++iSumAdd;
                    sbChangeCell.Append(BoolLabels.tb());
                    break;
                case ChangeType.Removed:
                    tableRow = _columnHeaders_Removed;
                    ++iSumRem;
                    break;
                case ChangeType.Modified:
                    tableRow = _columnHeaders_inherited;
                    ++iSumMod;
                    sbChangeCell.Append(BoolLabels.tc());
                    break;
                default:
                    tableRow = string.Empty;
                    break;
            }

            string rowClass = odd ? ao.ur(2107458491) : ao.ur(2107458481);
            odd = !odd;



            // Each property adds the text returned by getChanges; a property with neither value
            // adds nothing.
            foreach (EllaVanLib.DataBase.SP.ReportProperty prop in rsc.Properties)
            {
                sbChangeCell.Append(getChanges(prop));
            }




            string tempTableRow = string.Format(tableRowTemplate, rowClass, tableRow, rsc.Server, rsc.ResourcePath, sbChangeCell);
            sbChangesColl.Append(tempTableRow);
        }


        string strTable = sbChangesColl.ToString();

        // With no rows, the table becomes the rowCssClass fragment alone, with no caption and no
        // counts. For example, two added and one removed change give counts 2, 0, 1 in the
        // summary.
        if (string.IsNullOrEmpty(strTable))
        {
            strTable = rowCssClass;
        }
        else
        {
            strTable = string.Format(reportColumnHeaders, tableCaptionTemplate + strTable);
            string _strSum = string.Format(reportCaptionTemplate, iSumAdd, iSumMod, iSumRem);
            // The default tail fragment is placed before the table, and the summary counts after
            // it.
            strTable = _sHtmlTailDefault + strTable + _strSum;
        }

        StringBuilder sbWarnAppPools = new StringBuilder();
        foreach (ScopeItem aapnc in apncSetts)
        {
            sbWarnAppPools.Append(ao.ur(2107458509) + aapnc.Name
                                      + ao.ur(2107458529) + aapnc.Note +
                                   ao.ur(2107458538));
        }


        // The two Replace calls run on the whole document, warnings included.
        return string.Format(_sHtmlHead, tableCssClass, _sCssStyles + strTable + string.Format(_sWarning, sbWarnAppPools))
                            .Replace(ao.ur(2107458557), ao.ur(2107458310))
                            .Replace(ao.ur(2107458318), ao.ur(2107458327));

    }

    /// <summary>
    /// Puts the message into the warning block without the CSS styles that BuildReport adds.
    /// </summary>
    public static string WrapInDocument(string strErrMsg)
    {
        return string.Format(_sHtmlHead, tableCssClass, string.Format(_sWarning, strErrMsg));
    }

    /// <summary>
    /// Program sends this page when the collection license check fails.
    /// </summary>
    public static string BuildDefaultReport()
    {
        return WrapInDocument(BoolLabels.so());
    }

    /// <summary>
    /// Create Report
    /// </summary>
    public static string BuildScopeSection(ScopeCollection _changes)
    {
        StringBuilder sbChangesColl = new StringBuilder();

        foreach (ScopeItem icp in _changes.GetItems())
        {
            sbChangesColl.Append(ao.ur(2107458509) + icp.Name
                                 + ao.ur(2107458529) + icp.Note +
                              ao.ur(2107458538));
        }


        string strTable = _changes.GetItems().Count > 0 ? string.Format(_sWarning, sbChangesColl.ToString()) : string.Empty;
        strTable = strTable + '\n';



        return string.Format(_sHtmlHead, tableCssClass,
                             _sCssStyles + BoolLabels.ss() + ao.ur(2107458335) + strTable + _noChangesRow);
    }

 

    #region changes
    /// <summary>
    /// Three cases: with both From and To, the name and a from-to arrow go through
    /// _sWarningAppPools; with only From, a localized removal text is used; with only To, a
    /// localized addition text is used. For example, From "a" and To "" take the removal branch.
    /// With neither value the result is empty.
    /// </summary>
    private static string getChanges(EllaVanLib.DataBase.SP.ReportProperty reportProperty)
    {
        if ((!string.IsNullOrEmpty(reportProperty.From))
                && !string.IsNullOrEmpty(reportProperty.To))
        {
            string arrow = string.Format(
                ResourceStrings2.GetLocalizedText02(),
                reportProperty.From, reportProperty.To);

            return string.Format(
                _sWarningAppPools,
                reportProperty.DisplayName, arrow);
        }
        else
        {
            if (!string.IsNullOrEmpty(reportProperty.From))
            {
                string delStr = string.Format(ResourceStrings2.GetLocalizedText07(), reportProperty.From);
                return ao.ur(2107458538) +
                       reportProperty.DisplayName + ao.ur(2107460096) + delStr;
            }

            if (!string.IsNullOrEmpty(reportProperty.To))
            {
                string addStr = string.Format(ResourceStrings2.GetLocalizedText10(), reportProperty.To);
                return ao.ur(2107458538) +
                       reportProperty.DisplayName + ao.ur(2107460096) + addStr;
            }
            return string.Empty;
        }
    }

    #endregion

    private static string GetCssStyles()
    {
        string styles = ao.ur(2107458338);
        string domainFormat = ao.ur(2107458393);
        // The domain-specific style rule is appended only when a registry domain is found;
        // otherwise only the base styles are returned.
        string domain = MailNotifier.GetRegistryDomain();

        if (!string.IsNullOrEmpty(domain))
        {
            styles = styles + string.Format(domainFormat, domain);
        }
        return styles;
    }

    private static string GetNoChangesRow()
    {
        return BoolLabels.sq() + BoolLabels.tj();
    }
}
