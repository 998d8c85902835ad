using System;
using System.Collections.Generic;

/// <summary>
/// Keeps distinct messages in first-seen order; Contains drops exact duplicates, so AddMessages can
/// merge lists without repeats.
/// </summary>
public sealed class ErrorCollector
{
    public ErrorCollector()
    { }

    /// <summary>
    /// Returns the live list, so later adds are visible to the caller.
    /// </summary>
    public List<string> GetMessages()
    {
        return m_liErrors;
    }

    public void SetMessages(List<string> liErrors)
    {
        m_liErrors = liErrors;
    }

    public void AddMessage(string errorDescription)
    {
        if (errorDescription == null)
        {
            m_liErrors = new List<string>();
        }
        if (!m_liErrors.Contains(errorDescription))
        {
            m_liErrors.Add(errorDescription);
        }
    }

    public void AddMessages(List<string> otherManagerErrors)
    {
        foreach (string errorDescription in otherManagerErrors)
        {
            AddMessage(errorDescription);
        }
    }
    // list of errors due to collection jobs (SnapshotJob class), which are performed asyncronously.
    // There should be a synchronized access to m_liErrors variable, but due to nature of usage 
    // (access to this variable is synchronized by calling thread in DomainCollector class) it is not necessary
    private List<string> m_liErrors = new List<string>();
}
