/*
 * Holds a named rule: a pattern name that AuditLogger.IsExcluded looks up, and a list of names
 * loaded from a file, each used as a case-insensitive wildcard pattern. MatchesAnyName returns
 * true at the first name Match accepts. If loading fails, the list is empty and nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using EllaVanLib;

/// <summary>
/// A named list of account patterns; wild cards supported are '*' and '?'
/// </summary>
sealed class ExclusionRule
{
    private string pattern;
    private List<string> names;

    public ExclusionRule(string fileName, string pattern)
    {
        this.pattern = pattern;
        LoadNamesFromFile(fileName);
    }

    public string GetPattern()
    {
        return pattern;
    }

    /// <summary>
    /// Backtracking glob matcher: overstep holds the pattern position after the last '*', and
    /// nextRun holds the next text position to retry from. Example 'abc' against 'a*c': 'a'
    /// matches, '*' sets overstep=2 and nextRun=2, and 'c' fails on 'b', so matching retries from
    /// text index 2, where 'c' matches, and the result is true. If no '*' has been seen, a mismatch
    /// moves both indexes past their ends and the result is false. A trailing '*' accepts the rest
    /// at once.
    /// </summary>
    private static bool Match(string text, string pattern)
    {
        text = text.ToLower();
        pattern = pattern.ToLower();

        int run = 0;
        int unknownRun = 0;
        int nextRun = text.Length + 1;
        int overstep = pattern.Length + 1;

        while (run < text.Length)
        {
            // Have we come to a *
            if (unknownRun < pattern.Length && pattern[unknownRun] == '*')
            {
                unknownRun++;
                if (unknownRun >= pattern.Length)
                    return true;

                // Set new "behind '*'" point:
                overstep = unknownRun;
                nextRun = run + 1;
                continue;
            }

            if (unknownRun < pattern.Length
                && (pattern[unknownRun] == text[run] || pattern[unknownRun] == '?'))
            {
                // Next character...:
                unknownRun++;
                run++;
                continue;
            }

            // Go back behind the last '*':
            unknownRun = overstep;
            run = nextRun++;
        }

        // Any more globs left?
        while (unknownRun < pattern.Length && pattern[unknownRun] == '*')
        {
            unknownRun++;
        }

        return unknownRun == pattern.Length;
    }

    public void LoadNamesFromFile(string fileName)
    {
        try
        {
            names = AD_Utils.LoadTxtToList(fileName);
        }
        catch (Exception ex)
        {
            Trace.TraceWarning(StringTable.Get(-2128899604), ex.ToString());
            names = new List<string>();
        }
    }

    public bool MatchesAnyName(string value)
    {
        foreach (string name in names)
        {
            if (Match(value, name))
            {
                return true;
            }
        }
        return false;
    }
}
