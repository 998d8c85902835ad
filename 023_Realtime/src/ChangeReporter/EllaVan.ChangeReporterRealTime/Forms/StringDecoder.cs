using System.Collections.Generic;

/// <summary>
/// The strings of the filters and recipients editor, looked up by the ids the code was compiled with.
/// </summary>
internal static class StringDecoder
{
    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
    {
        { 895105056, "Name" },
        { 895105069, "Description" },
        { 895105104, "Remove" },
        { 895105135, "Add..." },
        { 895105231, "pbAnalyzerDetails" },
        { 895105276, "labelRecipientsSeparator" },
        { 895105302, "Recipients" },
        { 895105326, "Arial" },
        { 895105353, "labelFiltersSeparator" },
        { 895105364, "pbSubTitle" },
        { 895105465, "Alert template used for every recipient:" },
        { 895105487, "populateAllertScopeBtn" },
        { 895105500, "Template..." },
        { 895105998, "Edit..." },
        { 895106052, "Format" },
        { 895106071, "buttonRemoveFilter" },
        { 895106095, "Recipient" },
        { 895106111, "Alert Type" },
        { 895106112, "filtersList" },
        { 895106138, "label3" },
        { 895106158, "buttonChooseFilter" },
        { 895106179, "buttonChangeFilter" },
        { 895106196, "buttonRemoveEmail" },
        // A phone recipient is shown as "<number> (<carrier>)".
        { 895106227, "{0} ({1})" },
        { 895106259, "recipientList" },
        { 895106294, "buttonAddEmail" },
        { 895106834, "applyTemplateToEmail" },
        { 895106875, "allertScopeLbl" },
        { 895106921, "EditFiltersUserControl" },
        { 895107001, "Changes that raise the alert:" },
        { 895107016, "Filters" },
        { 895107036, "label2" },
        { 895107067, "label1" },
    };

    public static string Lookup(int id)
    {
        return strings[id];
    }
}
